/*
 * Modal message box built on UIScreen. Every overload leads to the six-argument Show or to
 * ShowPasswordConfirmation, which open the single "Popup" screen without hiding others, fill its
 * texts, toggle the OK and Cancel buttons, and rewire their listeners. UIScreen.Show returns the
 * already active instance when there is one, so each call first clears the old listeners. It then
 * adds ForceHide before the caller's callback, so a click starts hiding the popup and then runs
 * the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Popup : UIScreen 
{
	public Text titleText;
	public Text contentText;
	public Button okButtton;
	public Button cancelButtton;

	public enum Type
	{
		Ok,
		Cancel
	}

	public static void Show(string content)
	{
		Show(string.Empty, content, true, false, null, null);
	}

	public static void Show(string content, bool showOk)
	{
		Show(string.Empty, content, showOk, false, null, null);
	}

	public static void Show(string title, string content)
	{
		Show(title, content, true, false, null, null);
	}

	/// <summary>
	/// Ok shows only the OK button and puts the action on it; any other value shows only Cancel
	/// with the action there.
	/// </summary>
	public static void Show(string title, string content, Type type, UnityAction OnAction)
	{
		if(type == Type.Ok)
			Show(title, content, true, false, OnAction, null);
		else
			Show(title, content, false, true, null, OnAction);
	}

	public static void ShowConfirmation(string content, UnityAction OnOk)
	{
		Show(string.Empty, content, true, true, OnOk, null);
	}

	public static void ShowConfirmation(string content, UnityAction OnOk, UnityAction OnCancel)
	{
		Show(string.Empty, content, true, true, OnOk, OnCancel);
	}

	public static void ShowConfirmation(string title, string content, UnityAction OnOk, UnityAction OnCancel)
	{
		Show(title, content, true, true, OnOk, OnCancel);
	}

	public static void Show(string title, string content, bool showOk, bool showCancel,
		UnityAction OnOk, UnityAction OnCancel)
	{
        // hideOthers is false, so the popup opens over the current screen. The prefab registered
        // as "Popup" must carry a Popup component, or the field writes below throw.
        UIScreen obj = UIScreen.Show("Popup", false);
		
		Popup popup = obj.GetComponent<Popup>();
		popup.titleText.text = title;
		popup.contentText.text = content;
		// A password popup hides the content; a reused instance shows it again.
		popup.contentText.gameObject.SetActive(true);

		popup.okButtton.gameObject.SetActive(showOk);
		popup.cancelButtton.gameObject.SetActive(showCancel);

		popup.okButtton.onClick.RemoveAllListeners();
		popup.cancelButtton.onClick.RemoveAllListeners();

		popup.okButtton.onClick.AddListener(popup.ForceHide);
		popup.cancelButtton.onClick.AddListener(popup.ForceHide);

		if(OnOk != null)
			popup.okButtton.onClick.AddListener(OnOk);
		
		if(OnCancel != null)
			popup.cancelButtton.onClick.AddListener(OnCancel);
    }

    public static void ShowPasswordConfirmation(bool isMatch, UnityAction OnOk)
    {
        ShowPasswordConfirmation(string.Empty, isMatch, OnOk, null);
    }

    public static void ShowPasswordConfirmation(string title, bool isMatch, UnityAction OnOk)
    {
        ShowPasswordConfirmation(title, isMatch, OnOk, null);
    }

    /// <summary>
    /// Content text is hidden and both buttons are shown. isMatch is captured at call time, so when
    /// it is false, OK opens a retry confirmation whose OK reopens this prompt with the same
    /// arguments, and the retry keeps coming back until the user cancels. The retry goes through
    /// ShowConfirmation, which reuses the same Popup screen and rewires its buttons.
    /// </summary>
    public static void ShowPasswordConfirmation(string title, bool isMatch, UnityAction OnOk, UnityAction OnCancel)
    {
        UIScreen obj = UIScreen.Show("Popup", false);

        // Uses a cast instead of GetComponent, so the registered screen object must itself be the
        // Popup.
        Popup popup = obj as Popup;
        popup.titleText.text = title;
        popup.contentText.text = string.Empty;

        popup.okButtton.gameObject.SetActive(true);
        popup.cancelButtton.gameObject.SetActive(true);

        popup.okButtton.onClick.RemoveAllListeners();
        popup.cancelButtton.onClick.RemoveAllListeners();

        popup.okButtton.onClick.AddListener(popup.ForceHide);
        popup.cancelButtton.onClick.AddListener(popup.ForceHide);
        popup.contentText.gameObject.SetActive(false);

        if (OnOk != null)
            popup.okButtton.onClick.AddListener(()=>
            {
                if (isMatch)
                {
                    OnOk.Invoke();
                }
                else
                {
                    ShowConfirmation("Password doesn't match.\nTry again?",
                        () => ShowPasswordConfirmation(title, isMatch, OnOk, OnCancel));
                }
            });

        if (OnCancel != null)
            popup.cancelButtton.onClick.AddListener(OnCancel);
    }

	/// <summary>
	/// Calls ForceHide directly instead of Hide, so the isVisible check is skipped and the popup
	/// closes even if it is marked persistent.
	/// </summary>
	public static void Hide()
	{
		ForceHide("Popup");
	}
}
