using UnityEngine;
using GameSparks.RT;

/// <summary>
/// Puts a fighter in the duel and runs it at its rival when a round begins. The player's own
/// controller (isPlayer) turns the attack and skill input into the fighter's moves.
/// </summary>
public class PlayerController : ScriptableObject
{
	#region Fields
	public GameObject Go;
	public UnitBaseClass UnitClass;
	public bool isPlayer;

	protected Units selected;
	Coroutine running;
	#endregion

	#region Methods
	void OnEnable()
	{
		EventManager.InputAttackTrigger += () => { HandleInput(2); };
		EventManager.InputSkillTrigger += () => { HandleInput(3); };
		GameManager.Instance.OnRoundStart += OnRoundStart;
	}

	/// <summary>
	/// In a match the input goes out as packet 2 (attack) or 3 (skill); its echo comes back to
	/// OnAttackTrigger or OnSkillTrigger through GameManager.OnRTPacket.
	/// </summary>
	void HandleInput(int opCode)
	{
		// Nothing to move before the first spawn or once the fighter is gone.
		if (!isPlayer || !Go)
			return;

		if (GameManager.Instance.isMultiplayer)
			GameSparksManager.Instance.RTSession.SendData(opCode, GameSparksRT.DeliveryIntent.RELIABLE, new RTData());
		else if (opCode == 2)
			OnAttackTrigger();
		else
			OnSkillTrigger();
	}

	public void OnAttackTrigger()
	{
		UnitClass.Attack();
	}

	public void OnSkillTrigger()
	{
		UnitClass.CastAbility();
	}

	/// <summary>
	/// Puts the fighter at pos with the tag, the player's facing right and the rival's facing left.
	/// The fighter is kept from spawn to spawn and made anew only when another one is chosen.
	/// </summary>
	public void Initialize(Units unit, Vector3 pos, string tag)
	{
		if (unit != selected || !Go)
		{
			if (Go)
				Destroy(Go);

			Go = Instantiate(unit.Prefab);
			Go.name = unit.Name;
			UnitClass = Go.GetComponent<UnitBaseClass>();
			running = null;
			selected = unit;
		}

		Go.tag = tag;
		Go.transform.position = pos;
		Vector3 scale = Go.transform.localScale;
		scale.x = Mathf.Abs(scale.x) * (tag == "Player" ? 1 : -1);
		Go.transform.localScale = scale;
	}

	/// <summary>
	/// Runs the fighter the way it faces; a fighter put away (the computer's during a match) stays.
	/// </summary>
	void OnRoundStart()
	{
		if (!Go || !Go.activeInHierarchy)
			return;

		Vector3 direction = Vector3.right * Mathf.Sign(Go.transform.localScale.x);

		// A run still going from the last round would add its speed to the new one.
		if (running != null)
			UnitClass.StopCoroutine(running);

		UnitClass.Move(direction);
		running = UnitClass.StartCoroutine(UnitClass.MoveCharacter(direction));
	}
	#endregion
}
