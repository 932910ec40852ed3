/*
 * Every 8 to 10 frames (the interval is picked once in Start), clears both sprite flips and then
 * flips each axis with a one-in-two chance.
 */
using System;
using UnityEngine;

public class RandomFlipping : MonoBehaviour
{
    public SpriteRenderer sr;
    private int updateCount;
    private int flipInterval;

    void Start()
    {
        flipInterval = UnityEngine.Random.Range(8, 11);
    }

    void Update()
    {
        updateCount++;
        if (updateCount == flipInterval)
        {
            updateCount = 0;
            sr.flipY = false;
            sr.flipX = false;
            if (UnityEngine.Random.Range(0, 2) == 0)
                sr.flipX = !sr.flipX;
            if (UnityEngine.Random.Range(0, 2) == 0)
                sr.flipY = !sr.flipY;
        }
    }
}
