/*
 * Floating text labels drawn with immediate-mode GUI. AddTag converts a world position to screen
 * space once and stores the label in a fixed ring of 20 slots, overwriting the oldest when the
 * ring is full. Its two shorter overloads also log the text to LevelManager as pickup or danger
 * info. OnGUI draws every live label, drifts it upward, alternates the colors of flashing ones and
 * frees a slot once its life runs out. Instance lazily builds the single manager and its shared
 * style.
 */
using UnityEngine;

/// <summary>
/// Tag.
/// </summary>
public class Tag
{
    #region Fields
    /// <summary>
    /// Screen pixels with z zeroed; y grows upward as WorldToScreenPoint gives it, so increasing it
    /// makes the label rise.
    /// </summary>
    public Vector3 Position;
    public string Text;
    public float Age;
    public Color Color;
    /// <summary>
    /// OnGUI raises this by 60 per second and frees the tag at 300, which is about five seconds.
    /// </summary>
    public float Life;
    public bool Flash;
    /// <summary>
    /// OnGUI calls left before a flashing tag swaps color: 3 before the first swap, then 15 each
    /// time after.
    /// </summary>
    public int FlashCount;
    #endregion
}

/// <summary>
/// Tag manager.
/// </summary>
public class TagManager
{
    #region Fields
    private static TagManager instance;
    private static GUIStyle localGuiStyle;
    private Tag[] tags = new Tag[MaxTags];
    private const int MaxTags = 20;
    private int tagIdx;
    private Camera mainCamera;

    #endregion

    #region Public Methods
    /// <summary>
    /// Instance this instance.
    /// </summary>
    /// <returns>The instance.</returns>
    public static TagManager Instance()
    {
        if (instance == null)
        {
            instance = new TagManager();
            // Font size, font and color are read from PlayerManager only on this first call; later
            // changes there do not reach the style.
            localGuiStyle = new GUIStyle();

            localGuiStyle.fontSize = PlayerManager.Instance.FontSize;
            localGuiStyle.font = (Font)Resources.Load("Fonts/Aero"); // load and assign font
            localGuiStyle.normal.textColor = PlayerManager.Instance.PrimaryFontColor; // font color
            localGuiStyle.alignment = TextAnchor.MiddleCenter;
        }

        return instance;
    }

    public void Reset()
    {
        for (int i = 0; i < MaxTags; i++)
        {
            tags [i] = null;
        }
        // Forces the next AddTag to look up Camera.main again.
        mainCamera = null;
    }

    /// <summary>
    /// Adds the tag.
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="tag">Tag.</param>
    public void AddTag(Vector3 pos, string tag)
    {
        LevelManager.Instance.AddInfo(tag, InfoType.Pickup);
        AddTag(pos, tag, PlayerManager.Instance.PrimaryFontColor, false);
    }

    /// <summary>
    /// Adds the flashing tag.
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="tag">Tag.</param>
    public void AddFlashingTag(Vector3 pos, string tag)
    {
        LevelManager.Instance.AddInfo(tag, InfoType.Danger);
        AddTag(pos, tag, PlayerManager.Instance.PrimaryFontColor, true);
    }

    /// <summary>
    /// Adds the tag.
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="tag">Tag.</param>
    /// <param name="c">C.</param>
    /// <param name="flash">If set to <c>true</c> flash.</param>
    public void AddTag(Vector3 pos, string tag, Color c, bool flash)
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }

        Tag newTag = new Tag();
        newTag.Position = mainCamera.WorldToScreenPoint(pos);
        newTag.Position.z = 0;
        newTag.Text = tag;
        newTag.Color = c;
        newTag.Flash = flash;
        newTag.FlashCount = 3;
        // tagIdx wraps at MaxTags, so the 21st tag overwrites slot 0 even if that label is still
        // showing.
        tags [tagIdx] = newTag;
        tagIdx++;
        if (tagIdx == MaxTags)
        {
            tagIdx = 0;
        }
    }

    /// <summary>
    /// GUI
    /// </summary>
    public void OnGUI()
    {
        if (PlayerManager.Instance.HideTags)
        {
            return;
        }
        for (int i = 0; i < MaxTags; i++)
        {
            Tag tag = tags [i];
            if (tag != null)
            {
                if (tag.Flash && tag.FlashCount == 0)
                {
                    // The swap tests against the primary color, so a tag added with any other
                    // color goes to primary on its first swap.
                    if (tag.Color == PlayerManager.Instance.PrimaryFontColor)
                    {
                        tag.FlashCount = 15;
                        tag.Color = PlayerManager.Instance.SecondaryFontColor;
                    } else
                    {
                        tag.FlashCount = 15;
                        tag.Color = PlayerManager.Instance.PrimaryFontColor;
                    }
                }
                tag.FlashCount--;

                // One style is shared by all tags, so its color is set again for each tag before
                // drawing.
                localGuiStyle.normal.textColor = tag.Color;

                // GUI y runs down from the top while screen points run up from the bottom, hence
                // Screen.height - y. The 200-wide box starts 100 left of x to center the text, 20
                // px below the point.
                GUI.Label(
                    new Rect(tag.Position.x - 100, Screen.height - tag.Position.y + 20, 200f, 40f),
                    tag.Text,
                    localGuiStyle);

                tag.Life += 60.0F * Time.deltaTime;
                tag.Position.y += 60.0F * Time.deltaTime;
                if (tag.Life >= 300.0F)
                {
                    tags [i] = null;
                }
            }
        }
    }
    #endregion
}
