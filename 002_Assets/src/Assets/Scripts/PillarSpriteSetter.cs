using System.Collections.Generic;
using UnityEngine;

public class PillarSpriteSetter : MonoBehaviour
{
    // To set in editor
    public List<Sprite> Themes;

    // Unity Methods
    private void Start()
    {
        // Themes is indexed by the Theme enum value, so it needs one sprite per theme, in enum
        // order.
        GetComponent<SpriteRenderer>().sprite = Themes [(int)LevelManager.Instance.Theme];
    }
}
