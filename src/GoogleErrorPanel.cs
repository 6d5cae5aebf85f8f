/*
 * Deactivates its own error panel when the OK button, hooked up in Awake, is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoogleErrorPanel : MonoBehaviour
{
	#region Fields
	[SerializeField]
	Button OkBtn;
	#endregion

	#region Custom Methods
	void Awake()
	{
		OkBtn.onClick.AddListener(() => { HandleOk(); });
	}
	
	void HandleOk()
	{
		gameObject.SetActive(false);
	}

	#endregion
}
