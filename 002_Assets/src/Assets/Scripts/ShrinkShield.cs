/*
 * Shield whose uniform scale drops by 0.15 per AmmoShot hit and 0.10 per Player hit, floored at
 * zero. It regrows by 0.03 each physics step up to NormalSize. With Rotate set, it also takes a
 * random whole-degree z angle from 0 to 359 every step.
 */
using System;
using UnityEngine;

public class ShrinkShield : MonoBehaviour
{
    public float NormalSize = 1.0f;
    public bool Rotate;
    private float scale = 1.0f;

    public void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("AmmoShot"))
        {
            scale -= 0.15f;
        }
        if (other.gameObject.CompareTag("Player"))
        {
            scale -= 0.10f;
        }
        if (scale < 0)
        {
            scale = 0;
        }
    }

    public void FixedUpdate()
    {
        scale += 0.03f;
        if (scale > NormalSize)
        {
            scale = NormalSize;
        }
        gameObject.transform.localScale = new Vector3(scale, scale, scale);
        if (Rotate)
        {
            gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, UnityEngine.Random.Range(0, 360));
        }
    }
}
