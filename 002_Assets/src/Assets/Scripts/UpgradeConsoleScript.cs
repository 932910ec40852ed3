/*
 * A console whose Compute unlocks the ship changer and replaces the level's transfer pad with an
 * upgrade pad. The console shifts down one unit when engaged while closed, and back up when left
 * while open.
 */
using UnityEngine;

public class UpgradeConsoleScript : ConsoleScript
{
    public GameObject UpgradePad;

    private bool processed;

    public override void Start()
    {
        base.Start();
        // Set after base Start so that this range is the one that stays in place.
        distanceToSwitch = 4f;
    }

    protected override void Compute()
    {
        // processed ensures the unlock and the pad swap happen only once.
        if (processed)
            return;

        processed = true;

        PlayerManager.Instance.UnlockedShipChanger = true;

        var pad = GameObject.Find("TransferPad(Clone)");

        if(pad != null)
        {
            GameObject.Instantiate(UpgradePad, pad.transform.position, Quaternion.identity);
            GameObject.Destroy(pad);
        }
    }

    protected override void Deinteracted()
    {
        base.Deinteracted();
        if (state == ConsoleState.Open)
        {
            Vector3 pos = gameObject.transform.position;
            pos.y++;
            gameObject.transform.position = pos;
        }
    }

    protected override void Interacted()
    {
        if (state == ConsoleState.Closed)
        {
            Vector3 pos = gameObject.transform.position;
            pos.y--;
            gameObject.transform.position = pos;
        }
        base.Interacted();
    }
}
