/*
 * Holds references to Wings, Turret and Head objects, and Update does nothing.
 */
using UnityEngine;

public class FinalBoss : MonoBehaviour
{
    public GameObject Wings;
    public GameObject Turret;
    public GameObject Head;

    public void Update()
    {
    }
}
