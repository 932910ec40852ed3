using UnityEngine;

// Used for all wall/tablet/screen classes that have been modified to flash when you touch them
public class WallSegmentScript : MonoBehaviour
{
    private SpriteRenderer sprRenderer;

    public void Start()
    {
        sprRenderer = GetComponent<SpriteRenderer>();
    }

    public virtual void OnCollisionEnter2D(Collision2D other)
    {
        sprRenderer.color = Color.gray;
        // The flash lasts 66.6 ms, about four frames at 60 fps. Flash restores white, not the
        // previous colour.
        Invoke("Flash", 066.6f / 1000.0f);
    }

    public void Flash()
    {
        sprRenderer.color = Color.white;
    }
}
