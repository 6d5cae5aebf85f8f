/*
 * Plays game sound effects through one shared instance: the Instance getter adds a new
 * SoundManager object when none exists, and Awake records each new component as that instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public List<AudioClip> AudioClips;
    public AudioSource AS;
    
    public enum SoundType { Win, Decision, Lose, LevelUp };

    private static SoundManager _instance;
    public static SoundManager Instance    // Make a public, static instance of the sound manager for easier access
    {
        get
        {
            if (_instance == null)
            {
                GameObject gameObject = new GameObject("SoundManager");
                // AddComponent runs Awake on the new component, so _instance is set before the
                // getter returns it.
                gameObject.AddComponent<SoundManager>();
            }
            return _instance;
        }
    }
    void Awake()
    {   // Define this instance
        _instance = this;
    }
    void Start () {
        AS = GetComponent<AudioSource>();
    }

    public void PlaySound(SoundType sound)
    {
        switch (sound)
        {
            // Clips are chosen by list position, LevelUp from AudioClips[0] and Decision from
            // AudioClips[1], at volume scale 3; Win and Lose match no case and play nothing.
            case SoundType.LevelUp:
                Debug.Log("Play Level Up");
                AS.PlayOneShot(AudioClips[0], 3);
                break;
            case SoundType.Decision:
                Debug.Log("Play Decision");
                AS.PlayOneShot(AudioClips[1], 3);
                break;
        }
    }

}
