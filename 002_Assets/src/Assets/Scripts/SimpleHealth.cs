using UnityEngine;

// Wear of a prop that uses itself up (a radiation scrubber): gone once its health is spent.
public class SimpleHealth : MonoBehaviour
{
    public float health = 1f;

    public void ApplySelfDamage(float damage)
    {
        health -= damage;
        if (health <= 0f)
            gameObject.SetActive(false);
    }
}
