/*
 * Asset holding the list of screen definitions that UIScreen.Show instantiates from. The asset is
 * loaded lazily from Resources, and lookups by id go through a static dictionary filled from the
 * list. An unknown id yields a default Screen whose Object is null.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenManager : ScriptableObject 
{
	public string savePath;
	public List<Screen> list = new List<Screen>();

    /// <summary>
    /// Static, so one dictionary is shared by every ScreenManager instance and is filled by the
    /// screens getter.
    /// </summary>
    private static Dictionary<string, Screen> mScreens;
    private static ScreenManager mInstance;
    public Dictionary<string, Screen> screens
    {
        get
        {
            if (mScreens == null)
            {
                mScreens = new Dictionary<string, Screen>();
            }
            // Rebuilds only when the counts differ, setting each id in the shared static dictionary,
            // so ids already there are replaced.
            if (mScreens.Count != list.Count)
            {
                for(int i=0; i < list.Count; i++)
                {
                    mScreens[list[i].Id] = list[i];
                }
            }
            return mScreens;
        }
        set
        {
            mScreens = value;
        }
    }

	[System.Serializable]
	public struct Screen
	{
		public string Id;
		public bool Persistent;
		public bool IgnoreHistory;
		public UIScreen Object;
	}

	public static ScreenManager instance
    {
		get 
		{
            if (mInstance == null)
            {
                // Null when no ScreenManager asset of that name is found; the null check then
                // repeats the load on each access.
                mInstance = Resources.Load("ScreenManager") as ScreenManager;
            }
            return mInstance;
		}
	}

    public static string[] GetIds()
    {
        List<string> result = new List<string>();
        
        for (int i = 0; i < instance.list.Count; i++)
        {
            result.Add(instance.list[i].Id);
        }
        return result.ToArray();
    }

    public static Screen Get(string Id)
    {
        if (instance.screens.ContainsKey(Id))
        {
            return instance.screens[Id];
        }
        // Default struct: Id and Object are null and both flags are false.
        return new Screen();
    }
}
