/*
 * Sends an object toward a fixed world Destination. It turns its local up axis to face the target,
 * gives one large push, then adds a small push along up each frame until within 2 units.
 */
using UnityEngine;

public class MoveSpiritToDestination : MonoBehaviour
{
    #region Fields

    public Vector3 Destination;
    private  Rigidbody2D myRigidBody;

    #endregion

    #region Unity Methods

    public void Start()
    {
        Vector3 diff = Destination - transform.position;
        diff.Normalize();

        float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        Vector3 eulerAngles = transform.rotation.eulerAngles;
        // Subtracting 90 aligns local up instead of right: a target straight above gives atan2 of
        // 90, so z rotation 0.
        transform.rotation = Quaternion.Euler(eulerAngles.x, eulerAngles.y, rot_z - 90);

        myRigidBody = GetComponent<Rigidbody2D>();
        myRigidBody.AddForce(gameObject.transform.up * 2000);
    }

    public void Update()
    {
        myRigidBody.AddForce(gameObject.transform.up);

        if ((Destination - transform.position).sqrMagnitude < 4f)
        {
            gameObject.SetActive(false);
        }
    }
    #endregion
}
