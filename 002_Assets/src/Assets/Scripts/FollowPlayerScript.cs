using UnityEngine;

// Keeps an effect (heal, shield, nerf/buff) on the transform it is given.
public class FollowPlayerScript : MonoBehaviour
{
    public Transform player;

    public void Update()
    {
        if (player)
            transform.position = player.position;
    }
}
