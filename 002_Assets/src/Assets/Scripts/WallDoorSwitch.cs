/*
 * Opens a pair of wall doors when the level starts, and closes them once the player has moved past
 * this room and its boss is gone. Start finds the doors by name for room 1 or 3 and renames both
 * to Barrier, then Open slides them 3 units apart. Update watches the room and boss counters, and
 * Close slides the doors back together with a loud sound.
 */
using UnityEngine;

public class WallDoorSwitch : MonoBehaviour
{
    private enum DoorState { Closed, Closing, Opened, Openning };

    public int ForRoom;

    private GameObject TopDoor;
    private GameObject BottomDoor;

    private DoorState doorState = DoorState.Closed;

    public void Start()
    {
        switch (ForRoom)
        {
            case 1:
                TopDoor = GameObject.Find("WallDoorA1");
                // After the rename, a later lookup by the original names no longer finds these
                // doors.
                TopDoor.name = "Barrier";

                BottomDoor = GameObject.Find("WallDoorB1");
                BottomDoor.name = "Barrier";
                break;
            case 3:
                TopDoor = GameObject.Find("WallDoorA3");
                TopDoor.name = "Barrier";

                BottomDoor = GameObject.Find("WallDoorB3");
                BottomDoor.name = "Barrier";
                break;
        }

        Open();
    }

    public void Update()
    {
        if (doorState == DoorState.Opened)
        {
            bool bossDead = false;

            // The boss counts as dead when it has moved on to a later room or when no bosses
            // remain in the level.
            if ((PlayerManager.Instance.BossCurrentRoom > ForRoom) || (LevelManager.Instance.CurrentStats.BossesRemaining == 0))
            {
                bossDead = true;
            }

            if (PlayerManager.Instance.CurrentRoom > 0 && PlayerManager.Instance.CurrentRoom > ForRoom && bossDead)
            {
                Close();
            }
        }
    }

    protected void Open()
    {
        // This guard stops a second call from pushing the doors further apart; the initial Closed
        // state lets the call from Start go through.
        if (doorState != DoorState.Opened)
        {
            doorState = DoorState.Opened;
            Vector3 topPos = TopDoor.transform.position;
            Vector3 bottomPos = BottomDoor.transform.position;
            topPos.y += 3.0f;
            bottomPos.y -= 3.0f;
            TopDoor.transform.position = topPos;
            BottomDoor.transform.position = bottomPos;
        }
    }

    private void Close()
    {
        doorState = DoorState.Closed;
        Vector3 topPos = TopDoor.transform.position;
        Vector3 bottomPos = BottomDoor.transform.position;
        topPos.y -= 3.0f;
        bottomPos.y += 3.0f;
        TopDoor.transform.position = topPos;
        BottomDoor.transform.position = bottomPos;

        var clip = AudioManager.Instance.GetClipInfo();
        clip.AlterPitch = false;
        clip.Origin = transform.position;
        clip.SoundEffect = SoundEffects.WallDoorsClose;
        clip.Category = AudioClipCategory.MustHear;
        clip.VolumeAdjust = 5.0f;
        AudioManager.Instance.PlayClip(clip);
    }
}
