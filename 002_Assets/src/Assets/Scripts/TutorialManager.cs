/*
 * Runs a scripted tutorial one stage at a time. Initialize builds a list of stages, each an
 * ordered list of steps, and subscribes to tutorial events. Update is polled and runs at most one
 * step per call from the current stage. Setup steps change player state or spawn prefabs, and Note
 * steps show text on the HUD. WaitForEvent steps pause progress until Instance_TutorialEvent sees
 * the awaited event, or, for Button, until Update sees an Interact press. Update first finds the
 * level's creation object and HUD and then waits three seconds; NextStage moves to the following
 * stage and drops the cached scene references so they are looked up again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager
{
    /// <summary>
    /// Created on first access to Instance. As a plain C# object held in a static field, it is not
    /// tied to any scene, so stage and step progress outlive scene loads.
    /// </summary>
    static TutorialManager instance;

    /// <summary>
    /// Filled by Initialize. Update reads it by position using (int)CurrentStage, so the order of
    /// the Add calls decides which stage runs, not the Type written into each stage.
    /// </summary>
    List<TutorialStageData> Stages;
    /// <summary>
    /// Cast to int and used as the index into Stages; NextStage adds one to it.
    /// </summary>
    TutorialStageType CurrentStage;
    /// <summary>
    /// Index into the current stage's Steps. Update advances it after every step that is not a
    /// wait, and the two event paths advance it when an awaited event arrives.
    /// </summary>
    int CurrentStep;
    /// <summary>
    /// While true, Update runs no steps. Only a matching event or, for a Button wait, an Interact
    /// press clears it.
    /// </summary>
    bool waitingOnEvent;
    /// <summary>
    /// Only meaningful while waitingOnEvent is true; copied from the Event of the WaitForEvent
    /// step.
    /// </summary>
    TutorialEventType eventWaitingOn;
    /// <summary>
    /// Found through the object named HUD. NextStage clears it so the next level's HUD is looked up
    /// again.
    /// </summary>
    HUDScript hudScript;
    /// <summary>
    /// Seconds summed from Time.deltaTime since the later of the creation object and the HUD was
    /// found. Steps only run once it reaches 3.
    /// </summary>
    double age;

    /// <summary>
    /// Taken from the LevelInstantiateScript on the creation object. Setup spawns prefabs from it,
    /// so it has to be set before any Setup step runs, and Update does not run steps until it is
    /// set.
    /// </summary>
    public LevelCreationHelper creationHelper;
    /// <summary>
    /// Source of the enemy prefab arrays used by the DropFighter and DropRammer setups.
    /// </summary>
    LevelInstantiateScript levelScript;
    
    /// <summary>
    /// Returns the same instance on every call after the first. Initialize still has to run before
    /// Update, because the constructor leaves Stages null.
    /// </summary>
    public static TutorialManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TutorialManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Moves to the next entry in Stages and restarts at its first step. Clearing the creation
    /// helper, level script and HUD makes Update look them up again and restart the three-second
    /// delay. After a stage's final Leave wait completes, CurrentStep is one past the last step, so
    /// this has to run before Update processes another step.
    /// </summary>
    public void NextStage()
    {
        // reset everything for next stage
        CurrentStage++;
        CurrentStep = 0;
        // Drops any pending wait so the new stage runs steps again once the delay has passed.
        waitingOnEvent = false;
        hudScript = null;
        creationHelper = null;
        levelScript = null;
        age = 0;
    }

    /// <summary>
    /// Appends the first stage: a note, a door unlock, then a wait for the Leave event. Each
    /// Add*Stage method appends one stage to Stages, so they must be called in the order the stages
    /// should run.
    /// </summary>
    private void AddEmptyStage()
    {
        TutorialStageData stage = new TutorialStageData { Steps = new List<TutorialStepData>() };
        Stages.Add(stage);
        stage.Type = TutorialStageType.Empty;
        
        TutorialStepData stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "To complete a level, find the door.";
        stage.Steps.Add(stepData);
        
        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        // Setup and Note steps each take one Update call, so the door unlocks on the call after
        // the note appears.
        stepData.SetupType = TutorialSetupType.UnlockDoor;
        stage.Steps.Add(stepData);
        
        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        // The stage stays on this step until a Leave event arrives.
        stepData.Event = TutorialEventType.Leave;
        stage.Steps.Add(stepData);
    }

    /// <summary>
    /// Appends the fire-rate stage. It enables infinite bullets and spawns crates, then alternates
    /// notes and waits to take the player through destroying a crate, picking up the drop and
    /// changing the rate, and finally unlocks the door.
    /// </summary>
    private void AddFireRateStage()
    {
        TutorialStageData stage = new TutorialStageData { Steps = new List<TutorialStepData>() };
        Stages.Add(stage);
        stage.Type = TutorialStageType.FireRate;

        TutorialStepData stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        // Applied before the crates spawn, so the player can keep firing through the rest of the
        // stage.
        stepData.SetupType = TutorialSetupType.InfPlayer;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        stepData.SetupType = TutorialSetupType.RateCrates;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "These shiny blue crates always drop fire rate pickups when destroyed.\n\nDestroy one now.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        // The wait matches only on event type, so destroying any crate completes it.
        stepData.Event = TutorialEventType.CrateDestroyed;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "Fly over the item to collect it.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.PickupItem;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        // The prompt is chosen once, when the stage is built, from the input type stored at that
        // moment. Switching the input type later leaves this text unchanged.
        if(PlayerManager.Instance.persistent.inputType==InputType.Controller) 
        {
            stepData.Text = "The current fire rate is indicated by dots inside the\nammo card in the upper left corner.\n\nTo change your fire rate press <color=red>č</color>.";
        }
        else
        {
            stepData.Text = "The current fire rate is indicated by dots inside the\nammo card in the upper left corner.\n\nTo change your fire rate press <color=red>[Q]</color>.";
        }
        stage.Steps.Add(stepData);
        
        stepData = new TutorialStepData();
        // Update treats Indicator steps as a no-op and only advances past them. The zero size and
        // position are stored, but Update does not read them.
        stepData.Type = TutorialStepType.Indicator;
        stepData.IndicatorSize = new Vector2(0, 0);
        stepData.IndicatorPos = new Vector2(0, 0);
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        // A rate change made before this step is reached is not remembered, because the handler
        // only counts events while a wait is pending.
        stepData.Event = TutorialEventType.ChangeRate;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        stepData.SetupType = TutorialSetupType.UnlockDoor;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.Leave;
        stage.Steps.Add(stepData);
    }

    /// <summary>
    /// Appends the fire-type stage: type crates, then destroy and pick up, a type change, a second
    /// pickup that replaces the current type, and finally the door.
    /// </summary>
    private void AddFireTypeStage()
    {
        TutorialStageData stage = new TutorialStageData { Steps = new List<TutorialStepData>() };
        Stages.Add(stage);
        stage.Type = TutorialStageType.FireType;

        TutorialStepData stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        stepData.SetupType = TutorialSetupType.TypeCrates;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "These shiny gray crates always drop fire type pickups when destroyed.\n\nDestroy one now.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.CrateDestroyed;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "Fly over the item to see their details and determine which you want to pickup.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.PickupItem;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
        {
            stepData.Text = "The current fire type is indicated by the image inside the ammo card in the upper left corner.\n\nTo change your fire type press <color=red>Č</color>. Change it now.";
        }
        else
        {
            stepData.Text = "The current fire type is indicated by the image inside the ammo card in the upper left corner.\n\nTo change your fire type press <color=red>[C]</color>. Change it now.";
        }
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Indicator;
        stepData.IndicatorSize = new Vector2(0, 0);
        stepData.IndicatorPos = new Vector2(0, 0);
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.ChangeType;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "This first time a new type is picked up it adds a second slot. After that, ammo types replace the current ammo type selected.\n\nPickup another type to replace your current one.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        // A second PickupItem wait. Any pickup completes it, not only a fire type.
        stepData.Event = TutorialEventType.PickupItem;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        stepData.SetupType = TutorialSetupType.UnlockDoor;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.Leave;
        stage.Steps.Add(stepData);
    }

    /// <summary>
    /// Appends the fire-strength stage. Unlike the rate and type stages, there is no wait after the
    /// strength note, so the door unlocks on the Update call right after that note appears.
    /// </summary>
    private void AddFireStrengthStage()
    {
        TutorialStageData stage = new TutorialStageData { Steps = new List<TutorialStepData>() };
        Stages.Add(stage);
        stage.Type = TutorialStageType.FireStrength;

        TutorialStepData stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        stepData.SetupType = TutorialSetupType.StrengthCrates;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "These shiny tan crates always drop fire strength pickups when destroyed.\n\nDestroy one now.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.CrateDestroyed;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "Fly over the item to collect it.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.PickupItem;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "Fire strength is indicated by the ammo card color in the upper left corner.";
        stage.Steps.Add(stepData);


        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        stepData.SetupType = TutorialSetupType.UnlockDoor;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.Leave;
        stage.Steps.Add(stepData);
    }

    /// <summary>
    /// Appends the alternate-fire stage. Its Type value does not affect which stage runs, because
    /// Update indexes Stages by position.
    /// </summary>
    private void AddAltFireStage()
    {
        TutorialStageData stage = new TutorialStageData { Steps = new List<TutorialStepData>() };
        Stages.Add(stage);
        stage.Type = TutorialStageType.Empty;

        TutorialStepData stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        // Enables both alternate fire types before any units are handed out.
        stepData.SetupType = TutorialSetupType.GiveAltFireTypes;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "Universal units are the materials needed for the alternate fire.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        // Spawns two BombPrefab instances. The PickupItem wait that follows completes on the first
        // pickup of any item.
        stepData.SetupType = TutorialSetupType.GiveUnits;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.PickupItem;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
        {
            stepData.Text = "The current alt fire type is indicated by the images under the ammo card in the upper left corner.\n\nTo change your alt fire type press <color=red>ď</color>. Change it now.";
        }
        else
        {
            stepData.Text = "The current alt fire type is indicated by the images under the ammo card in the upper left corner.\n\nTo change your alt fire type press <color=red>[F]</color>. Change it now.";
        }
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.ChangeAltType;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        // This note is followed directly by the unlock, so the text is shown and the door opens on
        // consecutive Update calls.
        stepData.Text = "Your unit count is on the right side of the health bar.\nYou must have units to use your alternate fire type.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        stepData.SetupType = TutorialSetupType.UnlockDoor;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.Leave;
        stage.Steps.Add(stepData);
    }

    /// <summary>
    /// Appends the radiation stage. It sets the radiation damage and waits for a Scrubber event. It
    /// then spawns two HealthPrefab pickups and waits for any pickup before the door unlocks.
    /// </summary>
    private void AddRadiationStage()
    {
        TutorialStageData stage = new TutorialStageData { Steps = new List<TutorialStepData>() };
        Stages.Add(stage);
        stage.Type = TutorialStageType.Scrubber;

        TutorialStepData stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        stepData.SetupType = TutorialSetupType.SetRadiation;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "The radiation scrubber can be used to remove radiation from your ship.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.Scrubber;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "You can also use anti-radiation drops to remove radiation.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        stepData.SetupType = TutorialSetupType.RadiationDrop;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.PickupItem;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        stepData.SetupType = TutorialSetupType.UnlockDoor;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.Leave;
        stage.Steps.Add(stepData);
    }

    /// <summary>
    /// Appends the buff and nerf stage. The ammo is fixed first. A rammer is dropped and the stage
    /// waits for an enemy death, then a fighter is dropped and the stage waits again.
    /// </summary>
    private void AddNerfBuffStage()
    {
        TutorialStageData stage = new TutorialStageData { Steps = new List<TutorialStepData>() };
        Stages.Add(stage);
        stage.Type = TutorialStageType.Empty;

        TutorialStepData stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        stepData.SetupType = TutorialSetupType.NerfBuffAmmo;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        stepData.SetupType = TutorialSetupType.DropRammer;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "Buffed enemies emits yellow sparks when hit, meaning they take less damage with that ammo type.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        // Any enemy death completes this wait, not only the death of the rammer spawned just
        // before.
        stepData.Event = TutorialEventType.EnemyDeath;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        // Spawned only after the first EnemyDeath wait completes, so these steps put the two
        // enemies into the level one after the other.
        stepData.SetupType = TutorialSetupType.DropFighter;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "Nerfed enemies emits red sparks when hit, meaning they take more damage with that ammo type.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.EnemyDeath;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "Keep an eye on these sparks, they make a world of difference.\nSwitch your ammo type as needed to maximize damage.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        stepData.SetupType = TutorialSetupType.UnlockDoor;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.Leave;
        stage.Steps.Add(stepData);
    }

    /// <summary>
    /// Appends the closing stage. A series of notes, each followed by a Button wait that Update
    /// clears on an Interact press, ends with a final note and the door.
    /// </summary>
    private void AddFinalStage()
    {
        TutorialStageData stage = new TutorialStageData { Steps = new List<TutorialStepData>() };
        Stages.Add(stage);
        stage.Type = TutorialStageType.Empty;


        TutorialStepData stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "As you play you will earn upgrades to your ship.";
        // The continue prompt is appended to the note text. Like the other prompts, it is fixed by
        // the input type at build time.
        if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
        {
            stepData.Text += "\n\nPress <color=red>ą</color> to continue.";
        }
        else
        {
            stepData.Text += "\n\nPress <color=red>[E]</color> to continue.";
        }
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        // Update clears Button waits itself by polling Interact, so no event has to be raised for
        // them.
        stepData.Event = TutorialEventType.Button;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "Return to the hub level to select different upgrades for your run.";
        if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
        {
            stepData.Text += "\n\nPress <color=red>ą</color> to continue.";
        }
        else
        {
            stepData.Text += "\n\nPress <color=red>[E]</color> to continue.";
        }
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.Button;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "If you clear a level of all enemies you will be able to\nselect a power up on the next level.";
        if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
        {
            stepData.Text += "\n\nPress <color=red>ą</color> to continue.";
        }
        else
        {
            stepData.Text += "\n\nPress <color=red>[E]</color> to continue.";
        }
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.Button;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "You must escape with the core, but it is leaking radiation.\nWatch your radiation levels.";
        if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
        {
            stepData.Text += "\n\nPress <color=red>ą</color> to continue.";
        }
        else
        {
            stepData.Text += "\n\nPress <color=red>[E]</color> to continue.";
        }
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.Button;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "Manage your ammo usage, collect those ammo upgrades and power ups.";
        if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
        {
            stepData.Text += "\n\nPress <color=red>ą</color> to continue.";
        }
        else
        {
            stepData.Text += "\n\nPress <color=red>[E]</color> to continue.";
        }
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.Button;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "If you ever completely run out of ammo, an ammo drop\nwill drop at your spawn point.";
        if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
        {
            stepData.Text += "\n\nPress <color=red>ą</color> to continue.";
        }
        else
        {
            stepData.Text += "\n\nPress <color=red>[E]</color> to continue.";
        }
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.Button;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Note;
        stepData.Text = "That covers the basics. Good luck.";
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.Setup;
        stepData.SetupType = TutorialSetupType.UnlockDoor;
        stage.Steps.Add(stepData);

        stepData = new TutorialStepData();
        stepData.Type = TutorialStepType.WaitForEvent;
        stepData.Event = TutorialEventType.Leave;
        stage.Steps.Add(stepData);
    }

    /// <summary>
    /// Must run before Update. It creates Stages, sets CurrentStage to Empty and CurrentStep to 0.
    /// It does not clear the cached HUD, creation helper, level script or age, which NextStage
    /// does. Calling it again rebuilds every stage, which also refreshes the input-specific prompt
    /// texts.
    /// </summary>
    public void Initialize()
    {
        EventManager.Instance.TutorialEvent -= Instance_TutorialEvent;  // a second tutorial in a session must not advance twice an event
        EventManager.Instance.TutorialEvent += new EventHandler<TutorialEventArgs>(Instance_TutorialEvent);
        // A fresh list replaces any earlier one, so repeat calls do not append duplicate stages.
        Stages = new List<TutorialStageData>();
        CurrentStage = TutorialStageType.Empty;
        CurrentStep = 0;
        waitingOnEvent = false;

        // ADD STAGES IN THE ORDER THEY SHOULD APPEAR

        AddEmptyStage();                        
        AddFireRateStage();
        AddFireTypeStage();
        AddFireStrengthStage();
        AddAltFireStage();
        AddRadiationStage();
        AddNerfBuffStage();
        AddFinalStage();
    }

    /// <summary>
    /// Advances past the current WaitForEvent step when the awaited event arrives. Events of
    /// another type, and any event while no wait is pending, are dropped rather than saved for
    /// later. Unlike step processing in Update, this does not check the game mode.
    /// </summary>
    void Instance_TutorialEvent(object sender, TutorialEventArgs e)
    {
        if (waitingOnEvent && e.Event == eventWaitingOn)
        {
            waitingOnEvent = false;
            // Only moves the index. The step after the wait runs on a later Update call.
            CurrentStep++;
        }
    }

    /// <summary>
    /// Each call runs at most one step. A WaitForEvent step sets the wait and returns without
    /// advancing, so the index stays on it until the wait is cleared. Example: a stage of Note,
    /// WaitForEvent, Setup takes one call to show the note and one to start waiting, then, after
    /// the event, one more to run the setup.
    /// </summary>
    public void Update()
    {
        bool interactReleased = InputManager.Current.IsButtonUp(InputManager.ButtonType.Interact);

        // Button waits are cleared here by polling. This runs before the game mode check. When it
        // succeeds, the rest of this call goes on and runs the next step in the same frame.
        if (waitingOnEvent && eventWaitingOn == TutorialEventType.Button)
        {
            if (InputManager.Current.IsButtonDown(InputManager.ButtonType.Interact))
            {
                waitingOnEvent = false;
                CurrentStep++;
            }
        }

        // Outside tutorial mode, or while waiting, no steps run. The step index and wait flag keep
        // their values, so progress resumes where it stopped.
        if (PlayerManager.Instance.Mode != GameMode.Tutorial || waitingOnEvent)
        {
            return;
        }

        // The creation object may not exist yet right after a scene load, so each call returns
        // early until GameObject.Find sees it.
        if (creationHelper == null)
        {
            GameObject creationObject = GameObject.Find("CreationObject");
            if (creationObject != null)
            {
                levelScript = creationObject.GetComponent<LevelInstantiateScript>();
                creationHelper = creationObject.GetComponent<LevelInstantiateScript>().creationHelper;
                // Resetting age here and again when the HUD is found makes the delay count from
                // whichever of the two objects appeared last.
                age = 0;
            }
            else
            {
                return;
            }
        }

        // A destroyed HUD also tests equal to null because UnityEngine.Object overloads ==, so a
        // new scene's HUD is found even before NextStage runs.
        if (hudScript == null)
        {
            GameObject hudObject = GameObject.Find("HUD");
            if (hudObject != null)
            {
                hudScript = hudObject.GetComponent<HUDScript>();
                age = 0;
            }
            else
            {
                return;
            }
        }

        // Example: at 60 frames per second, age reaches 3 after about 180 calls. After that it
        // keeps growing and is not reset between steps, so later steps in the stage run without
        // any further delay.
        age += Time.deltaTime;
        if (age < 3)
        {
            return;
        }

        // The List indexers throw if CurrentStage has moved past the last stage or CurrentStep
        // past the last step of the stage.
        TutorialStageData stage = Stages[(int)CurrentStage];
        TutorialStepData step = stage.Steps[CurrentStep];

        switch (step.Type)
        {
            case TutorialStepType.Setup:
                Setup(step.SetupType);
                break;

            case TutorialStepType.Note:
                // UnityEngine.Object's bool conversion is false for a destroyed HUD. The step
                // still advances even when its text could not be shown.
                if (hudScript)
                {
                    hudScript.TutorialText.gameObject.SetActive(true);
                    hudScript.TutorialText.text = step.Text;
                }
                break;

            case TutorialStepType.WaitForEvent:
                // Returns without incrementing CurrentStep, so the index stays on this wait step
                // until an event or the Interact check moves it on.
                waitingOnEvent = true;
                eventWaitingOn = step.Event;
                return;

            // Indicator steps have no effect here apart from advancing.
            case TutorialStepType.Indicator:
                break;
        }
        
        CurrentStep++;
    }

    /// <summary>
    /// Applies one Setup step. Spawn positions use MapGenerator.MapUnitSize.x for both axes, with y
    /// negated. For example, if MapUnitSize.x were 2, RateCrates would place crates at (14, -8),
    /// (18, -8) and (22, -8). Setup types without a case here change nothing.
    /// </summary>
    private void Setup(TutorialSetupType setupType)
    {
        // z stays 0 for every spawn; only x and y are assigned below.
        Vector3 p = Vector3.zero;

        switch (setupType)
        {
            case TutorialSetupType.InfPlayer:
                PlayerManager.Instance.InfiniteBullets = true;
                break;

            case TutorialSetupType.RateCrates:
                p.x = MapGenerator.MapUnitSize.x * 7;
                p.y = -MapGenerator.MapUnitSize.x * 4;
                UnityEngine.Object.Instantiate(creationHelper.HeavyCratePrefab, p, Quaternion.identity);
                p.x = MapGenerator.MapUnitSize.x * 9;
                p.y = -MapGenerator.MapUnitSize.x * 4;
                UnityEngine.Object.Instantiate(creationHelper.HeavyCratePrefab, p, Quaternion.identity);
                p.x = MapGenerator.MapUnitSize.x * 11;
                p.y = -MapGenerator.MapUnitSize.x * 4;
                UnityEngine.Object.Instantiate(creationHelper.HeavyCratePrefab, p, Quaternion.identity);
                break;

            case TutorialSetupType.GiveUnits:
                p.x = MapGenerator.MapUnitSize.x * 7;
                p.y = -MapGenerator.MapUnitSize.x * 4;
                UnityEngine.Object.Instantiate(creationHelper.BombPrefab, p, Quaternion.identity);
                p.x = MapGenerator.MapUnitSize.x * 9;
                p.y = -MapGenerator.MapUnitSize.x * 4;
                UnityEngine.Object.Instantiate(creationHelper.BombPrefab, p, Quaternion.identity);
                break;

            case TutorialSetupType.TypeCrates:
                p.x = MapGenerator.MapUnitSize.x * 7;
                p.y = -MapGenerator.MapUnitSize.x * 4;
                UnityEngine.Object.Instantiate(creationHelper.Crate7Prefab, p, Quaternion.identity);
                p.x = MapGenerator.MapUnitSize.x * 9;
                p.y = -MapGenerator.MapUnitSize.x * 4;
                UnityEngine.Object.Instantiate(creationHelper.Crate7Prefab, p, Quaternion.identity);
                p.x = MapGenerator.MapUnitSize.x * 11;
                p.y = -MapGenerator.MapUnitSize.x * 4;
                UnityEngine.Object.Instantiate(creationHelper.Crate7Prefab, p, Quaternion.identity);
                break;

            case TutorialSetupType.StrengthCrates:
                p.x = MapGenerator.MapUnitSize.x * 7;
                p.y = -MapGenerator.MapUnitSize.x * 4;
                UnityEngine.Object.Instantiate(creationHelper.Crate4Prefab, p, Quaternion.identity);
                p.x = MapGenerator.MapUnitSize.x * 11;
                p.y = -MapGenerator.MapUnitSize.x * 4;
                UnityEngine.Object.Instantiate(creationHelper.Crate4Prefab, p, Quaternion.identity);
                break;

            case TutorialSetupType.GiveAltFireTypes:
                PlayerManager.Instance.AllowMissiles = true;
                PlayerManager.Instance.AllowProximityBombs = true;
                break;
            case TutorialSetupType.ClearUUnits:
                PlayerManager.Instance.BombCount = 0;
                break;
            case TutorialSetupType.SetRadiation:
                PlayerManager.Instance.RadiationDamage = 8;
                break;
            case TutorialSetupType.RadiationDrop:
                p.x = MapGenerator.MapUnitSize.x * 9;
                p.y = -MapGenerator.MapUnitSize.x * 4;
                UnityEngine.Object.Instantiate(creationHelper.HealthPrefab, p, Quaternion.identity);
                p.x = MapGenerator.MapUnitSize.x * 11;
                p.y = -MapGenerator.MapUnitSize.x * 4;
                UnityEngine.Object.Instantiate(creationHelper.HealthPrefab, p, Quaternion.identity);
                break;

            case TutorialSetupType.UnlockDoor:
                // Unity names instantiated copies with a "(Clone)" suffix, so this finds the
                // spawned locked door. GameObject.Find only returns active objects, so this step
                // needs a locked door that is still active; otherwise door is null and the next
                // line throws.
                GameObject door = GameObject.Find("DoorLocked(Clone)");
                // The unlocked door is spawned before the locked one is deactivated because it
                // reads the locked door's position.
                UnityEngine.Object.Instantiate(creationHelper.DoorUnlockedPrefab, door.transform.position, Quaternion.identity);
                // Deactivated rather than destroyed, so a later Find by this name in the same
                // level will not return it.
                door.SetActive(false);
                break;

            case TutorialSetupType.NerfBuffAmmo:
                // Limits the player to one fire type and fixes class, rate and type before this
                // stage drops its two enemies.
                PlayerManager.Instance.CanHaveTwoFireTypes = false;
                PlayerManager.Instance.SetCurrentFireClass(FireClass.Light);
                PlayerManager.Instance.SetCurrentFireRate(FireRate.SemiSingle);
                PlayerManager.Instance.SetCurrentFireType(FireType.Slug);
                break;

            case TutorialSetupType.DropFighter:
                p.x = MapGenerator.MapUnitSize.x * 11;
                p.y = -MapGenerator.MapUnitSize.x * 4;
                // Index 3 requires ShooterEnemy to hold at least four entries.
                UnityEngine.Object.Instantiate(levelScript.ShooterEnemy[3], p, Quaternion.identity);
                break;

            case TutorialSetupType.DropRammer:
                p.x = MapGenerator.MapUnitSize.x * 11;
                p.y = -MapGenerator.MapUnitSize.x * 6;
                // Index 9 requires RammerEnemy to hold at least ten entries. y is scaled by 6
                // rather than 4, so this spawn sits lower than the other spawns.
                UnityEngine.Object.Instantiate(levelScript.RammerEnemy[9], p, Quaternion.identity);
                break;
        }
    }
}
