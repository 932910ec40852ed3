/// <summary>
/// ConsoleScript's two states: Closed shows the prompt, and an Interact while Open runs Compute.
/// </summary>
public enum ConsoleState
{
    Closed,
    Open
}
