using UnityEngine;

// A console: Interact opens it, Interact again runs Compute; walking away closes it
// (after the subclass's Deinteracted has seen it open).
public class ConsoleScript : Switch
{
    protected ConsoleState state;
    protected int instanceID;

    public override void Start()
    {
        base.Start();
        instanceID = GetInstanceID();
        state = ConsoleState.Closed;
    }

    public override void Update()
    {
        base.Update();

        if (!showText)
            state = ConsoleState.Closed;

        string text = Strings.OpenConsoleKeyboard;
        if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
            text = Strings.OpenConsoleController;
        PlayerManager.Instance.ShowText(text, transform.position, showText && state == ConsoleState.Closed, instanceID);
    }

    protected virtual void Compute()
    {
    }

    protected override void Interacted()
    {
        if (state == ConsoleState.Closed)
            state = ConsoleState.Open;
        else
            Compute();
    }
}
