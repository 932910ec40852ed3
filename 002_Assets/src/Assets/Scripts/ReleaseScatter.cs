/*
 * Hands the object to AmmoManager's ReleaseScatterExplosion once more than two seconds have passed
 * since Start.
 */
using UnityEngine;

public class ReleaseScatter : MonoBehaviour
{
    private double age;

    public void Start()
    {
        age = 0.0;
    }

    void Update()
    {
        age += Time.deltaTime;
        if (age > 2.0)
        {
            AmmoManager.Instance.ReleaseScatterExplosion(gameObject);
        }
    }
}
