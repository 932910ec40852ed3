/*
 * A pad that opens the ship changer when the player stands within 2 units and presses interact,
 * passing along whether this pad is the super kind. Update pauses while the changer is open,
 * blinks the overlay every half second, and keeps the prompt text current. A bomb destroys an
 * ordinary pad and leaves a broken pad and a part behind.
 */
using UnityEngine;

public class TransferPad : MonoBehaviour
{
    public bool isSuperPad;

    public GameObject BrokenTransferPadOn;
    public GameObject PartPrefab;
    public GameObject Overlay;

    float distanceToPlayer = 0f;
    bool showText;
    string text;
    int instanceID;

    double age = 0;

    // Use this for initialization
    void Start()
    {
        instanceID = GetInstanceID();
        if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
            text = Strings.UseTransferPadController;
        else
            text = Strings.UseTransferPadKeyboard;
    }

    public void HitWithBomb()
    {
        if (!isSuperPad)
        {
            PlayerManager.Instance.ClearText(instanceID);
            PlayerManager.Instance.destroyedPowerup = true;
            Instantiate(BrokenTransferPadOn, gameObject.transform.position, Quaternion.identity);
            Instantiate(PartPrefab, gameObject.transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }

    public void OnDestroy()
    {
        PlayerManager.Instance.ClearGrabbed();
    }

    // Update is called once per frame
    public void Update()
    {
        if (PlayerManager.Instance.ShowShipChanger)
            return;

        age += Time.deltaTime;
        if (age > .5)
        {
            // Subtracting instead of zeroing keeps the leftover time, so the blink stays on a
            // half-second rhythm.
            age -= .5;
            Overlay.SetActive(!Overlay.activeSelf);
        }

        // Both showText and text passed here hold their previous-frame values, because they are
        // only updated below.
        PlayerManager.Instance.ShowText(text, transform.position, showText, instanceID, false);

        if (PlayerManager.Instance.PlayerInstance != null)
        {
            distanceToPlayer = (PlayerManager.Instance.PlayerInstance.transform.position - transform.position).sqrMagnitude;
            // distanceToPlayer is squared, so 4 means within 2 units.
            showText = PlayerManager.Instance.CanIBeGrabbed(this.gameObject, distanceToPlayer, "transferpad") && (distanceToPlayer < 4f);
        }

        if (showText)
        {
            if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
                text = Strings.UseTransferPadController;
            else
                text = Strings.UseTransferPadKeyboard;
        }
        else
            text = Strings.Ready;

        if (showText)
        {
            if (InputManager.Current.IsButtonDown(InputManager.ButtonType.Interact))
            {
                PlayerManager.Instance.ClearText(instanceID);
                PlayerManager.Instance.ShowShipChanger = true;
                PlayerManager.Instance.ShipChangerIsSuper = isSuperPad;
            }
        }
    }
}
