/*
 * Builds the duel's objects at scene start. BuildDuel makes the UnitsManager and fills its roster
 * with three entries from Fighter. Each entry is a generated prefab with a sprite, character
 * sounds, an animator, the given unit component, four trigger boxes made by Box, and a palette
 * swapper with two tints. BuildDuel then adds the pool prefabs, the managers, the scenery, the
 * score texts and the camera's components. The referee, start counter and instructions are kept in
 * the scene's fields and left inactive until they are shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The duel's part of the scene: the roster and its fighter prefabs, the pools' prefabs, XP, referee,
// sounds, scenery, score texts, the camera's follow, the instructions and the start counter.
public partial class Scene
{
	void BuildDuel()
	{
		UnitsManager units = Obj("UnitsManager", null, typeof(UnitsManager)).GetComponent<UnitsManager>();
		// Ninja and Samurai share SamuraiUnit and differ only in name, price and tint. The name
		// also picks their sprite and sound clip names, such as NinjaWounded. The Ninja costs 0.
		units.Units = new List<Units>
		{
			Fighter("Ninja", typeof(SamuraiUnit), 0, new Color(0.2f, 0.2f, 0.3f)),
			Fighter("Samurai", typeof(SamuraiUnit), 100, Color.red),
			Fighter("Spartan", typeof(SpartanUnit), 150, Color.yellow),
		};
		Set(units, "corpsePrefab", Sprited("Corpse"));
		Set(units, "coinsPrefab", Sprited("CoinsEffect"));
		GameObject levelup = Sprited("LevelupEffect");
		// Only the level-up prefab gets a LevelupPrefab component; the corpse and coins prefabs
		// stay bare sprites.
		levelup.AddComponent<LevelupPrefab>();
		Set(units, "levelupPrefab", levelup);

		Obj("XPManager", null, typeof(XPManager));
		referee = Obj("Referee", null, typeof(SpriteRenderer), typeof(Referee)).GetComponent<Referee>();
		referee.GetComponent<SpriteRenderer>().sprite = Blank("Referee");
		referee.gameObject.SetActive(false);

		SoundManager sounds = Obj("SoundManager", null, typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>();
		sounds.AudioClips = new List<AudioClip> { Clip("LevelUp"), Clip("Decision") };

		BackgroundManager background = Obj("BackgroundManager", null, typeof(BackgroundManager)).GetComponent<BackgroundManager>();
		background.BgPrefabs = new[] { Sprited("BackgroundTile") };
		background.BgPool = new List<GameObject>();
		GameObject[] stages = { Sprited("Backyard"), Sprited("Temple") };
		foreach (GameObject stage in stages)
			stage.AddComponent<StageAsset>().size = 20;
		StageManager stageManager = Obj("StageManager", null, typeof(StageManager)).GetComponent<StageManager>();
		stageManager.BgPrefabs = stages;
		stageManager.bgList = new List<GameObject>();

		Transform scores = Obj("Scores", canvas).transform;
		MakeText("Score", scores, "").gameObject.AddComponent<ScoreManager>();
		MakeText("SessionStreak", scores, "0").gameObject.AddComponent<StreakManager>();
		MakeText("LongestStreak", scores, "").gameObject.AddComponent<LongestStreak>();
		camera.gameObject.AddComponent<CameraFollow>();
		GameObject sky = Obj("Sky", camera.transform, typeof(SpriteRenderer), typeof(SpriteFillCamera));
		sky.GetComponent<SpriteRenderer>().sprite = Blank("Sky");
		sky.transform.localPosition = new Vector3(0, 0, 20);
		Obj("Haze", null, typeof(PlaneFillCamera));

		startCounter = Obj("StartCounter", canvas, typeof(Animator));
		// The counter's animator gets one unnamed 0.5-second clip tied to the count text, which
		// holds the whole countdown as one string.
		startCounter.GetComponent<Animator>().AddClip(null, 0.5f).Show(MakeText("Count", startCounter.transform, "3 2 1 Fight!").gameObject);
		startCounter.SetActive(false);
		instructions = Obj("Instructions", canvas, typeof(Instructions));
		MakeText("Text", instructions.transform, "Attack when the rival comes close. Skill: blind (Ninja, Samurai) or block (Spartan).");
		Instructions ins = instructions.GetComponent<Instructions>();
		ins.OkBtn = MakeButton("InstructionsOK", instructions.transform, "OK");
		ins.counter = startCounter;
		instructions.SetActive(false);
	}

	/// <summary>A fighter's prefab and roster entry. Boxes are in the fighter's space, facing right (+x):
	/// body 0.4 wide; strike from 0.1 to 1.0 ahead, so it lands on a body up to 1.2 away; blind and block
	/// 1.6 ahead, beyond the rival's attack distance of 1.5, so they stagger it before it strikes.</summary>
	static Units Fighter(string name, Type unitType, float price, Color tint)
	{
		GameObject go = Engine.Prefab(name);
		go.AddComponent<SpriteRenderer>().sprite = Blank(name);
		CharacterSounds sounds = go.AddComponent<CharacterSounds>();
		Set(sounds, "wounded", Clip(name + "Wounded"));
		Set(sounds, "block", Clip(name + "Block"));
		Animator animator = go.AddComponent<Animator>();
		UnitBaseClass unit = (UnitBaseClass)go.AddComponent(unitType);
		// Block and blind boxes are built for every fighter, but the Skill clip below is tied to
		// only one of them: the block box for SpartanUnit, the blind box otherwise.
		GameObject block = Box(go, "blockCollider", typeof(BlockCollider), 1.6f, 0.8f);
		GameObject blind = Box(go, "blindCollider", typeof(BlindCollider), 1.6f, 0.8f);
		Set(unit, "hitCollider", Box(go, "hitCollider", typeof(HitCollider), 0.4f, 0f).GetComponent<HitCollider>());
		Set(unit, "attackCollider", Box(go, "attackCollider", typeof(AttackCollider), 0.9f, 0.55f).GetComponent<AttackCollider>());
		Set(unit, "blockCollider", block.GetComponent<BlockCollider>());
		Set(unit, "blindCollider", blind.GetComponent<BlindCollider>());

		// Attack lasts 0.5 s. Trails start at once and the hit box is live from 0.1 to 0.3 s, a
		// 0.2 s window; at 0.3 s both are switched off in the listed order.
		animator.AddClip("Attack", 0.5f, (0f, "ActivateTrails"), (0.1f, "ActivateHitBox"), (0.3f, "DeactivateHitBox"), (0.3f, "DeactivateTrails"));
		animator.AddClip("Skill", 0.6f, (0.6f, "SkillFinished")).Show(unitType == typeof(SpartanUnit) ? block : blind);
		animator.AddClip("Staggered", 1f, (1f, "StaggerFinished"));
		animator.AddClip("Dead", 1f, (1f, "DeathAnimationFinished"));
		// Only SamuraiUnit fighters, the Ninja and the Samurai, get the bigDust particle child.
		if (unitType == typeof(SamuraiUnit))
			Obj("bigDust", go.transform, typeof(ParticleSystem));

		PaletteSwapper swapper = go.AddComponent<PaletteSwapper>();
		// The second palette halves each channel of the tint and keeps alpha at 1: red (1, 0, 0)
		// gives (0.5, 0, 0), and the Ninja's (0.2, 0.2, 0.3) gives (0.1, 0.1, 0.15).
		swapper.palettes = new[] { Palette(tint), Palette(new Color(tint.r * 0.5f, tint.g * 0.5f, tint.b * 0.5f)) };
		// Attack distance and run speed are the same for every fighter; the avatar is another
		// blank sprite with the fighter's name.
		return new Units { Name = name, Prefab = go, AttackDistance = 1.5f, RunSpeed = 2f, Avatar = Blank(name), Selectable = true, price = price };
	}

	static GameObject Box(GameObject fighter, string name, Type marker, float width, float offset)
	{
		BoxCollider2D box = Obj(name, fighter.transform, marker, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
		box.isTrigger = true;
		// The box is 1 high and centred at offset on x, so it spans offset ± width/2; for the
		// attack box, 0.55 ± 0.45 gives 0.1 to 1.0.
		box.size = new Vector2(width, 1f);
		box.offset = new Vector2(offset, 0f);
		return box.gameObject;
	}

	/// <summary>Blank art is white: the palette paints it the fighter's colour.</summary>
	static ColorPalette Palette(Color tint)
	{
		ColorPalette palette = ScriptableObject.CreateInstance<ColorPalette>();
		palette.oldColors = new[] { Color.white };
		palette.newColors = new[] { tint };
		return palette;
	}

	static GameObject Sprited(string name)
	{
		GameObject go = Engine.Prefab(name);
		go.AddComponent<SpriteRenderer>().sprite = Blank(name);
		return go;
	}

	static AudioClip Clip(string name)
	{
		// One sample of one channel at 44100 Hz, so each clip lasts about 23 microseconds.
		return AudioClip.Create(name, 1, 1, 44100, false);
	}
}
