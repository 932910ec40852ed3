using UnityEngine;

// The core. Touching it gives the player the core, which unlocks the hub's exit door;
// once EndGameOnCorePickup is set, grabbing it ends the game from where the player stands.
public class Atom1cScript : MonoBehaviour
{
    // a core lying where it was dropped, as PlayerHealthScript drops it
    public void Shrink()
    {
        transform.localScale = new Vector3(0.4f, 0.5f, 1);
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.gameObject.CompareTag("Player"))
            return;

        PlayerManager.Instance.PlayerHasCore = true;

        AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
        clipInfo.AlterPitch = false;
        clipInfo.Origin = transform.position;
        clipInfo.SoundEffect = SoundEffects.PickupSound;
        clipInfo.Category = AudioClipCategory.Interaction;
        AudioManager.Instance.PlayClip(clipInfo);

        if (PlayerManager.Instance.EndGameOnCorePickup)
        {
            other.gameObject.GetComponent<PlayerScript>().ChangeToLevelState(PlayerLevelState.Exiting, 1);   // leaving the hub, as its door does: GotoNextLevel ends the run
        }
        else
        {
            GameObject door = GameObject.Find("DoorLocked(Clone)");
            if (door)
            {
                LevelCreationHelper creationHelper = GameObject.Find("CreationObject").GetComponent<LevelInstantiateScript>().creationHelper;
                Instantiate(creationHelper.DoorUnlockedPrefab, door.transform.position, Quaternion.identity);
                door.SetActive(false);
            }
        }

        gameObject.SetActive(false);
    }
}
