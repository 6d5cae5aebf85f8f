using UnityEngine;
using UnityEngine.UI;

public class StreakManager : MonoBehaviour {
    public static int streak;
    private static Text text, longestStreakText;
    private static int longestStreak;

    /// <summary>
    /// The streak restarts at 0 each session; only the best is read, from the same key
    /// LongestStreak uses.
    /// </summary>
    void Start () {
        // Get the streak text
        text = GetComponent<Text>();        
        streak = 0;
        longestStreak = PlayerPrefs.GetInt("LongestStreak");
        Debug.Log("################### streak " + streak);
        Debug.Log("################### longestStreak " + longestStreak);
    }

    public static void UpdateStreak()
    {      
        // Increment our streak value and adjust the text accordingly
        streak++;
        text.text = streak.ToString();
        Debug.Log("Streak:" + streak);        
        // Saves only when the best is beaten; needs LongestStreak's Start to have run.
        if (streak > longestStreak)
        {
            longestStreak = streak;
            LongestStreak.UpdateLStreak(longestStreak);
        }
    }
    public static void ResetStreak()
    {
        // Reset the streak and adjust the text accordingly
        streak = 0;
        text.text = streak.ToString();
    }
}
