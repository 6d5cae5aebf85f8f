/*
 * Handles a yes/no prompt. Yes grants a free character the first time, while GameManager's
 * FreeCharacter flag is "no", and free coins after that; each grant shows its confirmation panel
 * and saves. No just hides the prompt. Confirming either gift panel also hides this prompt through
 * their Confirm events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RateApp : MonoBehaviour
{

    [SerializeField]
    Button yesBtn;

    [SerializeField]
    Button noBtn;

    [SerializeField] FreeGiftConfirmation FreeCharGift;

    [SerializeField] FreeGiftConfirmation FreeCoinGift;

    [SerializeField] GameObject GUICoins;

    List<Units> AllUnits;

    int offset;

    void Awake()
    {
        yesBtn.onClick.AddListener(() => HandleSelection(true));
        noBtn.onClick.AddListener(() => HandleSelection(false));
    }

    void SetFreeCharacter()
    {
        AllUnits = UnitsManager.Instance.Units;
        var character = AllUnits.Find(s => s.Name == "Samurai");
        character.unlocked = "yes";
        GameManager.Instance.UnlockCharacter(character.Name);
    }

    void GiveFreeCoins()
    {
        offset = UnityEngine.Random.Range(0, 99999);
        int newVal = 50 + offset;
        // The offset cancels out, so the grant is always 50 coins: offset 1234 gives newVal 1284,
        // and 1284 - 1234 = 50.
        GameManager.Instance.GiveCoins(newVal - offset);
    }

    void OnEnable()
    {
        // The handlers are added here and removed in OnDisable, so confirmations reach this object
        // only while it is active.
        FreeCharGift.Confirm += OnConfirm;
        FreeCoinGift.Confirm += OnConfirm;
    }

    void OnDisable()
    {
        FreeCharGift.Confirm -= OnConfirm;
        FreeCoinGift.Confirm -= OnConfirm;
    }


    void OnConfirm()
    {
        this.gameObject.SetActive(false);
    }

    void HandleSelection(bool result)
    {
        if (result)
        {
            if (GameManager.Instance.FreeCharacter == "no")
            {
                ShowFreeCharGift();
            }
            else
            {
                ShowFreeCoinGift();
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }


    void ShowFreeCharGift()
    {
        // The flag is set before the grant, so any later Yes selection takes the coin branch
        // instead.
        GameManager.Instance.FreeCharacter = "yes";
        SetFreeCharacter();
        FreeCharGift.gameObject.SetActive(true);
        GameManager.Instance.SaveData();
    }

    void ShowFreeCoinGift()
    {
        GiveFreeCoins();
        if (GUICoins.activeSelf == false)
        {
            GUICoins.SetActive(true);
        }
        FreeCoinGift.gameObject.SetActive(true);
        GameManager.Instance.SaveData();
    }
}
