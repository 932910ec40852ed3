/*
 * Reinitializes the player and fades to Stage1Levels, or fades to the LevelLost scene, through
 * LevelManager's fade behaviour.
 */
using UnityEngine;

public class LevelLostScript : MonoBehaviour {
    public void RestartLevel0() {
        PlayerManager.Instance.Initialize(false, true);
        LevelManager.Instance.FadeBehavior.GotoScene(false, "Stage1Levels");
    }
    public void LevelLost() {
        LevelManager.Instance.FadeBehavior.GotoScene(false, "LevelLost");
    }
}
