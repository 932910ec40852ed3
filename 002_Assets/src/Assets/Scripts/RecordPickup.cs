/*
 * A collectible record that shows a pickup prompt when the player is close and, on contact,
 * unlocks the next record slot. The visibility callbacks toggle enabled, so Update runs only while
 * the object is visible. Update measures the squared distance to the player and asks PlayerManager
 * whether this object may claim the prompt. The unlock on contact happens only once, guarded by
 * collected.
 */
using UnityEngine;

public class RecordPickup : MonoBehaviour
{
    private bool collected = false;

    private bool showText;
    private float distanceToPlayer = 0f;
    private int instanceID;

    public GameObject CollectEffect;
    public Font myFont;

    public void OnBecameVisible()
    {
        enabled = true;
    }

    public void OnBecameInvisible()
    {
        enabled = false;
    }

    public void Start()
    {
        instanceID = GetInstanceID();

        if (PlayerManager.Instance.largerItemPickupDistance)
        {
            this.GetComponent<CircleCollider2D>().radius = 2;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // This passes the showText value from the previous frame, because showText is only
        // recomputed below.
        PlayerManager.Instance.ShowText(Strings.Record, transform.position, showText, instanceID, false);

        // These thresholds are squared distances: 9 means within 3 units, and 18 means within
        // about 4.24 units.
        float grabDistanceSqr = 9.0f;
        if (PlayerManager.Instance.largerItemPickupDistance)
        {
            grabDistanceSqr = 18.0f;
        }

        if (PlayerManager.Instance.PlayerInstance != null)
        {
            distanceToPlayer = (PlayerManager.Instance.PlayerInstance.transform.position - transform.position).sqrMagnitude;
            showText = distanceToPlayer < grabDistanceSqr;

            if (showText)
                showText = PlayerManager.Instance.CanIBeGrabbed(this.gameObject, distanceToPlayer, "Record");
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (!collected)
            {
                PlayerManager.Instance.persistent.RecordsUnlocked++;
                StatsManager.Instance.SendRecordCount();

                var clip = AudioManager.Instance.GetClipInfo();
                clip.AlterPitch = false;
                clip.Origin = transform.position;
                clip.SoundEffect = SoundEffects.PickupSound;
                clip.Category = AudioClipCategory.Interaction;
                AudioManager.Instance.PlayClip(clip);

                // Records unlock in slot order: the first false entry becomes true, and if every
                // slot is already true, nothing changes.
                for (int i = 0; i < PlayerManager.Instance.persistent.UnlockedRecords.Length; ++i)
                {
                    if (PlayerManager.Instance.persistent.UnlockedRecords[i] == false)
                    {
                        PlayerManager.Instance.persistent.UnlockedRecords[i] = true;
                        break;
                    }
                }

                PlayerManager.Instance.ShowAchievement(PlayerManager.AchievementType.Record, 0);
                PlayerManager.Instance.ClearGrabbed();
                PlayerManager.Instance.ClearText(instanceID);
                collected = true;
            }
            // The object is deactivated on any player contact, including contact after it was
            // already collected.
            gameObject.SetActive(false);
        }
    }
}
