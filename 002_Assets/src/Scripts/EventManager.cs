/*
 * Holds one shared set of typed game events and raises them by GameEvent value through two
 * FireEvent overloads. The overload taking an int packs a value into metadata and casts it into
 * the matching EventArgs type. The one-argument overload raises events that carry no value, and
 * their handlers receive null. Each case checks for subscribers first, so firing an event nobody
 * listens to does nothing. A GameEvent sent to the wrong overload falls to the default case, which
 * calls Debug.Break.
 */
using System;

using UnityEngine;


public class TutorialEventArgs : EventArgs
{
    public TutorialEventType Event;
}

public class AltAmmoEventArgs : EventArgs
{
    public AlternateFireRate AltAmmo;
}


public class LevelBonusEventArgs : EventArgs
{
    public LevelBonus Bonus;
}

public class AmmoEventArgs : EventArgs
{
    public FireType Type;
}

public class ButtonEventArgs : EventArgs
{
    public int Index;
}


public class EventManager
{
    /// <summary>
    /// Created by the first read of Instance and kept for the life of the process. Nothing resets
    /// it, so subscriptions made on it persist until their handlers unsubscribe.
    /// </summary>
    private static EventManager instance;

    public static EventManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EventManager();
            }

            return instance;
        }
    }

    /// <summary>
    /// Raised only by FireEvent(GameEvent.NewAmmo, metadata), where the FireType arrives as the
    /// integer metadata.
    /// </summary>
    public event EventHandler<AmmoEventArgs> NewAmmoChanged;

    /// <summary>
    /// These events are raised by the one-argument FireEvent with null as the EventArgs, so
    /// handlers must not read members of e.
    /// </summary>
    public event EventHandler<EventArgs> AmmoAChanged;
    public event EventHandler<EventArgs> AmmoBChanged;

    public event EventHandler<AltAmmoEventArgs> AltAmmoChanged;


    public event EventHandler<EventArgs> AmmoCountChanged;

    public event EventHandler<EventArgs> BombCountChanged;



    public event EventHandler<EventArgs> PlayerFireRateChanged;

    public event EventHandler<EventArgs> ClonePlaced;



    public event EventHandler<ButtonEventArgs> DeselectButton;


    public event EventHandler<LevelBonusEventArgs> BonusChanged;

    public event EventHandler<TutorialEventArgs> TutorialEvent;



    /// <summary>
    /// Raises the events that carry a value. Metadata is cast to TutorialEventType, LevelBonus,
    /// FireType or AlternateFireRate, or passed raw as a button index. For example,
    /// FireEvent(GameEvent.DeselectButton, 2) gives handlers Index 2.
    /// </summary>
    public void FireEvent(GameEvent ge, int metadata)
    {
        switch (ge)
        {
            case GameEvent.TutorialEvent:
                if (TutorialEvent != null)
                {
                    TutorialEventArgs e = new TutorialEventArgs();
                    // The cast does not check the range, so a metadata value outside
                    // TutorialEventType still reaches handlers typed as that enum.
                    e.Event = (TutorialEventType)metadata;
                    TutorialEvent(this, e);
                }
                break;
            case GameEvent.DeselectButton:
                if (DeselectButton != null)
                {
                    ButtonEventArgs e = new ButtonEventArgs();
                    e.Index = metadata;
                    DeselectButton(this, e);
                }
                break;
            case GameEvent.BonusChanged:
                if (BonusChanged != null)
                {
                    LevelBonusEventArgs e = new LevelBonusEventArgs();
                    e.Bonus = (LevelBonus)metadata;
                    BonusChanged(this, e);
                }
                break;
            case GameEvent.NewAmmo:
                if (NewAmmoChanged != null)
                {
                    AmmoEventArgs e = new AmmoEventArgs();
                    e.Type = (FireType)metadata;
                    NewAmmoChanged(this, e);
                }
                break;

            case GameEvent.AltAmmoChange:
                if (AltAmmoChanged != null)
                {
                    AltAmmoEventArgs e = new AltAmmoEventArgs();
                    e.AltAmmo = (AlternateFireRate)metadata;
                    AltAmmoChanged(this, e);
                }
                break;
            // Payload-free values such as GameEvent.AmmoCount land here if sent to this overload.
            // Debug.Break pauses the editor and no event is raised.
            default:
                Debug.Break();
                break;
        }
    }

    public void FireEvent(GameEvent ge)
    {
        switch (ge)
        {
            case GameEvent.PlayerChangedFireRate:
                if (PlayerFireRateChanged != null)
                    PlayerFireRateChanged(this, null);
                break;

            case GameEvent.ClonePlaced:
                if (ClonePlaced != null)
                    ClonePlaced(this, null);
                break;
            case GameEvent.AmmoAChange:
                if (AmmoAChanged != null)
                    AmmoAChanged(this, null);
                break;
            case GameEvent.AmmoBChange:
                if (AmmoBChanged != null)
                    AmmoBChanged(this, null);
                break;

            case GameEvent.AmmoCount:
                if (AmmoCountChanged != null)
                    AmmoCountChanged(this, null);
                break;
            case GameEvent.BombCount:
                if (BombCountChanged != null)
                    BombCountChanged(this, null);
                break;

            default:
                Debug.Break();
                break;
        }
    }
}
