/*
 * Inspector-driven trigger that opens the shared popup at Start or on pointer press. popupType
 * picks the normal, confirmation or password variant, and the popup's OK and Cancel clicks are
 * forwarded to the onOk and onCancel UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ShowPopup : MonoBehaviour, IPointerDownHandler 
{
    public ShowType showType;
	public Type popupType;
	public UnityEvent onOk;
	public UnityEvent onCancel;
    private Popup p;

    public string title = "This is the title";
    public string content = "This is the content";
    public bool showOkButton = true;
    public bool showCancelButton = true;

    void Start()
	{
        if (showType == ShowType.OnStart)
        {
            Show();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (showType == ShowType.OnClick)
        {
            Show();
        }
    }

    void Show()
	{
        switch (popupType)
        {
            case Type.Normal:
                // The lambdas are never null, so both buttons always get listeners; showOkButton
                // and showCancelButton only decide which buttons are visible.
                Popup.Show(title, content, showOkButton, showCancelButton, () => onOk.Invoke(), () => onCancel.Invoke());                
            break;
            
            case Type.Confirmation:
                Popup.ShowConfirmation(title, content, () => onOk.Invoke(), () => onCancel.Invoke());                
            break;

            case Type.Password:
                // isMatch is passed as true, so OK always invokes onOk and never the mismatch
                // retry prompt.
                Popup.ShowPasswordConfirmation(title, true, () => onOk.Invoke(), () => onCancel.Invoke());                
            break;
        }
    }

    public enum ShowType
    {
        OnStart,
        OnClick,
    }

	public enum Type
	{
		Normal,
		Confirmation,
		Password
	}
}
