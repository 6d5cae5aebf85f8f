/*
 * Base class for screens that fade and scale in and out with DOTween. Static methods keep one
 * instance per id in activeScreens. Show instantiates the prefab registered in ScreenManager on
 * first use, records non-persistent screens as current and in a history of at most ten ids, and
 * raises onScreenChange. Hiding runs the out tweens and then destroys the object and drops its id,
 * so the next Show creates a fresh instance. GoBack uses the history to return to the newest
 * screen other than current.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System.Collections.Generic;

[RequireComponent(typeof(CanvasGroup))]
public class UIScreen : MonoBehaviour 
{
	[HideInInspector]
	[ScreenID]
	public string id;
	[HideInInspector]
    public bool isPersistent;

    /// <summary>
    /// Cached after the first match: the first Canvas found that has no UIScreen on it. If none
    /// exists, the getter returns null and searches again on the next access.
    /// </summary>
    public static Canvas canvas
    {
        get
        {
            if (mCanvas == null)
            {
                Canvas[] canvases = GameObject.FindObjectsOfType<Canvas>();
                for (int i = 0, imax = canvases.Length; i < imax; i++)
                {
                    if (canvases[i].GetComponent<UIScreen>() == null)
                    {
                        mCanvas = canvases[i];
                        break;
                    }
                }
            }
            return mCanvas;
        }
    }

	private static Canvas mCanvas;
    public static UnityEvent onScreenChange = new UnityEvent();
    private CanvasGroup mGroup;
	/// <summary>
	/// One live instance per id. An entry can turn null once its object is destroyed; Show and
	/// HideAll drop such entries.
	/// </summary>
	private static Dictionary<string, UIScreen> activeScreens = new Dictionary<string, UIScreen>();
    /// <summary>
    /// Ids of non-persistent screens, oldest first, each appearing at most once.
    /// </summary>
    private static List<string> history = new List<string>();

    #region Animation Variables

    [Header("Fade Animation")]
    [Range(0, 3)]
    public float fadeInSpeed = 1f;
    [Range(0, 3)]
    public float fadeOutSpeed = 1f;
    public Ease fadeEasing = Ease.OutExpo;

    [Header("Scale Animation")]
    [Range(0, 3)]
    public float scaleInDuration = 1f;
    [Range(0, 3)]
    public float scaleOutDuration = 0.3f;
    [Range(0, 3)]
    public float scaleTo = 1f;
    [Range(0, 3)]
    public float scaleFrom = 1.5f;
    public Ease scaleInEasing = Ease.OutExpo;
    public Ease scaleOutEasing = Ease.OutExpo;

    #endregion

    #region GETTERS
    public static UIScreen current 
	{
		get; 
		private set;
	}

	/// <summary>
	/// Persistent screens never count as visible, so Hide() and Hide(float) leave them in place,
	/// and HideAll skips them as a result.
	/// </summary>
	public bool isVisible
	{
		get
		{
			return gameObject != null && 
				group != null &&
                (gameObject.activeInHierarchy || group.alpha > 0f) &&
                !isPersistent;
		}
	}

	public bool isHidden
	{
		get 
		{
			return !gameObject.activeInHierarchy || group.alpha.Equals(0f);
		}
	}

	public CanvasGroup group
	{
		get
		{
			if(mGroup == null)
				mGroup = GetComponent<CanvasGroup>();
			return mGroup;
		}
	}

    #endregion

    #region PUBLIC METHODS

    #region UNITY METHODS

    void OnDestroy()
    {
        CancelInvoke();
    }

    #endregion

	public virtual void Show()
	{
		// A delayed ForceHide still pending from Hide(float) would hide the screen shown again.
		CancelInvoke();
		gameObject.SetActive(true);

        #region SCALE
        // Scale restarts at scaleFrom and kills any running scale tween, so a scale-out's pending
        // RemoveScreen does not fire. With the defaults the screen shrinks from 1.5 to 1 over one
        // second.
        if (scaleInDuration > 0)
        {
            group.transform.DOKill();
            group.transform.localScale = new Vector3(scaleFrom, scaleFrom, scaleFrom);
            group.transform.DOScale(scaleTo, scaleInDuration).SetEase(scaleInEasing);
        }
        #endregion

        #region FADE
        if (fadeInSpeed > 0)
        {
            group.DOKill();
            group.alpha = 0f;
            group.DOFade(1f, fadeInSpeed).SetEase(fadeEasing);
        }
        #endregion
    }

	public virtual void Hide()
	{
		if (isVisible) ForceHide();
	}

    /// <summary>
    /// Schedules ForceHide by name after delay seconds; Show and OnDestroy cancel the pending call.
    /// </summary>
    public virtual void Hide(float delay)
    {
        if (isVisible) Invoke("ForceHide", delay);
    }

	/// <summary>
	/// Does not check isVisible. Each out tween with a nonzero duration calls RemoveScreen when it
	/// ends; with both durations at 0, RemoveScreen runs at once. With the defaults, the scale ends
	/// after 0.3 s and the fade after 1 s.
	/// </summary>
	public virtual void ForceHide()
	{
        #region SCALE OUT ANIM
        if (scaleOutDuration > 0)
        {
            group.transform.DOScale(scaleFrom, scaleOutDuration)
                .SetEase(scaleOutEasing).OnComplete(RemoveScreen);
        }
        #endregion

        #region FADE OUT ANIM
        if (fadeOutSpeed > 0)
        {
            group.DOKill();
            group.DOFade(0f, fadeOutSpeed).SetEase(fadeEasing).OnComplete(RemoveScreen);
        }
        #endregion

        if (fadeOutSpeed == 0 && scaleOutDuration == 0)
        {
            RemoveScreen();
        }
    }

    #endregion

    /// <summary>
    /// Destroys the instance registered under id and drops its entry; a screen that is not
    /// registered destroys only its own object. The history keeps the id either way.
    /// </summary>
    private void RemoveScreen()
    {
        #region FORCE HIDE AND REMOVE OBJECT
        if (activeScreens.ContainsKey(id))
        {
            Destroy(activeScreens[id].gameObject);
            activeScreens.Remove(id);
        }
        else if (gameObject)
        {
            Destroy(gameObject);
        }
        #endregion
    }

    #region STATIC METHODS

    #region SHOW METHODS
    public static void Show(string id)
	{
        Show(id, true);
	}

	/// <summary>
	/// Returns the active or newly created instance. An id missing from ScreenManager yields a null
	/// prefab, and Instantiate then throws.
	/// </summary>
	public static UIScreen Show(string id, bool hideOthers)
	{
		if(hideOthers)
		{
			HideAll(id);
		}


		//Show screen
		bool contains = activeScreens.ContainsKey(id);
		// A destroyed instance compares equal to null in Unity, so its stale entry is removed and
		// the screen is created again.
		if (contains && activeScreens[id] == null)
        {
            activeScreens.Remove(id);
            contains = false;
        }

		if (!contains)
		{
			ScreenManager.Screen screen = ScreenManager.Get(id);
			UIScreen screenObj = GameObject.Instantiate(screen.Object);


            activeScreens.Add(id, screenObj);
            screenObj.isPersistent = screen.Persistent;
            screenObj.id = id;
            // A prefab with its own Canvas stays at the scene root. Any other prefab goes under
            // the shared canvas and keeps its local position and scale.
            if (screenObj.GetComponent<Canvas>() == null)
            {
                screenObj.gameObject.name = string.Format("Screen [{0}]", id);
                screenObj.transform.SetParent(canvas.transform, false);
            }
            else
            {
                screenObj.gameObject.name = string.Format("Canvas [{0}]", id);
            }

            // Persistent screens never become current or enter history, so GoBack's history never
            // returns to them.
            if (!screenObj.isPersistent)
			{
				current = screenObj;
                AddHistory(screenObj.id);
			}

			screenObj.Show();
            if (onScreenChange != null)
            {
                onScreenChange.Invoke();
            }
			return screenObj;
		}


		//If the screen is already shown
		UIScreen scr = activeScreens[id];
        if (!scr.isPersistent)
        {
            current = scr;
            AddHistory(scr.id);
        }
        scr.Show();
        if (onScreenChange != null)
        {
            onScreenChange.Invoke();
        }
        return scr;
	}

    public static void GoBack(bool hideOthers)
    {
        GoBack(null, hideOthers);
    }

    /// <summary>
    /// Example: with history [A, B, C], AddHistory("A") gives [B, C, A]. An eleventh distinct id
    /// drops the oldest one.
    /// </summary>
    static void AddHistory(string screenId)
    {
        if (history.Contains(screenId))
        {
            history.Remove(screenId);
        }

        history.Add(screenId);
        CleanUpHistory();
    }

    static void CleanUpHistory()
    {
        if (history.Count > 10)
        {
            history.RemoveAt(0);
        }
    }

    /// <summary>
    /// Scans back from the newest id until one differs from current's id, stopping at index 0. For
    /// example, [A, B] with current B returns A, while [B] returns B. An empty history gives null;
    /// otherwise current must be set.
    /// </summary>
    public static string GetLastScreen()
    {
        if (history == null)
            return null;

        int index = history.Count - 1;
        if (index > history.Count - 1 || index < 0)
            return null;

        string last = history[index];
        while (last == current.id && index > 0)
        {
            index--;
            last = history[index];
        }
        
        return last;
    }

    /// <summary>
    /// Needs current to be set. Removes current from history and hides it, then shows the newest
    /// remaining id. With no history left, it shows fallBackId with hideOthers forced to true.
    /// Example: history [Home, Shop] with current Shop removes Shop and shows Home.
    /// </summary>
    public static void GoBack(string fallBackId, bool hideOthers)
    {
        if (history != null && history.Contains(current.id))
        {
            history.Remove(current.id);
            current.Hide();
        }

        string last = GetLastScreen();

        if (!string.IsNullOrEmpty(last))
        {
            Show(last, hideOthers);
        }
        else if (!string.IsNullOrEmpty(fallBackId))
        {
            Show(fallBackId);
        }
    }
    #endregion

    #region HIDE METHODS
    public static UIScreen Get(MonoBehaviour behaviour)
	{
		return behaviour.GetComponent<UIScreen>();
	}

	public static UIScreen Get(GameObject gameObject)
	{
		return gameObject.GetComponent<UIScreen>();
	}

	/// <summary>
	/// Copies the keys first because a screen whose out durations are both 0 removes its own entry
	/// during Hide, which would change the dictionary mid-loop.
	/// </summary>
	public static void HideAll(string ignoreId)
	{
		List<string> keys = new List<string>(activeScreens.Keys);

		for(int i = 0, imax = keys.Count; i < imax; i++)
		{
			if(keys[i] != ignoreId)
			{
                UIScreen scr = activeScreens[keys[i]];
                if (scr != null)
                {
                    scr.Hide();
                }
                else
                {
                    activeScreens.Remove(keys[i]);
                }
			}
		}
	}

	public static void Hide(string id)
	{
		if(activeScreens.ContainsKey(id) && activeScreens[id] != null)
		{
			UIScreen screen = activeScreens[id];
			screen.Hide();
		}
        CleanUpHistory();
	}

    /// <summary>
    /// Skips the isVisible check, so persistent screens are hidden too; Popup.Hide relies on this.
    /// </summary>
    public static void ForceHide(string id)
    {
        if(activeScreens.ContainsKey(id) && activeScreens[id] != null)
        {
            UIScreen screen = activeScreens[id];
            screen.ForceHide();
        }
        CleanUpHistory();
    }
    #endregion

    #endregion
}
