using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The end-of-level screens as the editor held them: the card pick's boxes, LevelLost (LoserCameraScript) and LevelWon (LevelWonCameraScript).
public static class Progression
{
    // The card pick of a transfer pad (UpgradeUI): the boxes are parts of its panel; a box's button takes its card and closes the pick.
    public static void CardPick(UpgradeUI pick)
    {
        foreach (var box in new[] { pick.BonusBox1, pick.BonusBox2, pick.BonusBox3 })
        {
            box.transform.parent = pick.transform;
            Choose(box, pick.Resume);
        }
    }

    public static void LevelLost()
    {
        var loser = Scenes.Screen<LoserCameraScript>(false);
        loser.MenuButton.onClick.AddListener(loser.Restart);
        loser.TryAgainButton.onClick.AddListener(loser.TryAgain);
    }

    // Stage 1 shows the level's stats and Next; Next (or Back) leads to stage 2, the three cards, each of which starts the next level.
    public static void LevelWon()
    {
        var won = Scenes.Screen<LevelWonCameraScript>(false);
        won.NextButton.AddComponent<Button>().onClick.AddListener(won.StartNextLevel);
        foreach (var box in new[] { won.BonusBox1, won.BonusBox2, won.BonusBox3 })
        {
            box.AddComponent<Image>();
            box.AddComponent<Button>();
            box.AddComponent<BonusBox>();
            Wire.Fill(box.AddComponent<ButtonInteractionScript>());
            Choose(box, won.StartNextLevel);
        }
    }

    static void Choose(GameObject box, UnityAction then)
    {
        var button = box.GetComponent<Button>();
        button.onClick.AddListener(box.GetComponent<BonusBox>().Choose);
        button.onClick.AddListener(then);
    }
}
