using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The duel against the computer, level up, trails, palettes, camera, score texts and sounds
/// played from the start: fighters 6 apart close at 4 units a second.</summary>
public class DuelTests
{
	static GameManager Game { get { return GameManager.Instance; } }
	static UnitBaseClass Player { get { return Game.PlayerInstance.UnitClass; } }
	static UnitBaseClass Enemy { get { return Game.EnemyInstance.UnitClass; } }
	/// <summary>
	/// This is positive while the enemy stands to the player's right and turns negative once they
	/// have passed each other, which the draw test checks with Gap &lt; -0.5.
	/// </summary>
	static float Gap { get { return Enemy.transform.position.x - Player.transform.position.x; } }

	/// <summary>
	/// The loop runs at most seconds*60 frames and stops early once done holds, so the default of
	/// 10 s allows 600 steps. The assert after it turns a timeout into a test failure, not a hang.
	/// </summary>
	static void Until(Func<bool> done, float seconds = 10f)
	{
		for (int i = 0; i < seconds * 60 && !done(); i++)
			Engine.Step();
		Assert.True(done());
	}

	/// <summary>A fresh launch with the fighter chosen (the Spartan bought first) and the instructions closed.</summary>
	static Scene Fight(string fighter = "Ninja")
	{
		Scene scene = Play.Launch();
		Play.Do("click Play");
		if (fighter == "Spartan")
		{
			// Coins are set to 150 before the first Spartan click, which buys it; the click that
			// follows on the next step then picks it.
			scene.gameManager.Coins = 150;
			Play.Do("click Spartan");
		}
		Play.Do("click " + fighter, "click InstructionsOK");
		return scene;
	}

	/// <summary>Presses the button once the running fighters are closer than gap.</summary>
	static void PressAt(float gap, string button)
	{
		// The press waits until both fighters run, so it cannot land during the end of the
		// previous round.
		Until(() => Player.IsRunning && Enemy.IsRunning && Gap < gap);
		Play.Do("click " + button);
	}

	/// <summary>A late strike, landing after the rival's own has started.</summary>
	static void Win()
	{
		PressAt(0.8f, "Attack");
		Until(() => Enemy.IsDead);
	}

	static void NextRound()
	{
		Until(() => Player.IsRunning && Enemy.IsRunning);
	}

	static string Line(string start)
	{
		// When no line starts with start, this returns "" rather than null.
		return Commands.Look().Split('\n').FirstOrDefault(l => l.StartsWith(start)) ?? "";
	}

	[Fact]
	public void StrikeInTimeWinsVictoryRewardsRefereeCorpseAndANewEnemySixAhead()
	{
		Scene scene = Fight();
		Win();
		Play.Do("wait 0.1");
		Assert.False(Player.IsDead);
		string look = Commands.Look();
		Assert.Contains("panel Message: {Victory}", look);
		Assert.Contains("\"coins: 5\" \"level: 0\" \"xp: 30/50\" \"streak: 1\"", look);
		Assert.Contains("CoinsEffect x=", look);
		// After a win the referee stands 2 beyond the enemy, facing back with a negative x scale;
		// after a loss it stands 2 on the enemy's near side with a positive scale.
		Assert.Equal(Enemy.transform.position.x + 2, scene.referee.transform.position.x, 3);
		Assert.True(scene.referee.transform.localScale.x < 0);

		Play.Do("wait 1");
		Assert.Contains("Corpse x=", Commands.Look());
		Assert.False(Enemy.IsDead);
		// The replacement enemy appears 6 ahead of the player.
		Assert.Equal(Player.transform.position.x + 6, Enemy.transform.position.x, 3);
		NextRound();
		Assert.False(scene.referee.gameObject.activeSelf);
	}

	[Fact]
	public void StandingStillLosesToTheEnemysOwnStrikeThenThePlayerRespawnsSixBehind()
	{
		Scene scene = Fight();
		Win();
		Play.Do("wait 0.5", "click Pause");
		// The game is paused and the test waits up to 3 s for the player to stop, so the player
		// stands still when the next round starts and meets only the enemy's strike.
		Until(() => Player.CurrentSpeed == 0, 3);
		Play.Do("click Continue");
		NextRound();
		Until(() => Player.IsDead);
		string look = Commands.Look();
		Assert.Contains("panel Message: {Defeat}", look);
		Assert.Contains("\"streak: 0\"", look);
		Assert.True(Enemy.Animator.GetBool("Sheath"));
		Assert.Equal(Enemy.transform.position.x - 2, scene.referee.transform.position.x, 2);
		Assert.True(scene.referee.transform.localScale.x > 0);

		float enemyX = Enemy.transform.position.x;
		NextRound();
		// After a loss the enemy's spawn stays where the enemy stood, and the player's spawn is
		// set 6 behind it.
		Assert.Equal(enemyX, Game.EnemyObjSpawn.x, 2);
		Assert.Equal(Game.EnemyObjSpawn.x - 6, Game.PlayerObjSpawn.x, 3);
		Assert.False(Player.IsDead);
	}

	[Fact]
	public void StrikesOutOfReachDrawAfterOneAndAHalfSecondsAndPassingAStaggeredRivalDrawsAtTheCrossing()
	{
		Fight();
		// At a gap of 2.6 the strike is out of reach. The draw must appear between 1.4 s and 1.6 s
		// after the enemy attacks, which brackets the 1.5 s named in the test.
		PressAt(2.6f, "Attack");
		Until(() => Enemy.HasAttacked);
		Play.Do("wait 1.4");
		Assert.DoesNotContain("{Draw}", Commands.Look());
		Play.Do("wait 0.2");
		Assert.Contains("panel Message: {Draw}", Commands.Look());
		NextRound();
		Assert.Equal(-3f, Game.PlayerObjSpawn.x, 3);
		Assert.InRange(Player.transform.position.x, -3f, -2.9f);

		// The second round presses the skill instead. One frame after the enemy attacks the round
		// is already a draw, and Gap below -0.5 shows that they have crossed with nobody dead.
		PressAt(2.5f, "Skill");
		Until(() => Enemy.HasAttacked);
		Engine.Step();
		Assert.Contains("panel Message: {Draw}", Commands.Look());
		Assert.True(Gap < -0.5f);
		Assert.False(Player.IsDead || Enemy.IsDead);
	}

	[Theory]
	[InlineData("Ninja", "blindCollider")]
	[InlineData("Spartan", "blockCollider")]
	public void EachSkillStaggersTheRivalWhichStopsAndFallsToTheNextStrike(string fighter, string box)
	{
		Fight(fighter);
		PressAt(2.5f, "Skill");
		Assert.True(Player.transform.Find(box).gameObject.activeSelf);
		Until(() => Enemy.IsStaggered);
		float x = Enemy.transform.position.x;
		PressAt(1.1f, "Attack");
		Until(() => Enemy.IsDead);
		// The exact equality shows that the staggered rival did not move at all before it died.
		Assert.Equal(x, Enemy.transform.position.x);
		Assert.False(Player.IsDead);
		string rival = Game.EnemyInstance.Go.name;
		Assert.Contains(rival + "Wounded", Engine.Sounds);
		// Only the Spartan's block skill adds the rival's Block sound; both fighters' strikes add
		// its Wounded sound.
		Assert.Equal(fighter == "Spartan", Engine.Sounds.Contains(rival + "Block"));
	}

	[Theory]
	[InlineData(false, 0, 30f, 5)]
	[InlineData(true, 0, 45f, 10)]
	[InlineData(false, 10, 20f, 5)]
	public void WinGives20Or30XpAHalfMoreBelowLevel10And5Or10Coins(bool rivalUsedSkill, int level, float xp, int coins)
	{
		Scene scene = Fight();
		Scene.Set(scene.gameManager, "playerLevel", level);
		PressAt(1.3f, "Attack");
		// UsedAbility is set after the press but before the death, so the reward taken at the kill
		// sees it.
		Enemy.UsedAbility = rivalUsedSkill;
		Until(() => Enemy.IsDead);
		Assert.Equal(xp, XPManager.Instance.CurrentXp);
		Assert.Equal(coins, scene.gameManager.Coins);
	}

	[Fact]
	public void SecondWinLevelsUpWithItsSoundAndAnEffectOnThePlayer()
	{
		Fight();
		Win();
		NextRound();
		Assert.DoesNotContain("LevelUp", Engine.Sounds);
		Win();
		// Two wins give 30 + 30 = 60 XP against the 50 needed at level 0. The result is level 1
		// with 10 XP carried over toward the 100 that level 1 needs.
		Assert.Contains("\"level: 1\" \"xp: 10/100\"", Line("panel InGamePanel"));
		Assert.Equal(new[] { "Decision", "LevelUp" }, Engine.Sounds.Where(s => !s.EndsWith("Wounded")));
		Engine.Step();
		LevelupPrefab effect = UnityEngine.Object.FindObjectOfType<LevelupPrefab>();
		Assert.Equal(Player.transform.position.x, effect.transform.position.x, 2);
		Play.Do("wait 1");
		Assert.Null(UnityEngine.Object.FindObjectOfType<LevelupPrefab>());
	}

	[Fact]
	public void StrikesLeaveFadingBlueTrailsFightersWearTheirPaletteAndTheCameraFollowsTheWin()
	{
		Scene scene = Fight();
		var block = new MaterialPropertyBlock();
		Player.GetComponent<SpriteRenderer>().GetPropertyBlock(block);
		Texture2D worn = (Texture2D)block.GetTexture("_MainTex");
		// The first pixel of the texture the renderer wears must equal the first new colour of one
		// of the fighter's palettes.
		Assert.Contains(worn.GetPixels()[0], Player.GetComponent<PaletteSwapper>().palettes.Select(p => p.newColors[0]));

		PressAt(1.3f, "Attack");
		Play.Do("wait 0.1");
		SpriteTrail[] trails = UnityEngine.Object.FindObjectsOfType<SpriteTrail>();
		Assert.InRange(trails.Length, 1, 4);
		Color first = trails[0].GetComponent<SpriteRenderer>().color;
		// Trails must be pure blue and already partly transparent, and all of them are gone 0.5 s
		// after the strike.
		Assert.True(first.b == 1 && first.r == 0 && first.a < 1);
		Play.Do("wait 0.4");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<SpriteTrail>());

		Assert.Equal(0f, scene.camera.transform.position.x);
		NextRound();
		// Once the next round runs, the camera sits 3 ahead of the player's spawn.
		Assert.Equal(Game.PlayerObjSpawn.x + 3, scene.camera.transform.position.x, 3);
		Assert.InRange(scene.camera.transform.position.x, 2f, 3f);
	}

	[Fact]
	public void ScoreAndStreakTextsCountWinsALossResetsTheStreakAndTheBestStaysForTheNextLaunch()
	{
		Fight();
		Win();
		Assert.Equal("panel Scores: \"1\" \"1\" \"1\"", Line("panel Scores"));
		NextRound();
		Until(() => Player.IsDead);
		// The middle value falls to 0 after a loss. The last one stays at 1 and is still there
		// after a relaunch with the saved prefs.
		Assert.Equal("panel Scores: \"1\" \"0\" \"1\"", Line("panel Scores"));
		Play.Quit();
		Play.Launch(Play.Prefs);
		Assert.Equal("panel Scores: \"1\" \"0\" \"1\"", Line("panel Scores"));
	}

	[Fact]
	public void PoolsHandOutAFreeObjectAndMakeANewOneOnlyWhileAllAreInUse()
	{
		Play.Launch();
		UnitsManager pools = UnitsManager.Instance;
		GameObject a = pools.GetPooledCoins(), b = pools.GetPooledCoins();
		Assert.NotSame(a, b);
		Play.Do("wait 1.1");
		Assert.False(a.activeSelf || b.activeSelf);
		// The two coin objects are distinct while both are in use. Once both have turned inactive
		// after 1.1 s, the first one is handed out again.
		Assert.Same(a, pools.GetPooledCoins());

		GameObject corpse = pools.GetPooledCorpse();
		Play.Do("wait 4");
		// A corpse is still in use after 4 s, so a new one is made; after 5.1 s in all, the first
		// is free and is reused.
		Assert.NotSame(corpse, pools.GetPooledCorpse());
		Play.Do("wait 1.1");
		Assert.Same(corpse, pools.GetPooledCorpse());
	}

	[Fact]
	public void AWinsCoinsAreSavedAtOnceAndTheRestWhenTheGameGoesToTheBackground()
	{
		Fight();
		Win();
		Play.Launch(Play.Prefs);
		Play.Do("click Play", "click Ninja", "click InstructionsOK");
		// After one win and a relaunch, the coins (5) are kept but the XP starts again at 0. After
		// the second win and going to the background, the coins (10) and the 30 XP are both
		// restored.
		Assert.Contains("\"coins: 5\" \"level: 0\" \"xp: 0/50\"", Line("panel InGamePanel"));
		Win();
		Play.Do("background");
		Play.Launch(Play.Prefs);
		Play.Do("click Play", "click Ninja");
		Assert.Contains("\"coins: 10\" \"level: 0\" \"xp: 30/50\"", Line("panel InGamePanel"));
	}
}
