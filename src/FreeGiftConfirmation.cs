/*
 * On OK, opens a fixed store URL, notifies Confirm subscribers and then deactivates its own panel,
 * so listeners run while the panel is still active.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FreeGiftConfirmation : MonoBehaviour
{
    #region Fields
    [SerializeField]
    Button ok;
    #endregion

    #region Events
    public event Action Confirm;
    #endregion

    #region Custom Methods
    void Awake()
    {
        ok.onClick.AddListener(() => { HandleOk(); });
    }

    void HandleOk()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.brivovel.onetapduels");
        
        if (Confirm != null)
            Confirm();

        gameObject.SetActive(false);
    }
    #endregion
}
