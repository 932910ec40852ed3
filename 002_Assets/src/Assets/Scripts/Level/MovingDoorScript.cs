/*
 * Everything is timed from Time.time in Update: each leg eases over MoveTime, holds at its end
 * until MoveTime + Pause has passed, then swaps its ends. A clip plays at each swap only while the
 * sprite is visible.
 */
using UnityEngine;

// A barrier that slides back and forth between StartLocation and EndLocation,
// along x when IsHorizontal, else along y; it rests Pause seconds at each end.
public class MovingDoorScript : MonoBehaviour
{
    public bool IsHorizontal;
    public Vector3 StartLocation;
    public Vector3 EndLocation;
    public float MoveTime = 3f;
    public float Pause = 1f;

    private SpriteRenderer sprRenderer;
    private Vector3 from;
    private Vector3 to;
    private float startTime;

    public void Start()
    {
        sprRenderer = GetComponent<SpriteRenderer>();
        // The first leg starts from wherever the door was placed, not from StartLocation, and
        // always heads to EndLocation.
        from = transform.position;
        to = EndLocation;
        startTime = Time.time;
    }

    public void Update()
    {
        float t = Time.time - startTime;
        // With MoveTime 3 and Pause 1, t between 3 and 4 is clamped to 3 below so the door holds
        // at its end; past 4 the next leg starts at t = 0.
        if (t > MoveTime + Pause)
        {
            from = to;
            // Whichever end was just reached becomes the start, so the door alternates between the
            // two locations.
            to = (to == EndLocation) ? StartLocation : EndLocation;
            startTime = Time.time;
            t = 0f;

            if (sprRenderer && sprRenderer.isVisible)
            {
                AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
                clipInfo.AlterPitch = true;
                clipInfo.Origin = transform.position;
                clipInfo.SoundEffect = SoundEffects.MovingDoor;
                clipInfo.Category = AudioClipCategory.Ambient;
                AudioManager.Instance.PlayClip(clipInfo);
            }
        }
        if (t > MoveTime)
            t = MoveTime;

        Vector3 current = transform.position;
        // Only one axis is eased; the other coordinate keeps whatever the transform already has.
        if (IsHorizontal)
            current.x = (float)Easing.QuartEaseInOut(t, from.x, to.x - from.x, MoveTime);
        else
            current.y = (float)Easing.QuartEaseInOut(t, from.y, to.y - from.y, MoveTime);
        transform.position = current;
    }
}
