/*
 * Shows the screen registered under screenID through UIScreen.Show, once at Start or on each
 * pointer press. When hideOthers is set, every other active screen is hidden first, and the press
 * path skips a null or empty id.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowScreen : MonoBehaviour, IPointerDownHandler 
{
	public int screenIdx;
	public ShowType showType = ShowType.OnClick;
	public string screenID = "Start";
	public bool hideOthers = true;

	void Start () 
	{
        if (showType == ShowType.OnStart)
        {
            UIScreen.Show(screenID, hideOthers);
        }
	}

	public void OnPointerDown(PointerEventData eventData)
	{
        if (showType == ShowType.OnClick && !string.IsNullOrEmpty(screenID))
        {
            UIScreen.Show(screenID, hideOthers);
        }
	}

    public enum ShowType
    {
        OnStart,
        OnClick,
    }
	
}
