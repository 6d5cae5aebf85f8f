/*
 * Hides the screen registered under screenID through UIScreen.Hide, once at Start or on each
 * pointer press as showType selects. The press path skips a null or empty id.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HideScreen : MonoBehaviour, IPointerDownHandler 
{
	public int screenIdx;
	public ShowType showType = ShowType.OnClick;
	public string screenID = "Start";
	

	void Start () 
	{
        if (showType == ShowType.OnStart)
        {
            UIScreen.Hide(screenID);
        }
	}

	public void OnPointerDown(PointerEventData eventData)
	{
        if (showType == ShowType.OnClick && !string.IsNullOrEmpty(screenID))
        {
            UIScreen.Hide(screenID);
        }
	}

    public enum ShowType
    {
        OnStart,
        OnClick,
    }
	
}
