/*
 * Moves the object back and forth horizontally around its start position, 0.02 units per frame
 * between offsets of -9 and +9. One 18-unit sweep therefore takes 900 frames, and z is reset to 0.
 */
using UnityEngine;

public class SigcBarrier : MonoBehaviour
{
    float xMoveOffset;
    bool movingLeft;
    Vector3 origPosition;

    void Start()
    {
        origPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (movingLeft)
        {
            xMoveOffset -= .02f;
            if (xMoveOffset <= -9)
            {
                xMoveOffset = -9;
                movingLeft = false;
            }
        }
        else
        {
            xMoveOffset += .02f;
            if (xMoveOffset >= 9)
            {
                xMoveOffset = 9;
                movingLeft = true;
            }
        }

        transform.position = new Vector3(origPosition.x + xMoveOffset, origPosition.y);
    }
}
