using UnityEngine;
using UnityEngine.UI;

public class LongestStreak : MonoBehaviour {
    private static Text text;
    private static int longestStreak;
    public static int lStreak;
    /// <summary>
    /// A missing key reads as 0, so a first session shows 0.
    /// </summary>
    void Start()
    {   // When the game loads, find my text object on the canvas, get the last session's streak from player prefs, and update the text.
        text = GetComponent<Text>();
        longestStreak = PlayerPrefs.GetInt("LongestStreak");
        UpdateLStreak(longestStreak);
    }

    /// <summary>
    /// Needs Start to have set text first; every call overwrites the saved best, even with a lower
    /// value.
    /// </summary>
    public static void UpdateLStreak(int val)
    {   // Set text to longest streak value and save it in player prefs
        text.text = val.ToString();
        PlayerPrefs.SetInt("LongestStreak", val);
    }
}
