/*
 * Makes the Rigidbody2D kinematic while the renderer is off screen and simulated again when
 * visible, and can deactivate the object on leaving view.
 */
using UnityEngine;

public class NoPhysicsOffScreen : MonoBehaviour
{
    // Fields
    public bool DieOffScreen = false;
    private Rigidbody2D myRigidBody;

    // Startup
    void Start()
    {
        myRigidBody = GetComponent<Rigidbody2D>();
    }

    public void OnBecameVisible()
    {
        myRigidBody.isKinematic = false;
    }
    public void OnBecameInvisible()
    {
        myRigidBody.isKinematic = true;
        if (DieOffScreen)
        {
            gameObject.SetActive(false);
        }
    }

}
