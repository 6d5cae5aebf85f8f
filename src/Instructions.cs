using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pauses the game while the instructions are shown and hands over to the counter on OK.
/// </summary>
public class Instructions : MonoBehaviour
{
	#region Fields
	public GameObject counter;
	public Button OkBtn;
	#endregion

	#region Custom Methods

    void Awake()
    {
        // Sets timeScale to zero when the panel loads; OK sets it back to one.
        Time.timeScale = 0.0f;
    }

	void Start()
	{
		OkBtn.onClick.AddListener(() => { HandleOkClick(); });
	}

	void HandleOkClick()
	{
		Time.timeScale = 1.0f;
		ShowCounter();
	}
	
	void ShowCounter()
	{
		counter.SetActive(true);

		gameObject.SetActive(false);
	}
	#endregion
}
