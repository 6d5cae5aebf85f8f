using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour {
    public static int score;
    private static Text text;

    /// <summary>
    /// Loads in Awake so score is ready before any Start runs, including this one's display.
    /// </summary>
    void Awake()
    {   // Find this text object and update it on score/load
        text = GetComponent<Text>();
        score = PlayerPrefs.GetInt("Score");

    }
	void Start ()
    {   // Show the score that was loaded from playerprefs
        text.text = score.ToString();
    }

    /// <summary>
    /// Adds exactly one per call and saves at once.
    /// </summary>
    public static void UpdateScore()
    {   // Whenever the player wins the round, update the score and save it to playerprefs
        score++;
        PlayerPrefs.SetInt("Score", score);
        text.text = score.ToString();
    }
}
