/*
 * Closes the panel it sits on when its OK button is clicked, by deactivating this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class FailedAd : MonoBehaviour
{
    #region Fields
    [SerializeField]
    Button OkButton;
    #endregion

    #region Custom Methods
    void Start()
    {
        OkButton.onClick.AddListener(() => { HandleOkClick(); });
    }
    
    void HandleOkClick()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
