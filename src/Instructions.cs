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
        // Sets timeScale to zero when the panel loads; this class never sets it back.
        Time.timeScale = 0.0f;
    }

	void Start()
	{
		OkBtn.onClick.AddListener(() => { HandleOkClick(); });
	}

	void HandleOkClick()
	{
		ShowCounter();
	}
	
	void ShowCounter()
	{
		counter.SetActive(true);

		gameObject.SetActive(false);
	}
	#endregion
}
