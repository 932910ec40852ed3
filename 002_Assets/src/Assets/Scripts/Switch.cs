/*
 * Base class for objects the player uses up close. Each frame, Update checks whether the player is
 * in range and holds the grab. It calls Interacted when the interact button is pressed, and calls
 * Deinteracted once when the player stops qualifying. Subclasses override the two hooks and can
 * change distanceToSwitch after the base Start.
 */
using UnityEngine;

public class Switch : MonoBehaviour
{
    public virtual void Start()
    {
        distanceToSwitch = 2f;
    }

    public virtual void Update()
    {
        var oldShowText = showText;

        if (PlayerManager.Instance.PlayerInstance != null)
        {
            distanceToPlayer = (PlayerManager.Instance.PlayerInstance.transform.position - transform.position).sqrMagnitude;
            // distanceToPlayer is squared, so it is compared with the squared range: the default
            // of 2 gives 4.
            showText = PlayerManager.Instance.CanIBeGrabbed(this.gameObject, distanceToPlayer, "switch") && (distanceToPlayer < distanceToSwitch * distanceToSwitch);
        }

        if (showText)
        {
            if (InputManager.Current.IsButtonDown(InputManager.ButtonType.Interact))
            {
                var clip = AudioManager.Instance.GetClipInfo();
                clip.AlterPitch = false;
                clip.Origin = transform.position;
                clip.SoundEffect = SoundEffects.ToggleSwitch;
                clip.Category = AudioClipCategory.Interaction;
                AudioManager.Instance.PlayClip(clip);

                Interacted();
            }
        }
        else if (oldShowText)
        {
            // Only the frame on which eligibility turns from true to false reaches this branch.
            PlayerManager.Instance.ClearGrabbed();

            Deinteracted();
        }
    }

    protected virtual void Interacted()
    {

    }

    protected virtual void Deinteracted()
    {

    }

    protected float distanceToPlayer = 0f;
    protected float distanceToSwitch = 0f;
    protected bool showText;
}
