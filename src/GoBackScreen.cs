/*
 * Returns the UI to the previous screen through UIScreen.GoBack, or to fallBackID when history is
 * empty. It does this once at Start or on each pointer press, as showType selects.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GoBackScreen : MonoBehaviour, IPointerDownHandler 
{
	public ShowType showType;
	public int screenIdx;
	public string fallBackID = "Home";
	public bool hideOthers = true;

	void Start () 
	{
        if (showType == ShowType.OnStart)
        {
            UIScreen.GoBack(fallBackID, hideOthers);
        }
	}

	public void OnPointerDown(PointerEventData eventData)
	{
        if (showType == ShowType.OnClick)
        {
            UIScreen.GoBack(fallBackID, hideOthers);
        }
	}

    public enum ShowType
    {
        OnStart,
        OnClick,
    }
	
}
