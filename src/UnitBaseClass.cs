/*
 * Base behaviour for combat units: a set of state flags is mirrored into Animator bools, and the
 * unit reacts to its hit collider by staggering. OnEnable resets every flag and subscribes to the
 * collider's events; OnDisable undoes both. Movement runs in the MoveCharacter coroutine, which
 * stops on stagger or death and slows to a halt once DeactivateHitBox sets hasAttacked. The base
 * AutoAttack, Attack and CastAbility only log, and the last two return false.
 */
using UnityEngine;
using System.Collections;

public class UnitBaseClass : MonoBehaviour
{
	#region Fields
	
	const float runSlowRate = 8.0f;
	const float baseReactionTime = 0.25f;
	const float reactionTimeIncrement = 0.01f;
	const float initSpeed = 1.0f;
	
	string characterClassName;
    string characterClassDescription;
	
	Animator animator;

	
	CharacterSounds unitSound;
		
	bool stopRunning;
	bool displayTrail;
    Color trailColor;
	
	[SerializeField]
	GameObject target;

    private float moveSpeed;

	[SerializeField]
	private bool usedAbility = false;

	[SerializeField]
	HitCollider hitCollider;

	[SerializeField]
	AttackCollider attackCollider;

	[SerializeField]
	BlockCollider blockCollider;

	[SerializeField]
	BlindCollider blindCollider;

	[SerializeField]
	bool isAttacking = false;

    [SerializeField]
    bool hasAttacked = false;

	[SerializeField]
	bool isRunning = false;

	[SerializeField]
	bool isDead = false;

	[SerializeField]
	bool isBlocked = false;

	[SerializeField]
	bool isBlocking = false;

	[SerializeField]
	bool isStaggered = false;

    [SerializeField]
    bool isWinner = false;

    [SerializeField]
    bool isJumping = false;

	/// <summary>
	/// Speed multiplier used by MoveCharacter; ResetValues restores it to 2.
	/// </summary>
	[SerializeField]
	float currentSpeed = 2.0f;

	#endregion

	#region Methods

	void OnEnable()
    {
        // Resets before subscribing, so the unit starts each enable idle, with the default
        // colliders.
        ResetValues();

        hitCollider.OnBlocked += OnBlocked;
		hitCollider.OnBlinded += OnBlinded;
		hitCollider.OnHit += OnHit;		
    }
    
    void OnDisable()
    {
        ResetValues();

        hitCollider.OnBlocked -= OnBlocked;
		hitCollider.OnBlinded -= OnBlinded;
		hitCollider.OnHit -= OnHit;
    }

    public virtual void OnHit()
    {
		
    }

    public void FinishedAttacking()
    { 
    }
    
    public void OnBlinded()
    {
        // The guard keeps a second blind or block during a stagger from restarting it;
        // StaggerFinished clears the flag.
        if(!isStaggered)
        {
            isStaggered = true;
            animator.SetBool("Staggered", isStaggered);
        }
    }

	public virtual void OnBlocked()
    {
        if(!isStaggered)
        {
            isStaggered = true;
            animator.SetBool("Staggered", isStaggered);
			
			// Fetches CharacterSounds again here rather than using the cached unitSound.
			GetComponent<CharacterSounds>().PlayBlock();
        }
    }

    /// <summary>
    /// Defaults: hit collider on; attack, block and blind colliders off; speed 2; every state flag
    /// cleared.
    /// </summary>
    public virtual void ResetValues()
    {
        isAttacking = false;
        hasAttacked = false;
        isRunning = false;
        isDead = false;
        isBlocked = false;
        isBlocking = false;
        isWinner = false;
        isStaggered = false;
        usedAbility = false;
        displayTrail = false;
		currentSpeed = 2.0f;
		moveSpeed = 0.0f;

        if(hitCollider != null)
        {
            hitCollider.gameObject.SetActive(true);
        }
        
        if(attackCollider != null)
        {
            attackCollider.gameObject.SetActive(false);
        }

        if(blockCollider != null)
        {
            blockCollider.gameObject.SetActive(false);
        }

        if(blindCollider != null)
        {
            blindCollider.gameObject.SetActive(false);
        }
        
        // Fetched again here rather than relying on the copy from Awake. Parameter writes are
        // skipped until the Animator is initialized.
        animator = GetComponent<Animator>();
        
        if(animator.isInitialized)
        {
            animator.SetBool("CanRun", IsRunning);
            animator.SetBool("Sheath", isWinner);
            animator.SetBool("Attacked", hasAttacked);
            animator.SetBool("Attack", IsAttacking);
            animator.SetBool("Dead", isDead);
            animator.SetBool("Skill", usedAbility);
            animator.SetBool("Staggered", isStaggered);
        }
    }

    public virtual void StaggerFinished()
    {
        isStaggered = false; 
        // Clearing the flag is what lets a later blind or block stagger the unit again.
        // MoveCharacter has already exited and is not restarted by this method.
        Animator.SetBool("Staggered", isStaggered); 
    }

    public virtual void SkillFinished()
    {
        Animator.SetBool("Skill", false); 
    }

	#endregion

	#region Basic

	// Use this for initialization
	public virtual void Start()
	{
		Debug.Log("Starting " + name);
	}
	
	void Awake()
	{
        animator = GetComponent<Animator>();
		unitSound = GetComponent<CharacterSounds>();
	}

	#endregion

	#region Main Methods
	
	public virtual void Move(Vector3 direction)
	{
		IsRunning = true;
		// Only flags the unit as running and updates CanRun; the position change itself happens in
		// MoveCharacter.
		animator = GetComponent<Animator>();
		
		if(animator.isInitialized)
        {
            animator.SetBool("CanRun", IsRunning);
        }
	}
	
	public virtual void StopMove()
	{
		IsRunning = false;
		animator.SetBool("CanRun", IsRunning);
	}

	public virtual void AutoAttack(float t)
	{
		Debug.Log("Cast Auto Attack");
	}

	public virtual bool CastAbility()
	{
		Debug.Log ("Cast Ability");
        return false;
	}

	public virtual bool Attack()
	{
		Debug.Log ("Cast attack");
	    return false;
    }

    public virtual void Win()
    {
        // Also clears displayTrail, which ends any running ShowTrails loop on its next frame.
        isWinner = true;
        animator.SetBool("Sheath", isWinner);
        displayTrail = false;
    }

    public virtual void Stagger()
    {
		
	}

    public void CancelInmune() 
    {
        // Looks up the child by the name hitCollider on each call. SetInmune turns the same child
        // off, and ResetValues turns the serialized hitCollider back on.
        var childTransform = transform.FindChild("hitCollider");
        childTransform.gameObject.SetActive(true); 
    }

    public void SetInmune() 
    {
        var childTransform = transform.FindChild("hitCollider");
        childTransform.gameObject.SetActive(false); 
    }

	public virtual void ActivateHitBox()
	{
		attackCollider.gameObject.SetActive(true);
	}

	public virtual void DeactivateHitBox()
	{
        attackCollider.gameObject.SetActive(false);
        // Setting hasAttacked makes MoveCharacter start braking on its next frame.
        hasAttacked = true;
        animator.SetBool("Attacked", hasAttacked);
	}
	
    public void ShowBlood()
    {
    }
	
	public void DeactivateTrails()
	{
		displayTrail = false;
	}
	
	public void ActivateTrails()
	{
		displayTrail = true;
        StartCoroutine(ShowTrails());
	}
	
	public virtual IEnumerator ShowTrails()
    {
        while(true)
        {
			if(displayTrail)
			{
	            // Spawns one after-image per frame at the unit's position and scale, using its
	            // current sprite, tinted blue and living 0.05 seconds.
	            GameObject trail = new GameObject(this.tag + "Trail");
	            trail.transform.position = transform.position;
	            trail.transform.localScale = transform.localScale;
	            SpriteTrail spriteTrail = trail.AddComponent<SpriteTrail>();
	            spriteTrail.SetSprite(GetComponent<SpriteRenderer>().sprite);
	            spriteTrail.SetTrailColor(Color.blue);
	            spriteTrail.setTrailLife(0.05f);
	
	            yield return null;
			}
			else{
				// Once displayTrail is false the coroutine ends, and ActivateTrails must be called
				// again to restart it.
				yield break;
			}
        }
    }
	
	public virtual IEnumerator MoveCharacter(Vector3 direction)
	{
        Debug.Log(tag + " current speed " + currentSpeed);

		while(true)
		{
			// Stagger and death end the coroutine for good; it must be started again to resume
			// movement.
			if(isStaggered)
			{
				Debug.Log("****************************not moving");
				yield break;
			}
			
			if(isDead)
			{
				Debug.Log("****************************is dead");
				yield break;
			}

            if(hasAttacked)
            {
                // After an attack the speed halves every frame, so 2 becomes 1, then 0.5, then
                // 0.25 and so on. The motion fades within a few frames, and the loop exits only on
                // the frame after halving has driven the float to zero.
                if(currentSpeed > 0)
                {
                    currentSpeed = currentSpeed * 0.5f;
                }
                else{
                    currentSpeed = 0;
                    yield break;
                }
            }

			// Only x changes. Because the step is scaled by deltaTime, the distance per second is
			// direction.x times currentSpeed.
			transform.position += new Vector3(direction.x * Time.deltaTime * currentSpeed, 0,0);
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Raises the stopped event at once, while DeathPlayed raises it after one second of scaled
	/// time.
	/// </summary>
	void DeathAnimationFinished()
	{
		EventManager.OnStoppedTrigger(this);
	}
	
	IEnumerator DeathPlayed()
	{
		yield return new WaitForSeconds(1.0f);
		EventManager.OnStoppedTrigger(this);
	}

	#endregion

	#region Getters and Setters
	
	/// <summary>
	/// Cached by Awake and refreshed by ResetValues and Move.
	/// </summary>
	public Animator Animator
	{
		get{return animator;}
	}
	
    public GameObject Target
	{
		get{return target;}
		set{target = value;}
	}

	public static float RunSlowRate
	{
		get{ return runSlowRate;}
	}
	
	public static float BaseReactionTime
	{
		get{ return baseReactionTime;}
	}

	public static float ReactionTimeIncrement
	{
		get{ return reactionTimeIncrement;}
	}

	public static float InitSpeed
	{
		get{ return initSpeed;}
	}
	
	public string CharacterClassName
	{
		get{ return characterClassName;}
		set{ characterClassName = value;}
	}

    public string CharacterClassDescription
    {
        get{ return characterClassDescription;}
        set{ characterClassDescription = value;}
    }
	
	public bool DisplayTrail
	{
		get{return displayTrail;}
		set{displayTrail = value;}
	}
	
	public Color TrailColor
	{
		get{return trailColor;}
		set{trailColor = value;}
	}

	/// <summary>
	/// The setter does not touch the Animator. OnBlinded, OnBlocked, StaggerFinished and
	/// ResetValues are what write the Staggered parameter.
	/// </summary>
	public bool IsStaggered
	{
		get{return isStaggered;}
		set{isStaggered = value;}
	}
	
	public bool IsBlocking
	{
		get{return isBlocking;}
		set{isBlocking = value;}
	}

	public bool IsBlocked
	{
		get{return isBlocked;}
		set{isBlocked = value;}
	}

    public float CurrentSpeed
	{
		get{return currentSpeed;}
		set{currentSpeed = value;}
	}

	public bool IsAttacking
	{
		get{return isAttacking;}
		set{isAttacking = value;}
	}
	
	public bool IsRunning{
		get{return isRunning;}
		set{isRunning = value;}
	}

	public bool IsDead
	{
		get{return isDead;}
		set{isDead = value;}
	}
	
	public CharacterSounds UnitSound
	{
		get{return unitSound;}
		set{unitSound = value;}
	}
	
	/// <summary>
	/// Read-only here; this class only sets it to 0, in ResetValues.
	/// </summary>
	public float MoveSpeed
	{
		get{return moveSpeed;}
	}

	public bool UsedAbility
	{
		get{return usedAbility;}
		set{usedAbility = value;}
	}

    public bool IsJumping
    {
        get{ return isJumping; }
        set{ isJumping = value; }
    }

    /// <summary>
    /// The same flag that DeactivateHitBox sets; setting it true here also makes a running
    /// MoveCharacter brake.
    /// </summary>
    public bool HasAttacked
    {
        get{return hasAttacked;}
        set{hasAttacked = value;}
    }
	#endregion
}
