using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonInteractionScript : MonoBehaviour, ISelectHandler
{
    // keeps the button highlighted while the focus is elsewhere (the chosen ship, ammo or upgrade)
    public bool ShowAsSelected;

    Graphic graphic;
    Color normalColor;

    public void OnSelect( BaseEventData eventData )
    {
        if( EventSystem.current.currentSelectedGameObject != gameObject )
        {
            EventSystem.current.SetSelectedGameObject( gameObject );
        }
        ShowState();
    }

    public void Update()
    {
        ShowState();
    }

    // highlighted in the accent colour when focused or shown as selected
    void ShowState()
    {
        if( graphic == null )
        {
            graphic = GetComponent<Graphic>();
            normalColor = graphic.color;
        }
        bool selected = ShowAsSelected || EventSystem.current.currentSelectedGameObject == gameObject;
        graphic.color = selected ? PlayerManager.Instance.AccentFontColor : normalColor;
    }
}
