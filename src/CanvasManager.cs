/*
 * Drives the UI canvas by showing one of five child panels at a time and by reacting to game and
 * network events. Awake finds the panels by child name, stores them in an array ordered like the
 * Panels enum, and hooks session, disconnect and login events from GameSparksManager. Start hides
 * every panel and shows Welcome. OnEnable and OnDisable pair the subscriptions to the
 * character-select and pause-panel events, which are passed on as panel switches or as the
 * OnCharacterSelected event.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;

public class CanvasManager : MonoBehaviour {

	#region Fields

	private Transform welcomePanel;
    private Transform characterSelect;
    private Transform inGamePanel;
    private Transform pausePanel;
    private Transform deathPanel;
    
    /// <summary>
    /// Indexed by the Panels enum values, so the fill order in Awake must match the enum order.
    /// </summary>
    Transform[] panels = new Transform[5];
    
    public enum Panels { Welcome, CharacterSelect, InGamePanel, PausePanel, DeathPanel }
    
    Transform currentPanel;

    /// <summary>
    /// Each target screen is set in the Inspector and shown by the matching network callback below.
    /// </summary>
    [ScreenID]
    public string screenOnLeaveSession;
    [ScreenID]
    public string screenOnDisconnect;
    [ScreenID]
    public string screenOnLogin;
    
    public Sprite Victory;
	public Sprite Defeat;
	public Sprite Draw;

    public CharacterSelect characterSelectScript;
    public PausePanel PausePanelScript;
    public InGamePanel InGamePanelScript;
    public event System.Action OnCharacterSelected;
    
    private static CanvasManager _instance;
    #endregion

    #region Properties
    public static CanvasManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject gObj = new GameObject("CanvasManager");
                gObj.AddComponent<CanvasManager>();
            }

            return _instance;
        }
    }
    #endregion

    #region Init
    public void Awake()
    {
        _instance = this;
        
        welcomePanel = transform.FindChild("WelcomePanel").transform;
        characterSelect = transform.FindChild("CharacterSelect").transform;
        inGamePanel = transform.FindChild("InGamePanel").transform;
        pausePanel = transform.FindChild("PausePanel").transform;
        deathPanel = transform.FindChild("DeathPanel").transform;

        panels[0] = welcomePanel;
        panels[1] = characterSelect;
        panels[2] = inGamePanel;
        panels[3] = pausePanel;
        panels[4] = deathPanel;


        // Listeners are attached only when Instance yields a live object; otherwise these network
        // callbacks never fire here.
        if ( GameSparksManager.Instance )
        {
            GameSparksManager.Instance.onRTSessionLeave.AddListener(OnSessionLeave);
            GameSparksManager.Instance.onDisconnect.AddListener(OnDisconnect);
            GameSparksManager.Instance.onAuthentication.AddListener(OnAuthentication);
            GameSparksManager.Instance.onRegistration.AddListener(OnRegistration);
        }
    }

    void OnSessionLeave()
    {
        Popup.Hide();
        UIScreen.Show( screenOnLeaveSession );
    }

    void OnDisconnect()
    {
        Popup.Hide();
        UIScreen.Show( screenOnDisconnect );
    }

    void OnRegistration(RegistrationResponse r)
    {
        Popup.Hide();
        UIScreen.Show( screenOnLogin );
    }
    
    void OnAuthentication(AuthenticationResponse r)
    {
        Popup.Hide();
        UIScreen.Show( screenOnLogin );
    }


    #endregion

    #region Methods
    void OnEnable()
    {
        // Runs after Awake and dereferences both scripts, so they must already be assigned in the
        // Inspector. OnDisable removes the same handlers.
        characterSelectScript.OnCharSelected +=OnCharSelected;
        PausePanelScript.AdClick += OnAdClick;
    }

    void OnDisable()
    {
        characterSelectScript.OnCharSelected -= OnCharSelected;
        PausePanelScript.AdClick -= OnAdClick;
    }

    void OnAdClick()
    {
        SwitchToPanel((int)Panels.InGamePanel);
        // Returns to the in-game panel before handing the extra-coins flow to it.
        InGamePanelScript.HandleMoreCoins();
    }

    void OnCharSelected()
    {
        Debug.Log ("Character Selected");
        if(OnCharacterSelected != null)
            OnCharacterSelected();
    }

    void Start()
    {
        foreach(Transform p in panels)
        {
            p.gameObject.SetActive(false);
        }

        SwitchToPanel((int)Panels.Welcome);
    }

    public void PlayMessage(int type)
	{
		// Looks up the Message child on every call. Type 0, 1 and 2 pick Victory, Defeat and Draw;
		// any other value keeps the previous sprite.
		Transform message = transform.FindChild("Message").transform;
        Image img = message.GetComponent<Image>();
		Animator animator = message.GetComponent<Animator>();

		switch(type)
		{
		case 0:
			img.sprite = Victory;
			break;
		case 1:
			img.sprite = Defeat;
			break;
		case 2:
			img.sprite = Draw;
			break;
		}

	    if(animator.isInitialized)
        {
            animator.SetTrigger("Animate");
        }
	}
	
    void SwitchToPanel(Transform panel)
    {
        if(currentPanel != null)
        {
            currentPanel.gameObject.SetActive(false);
        }
        
        Debug.Log("switch to " + panel);

        panel.gameObject.SetActive(true);
        currentPanel = panel;
    }

    /// <summary>
    /// id must be 0 to 4, so pass a cast Panels value. Example: (int)Panels.PausePanel is 3 and
    /// shows pausePanel.
    /// </summary>
    public void SwitchToPanel(int id)
    {
        if (currentPanel)
        {
            currentPanel.gameObject.SetActive(false);
        }
        
        Transform panel = panels[id];

        panel.gameObject.SetActive(true);
        currentPanel = panel;
    }

    public void HideCurrent()
    {
        // currentPanel is kept, so the next switch simply deactivates it again.
        if(currentPanel)
            currentPanel.gameObject.SetActive(false);
    }
    #endregion
}
