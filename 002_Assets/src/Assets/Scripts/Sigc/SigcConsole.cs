using UnityEngine.SceneManagement;

// The level-5 hack console (ConsoleSigc): Interact with it open goes to the SIGC mini-game, which ends back in the run.
public class SigcConsole : ConsoleScript
{
    public override void Start()
    {
        base.Start();
        distanceToSwitch = 4;
    }

    protected override void Compute()
    {
        PlayerManager.Instance.PlayerReturnPostion = PlayerManager.Instance.pastLocations[PlayerManager.Instance.pastLocations.Count - 1];
        SceneManager.LoadSceneAsync("SIGC");
    }
}
