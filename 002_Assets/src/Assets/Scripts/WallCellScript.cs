using UnityEngine;

public class WallCellScript : MonoBehaviour
{
    public MapCell cell;

    Collider2D myCollider;

    /// <summary>
    /// Start runs once per lifetime, so FloorCount is checked only here. Re-enabling the script
    /// does not check it again.
    /// </summary>
    void Start()
    {
        if (cell.FloorCount == 0)
        {
            myCollider = GetComponent<Collider2D>();

            myCollider.enabled = false;
        }

        // disable this script (it can be overwritten later)
        enabled = false;
    }
}
