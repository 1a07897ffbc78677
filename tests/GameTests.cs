/*
 * Tests the football game through its scenes. Each test builds the menu with Menu, and the match
 * with Match or BuildGame when it needs one. It then advances time with Engine.Frame or Engine.Run
 * and checks the shared singletons (Game, Ball, Data, PopupManager, CoinManager) and PlayerPrefs.
 * Because these persist between tests, every test first calls Menu or PlayerPrefs.DeleteAll.
 * Settings such as 2v2 are written after Menu and before BuildGame, so the clearing does not wipe
 * them and the match reads them. Give and Goal place the ball and run one frame so the game reacts
 * to the new position.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The tests share one engine world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the scenes with the example's Scenes, as the program does, and runs frames through the engine stand-in.
/// </summary>
public class GameTests
{
	/// <summary>
	/// xUnit makes a new GameTests for each test, so each test gets a fresh Scenes, while the
	/// static engine state stays shared.
	/// </summary>
	readonly Scenes scenes = new Scenes();

	void Menu(int difficulty = 1, int banner = 1, int coins = 0)
	{
		// Clears the mode, 2v2, practice and tournament values an earlier test may have stored;
		// coins is then set so the menu's coin display shows the given balance, e.g. 300.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("coins", coins);
		// Offline by default; the online test sets offlineMode again after Menu returns.
		PhotonNetwork.offlineMode = true;
		scenes.BuildMenu(difficulty, banner);
		Engine.Frame();
	}

	// The match on its first frame: every footballer has started and the game is on.
	void Match()
	{
		Menu();
		scenes.BuildGame();
		Engine.Frame();
	}

	T Get<T>(string footballer) where T : Character
	{
		// A footballer's object can carry both a PlayerCharacter and an AiCharacter, so T chooses
		// which of the two components is returned.
		return scenes.footballers.Find(f => f.name == footballer).GetComponent<T>();
	}

	// The loose ball at the footballer's feet: the next step gives it the ball.
	static void Give(Character footballer)
	{
		// With zero velocity the ball stays where it is put instead of rolling off during the
		// frame.
		Ball.Instance.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Ball.Instance.transform.position = footballer.transform.position;
		Engine.Frame();
	}

	static void Goal(int team)
	{
		Ball.Instance.KickOff();
		// Team 1 scores at the +x end, beyond the posts at x = 12 that the shot test aims for, and
		// team 2 at the −x end; Goal(1) raises score[1].
		Ball.Instance.transform.position = new Vector3(team == 1 ? 12.5f : -12.5f, 0f, 0f);
		Engine.Frame();
	}

	[Fact]
	public void KickOffRegistersTheFootballersWithTheirSidesStats()
	{
		Match();
		// Team 1's outfield footballers carry a PlayerCharacter and an AiCharacter; the enabled ones start.
		Assert.Equal(8, Game.Instance.players.Count);
		Assert.Equal(6, Ball.Instance.players.Count);
		StatsInfo user = Get<PlayerCharacter>("Team1Player1").Stats, rival = Get<AiCharacter>("Team2Player1").Stats;
		// Each value is a base plus skill times a rate: 5 + 12/6 = 7 running speed, 9 + 6 × 0.5 =
		// 12 kick, 2 − 10 × 0.1 = 1 s sliding cooldown, and for the rival 4.5 + 6/6 = 5.5.
		Assert.Equal(5f + 12 / 6f, user.runningSpeed, 3);
		Assert.Equal(9f + 6 * 0.5f, user.kickIntensity, 3);
		Assert.Equal(2f - 10 * 0.1f, user.slidingCoodown, 3);
		Assert.Equal(4.5f + 6 / 6f, rival.runningSpeed, 3);

		Menu();
		// Written after Menu has cleared the prefs and before BuildGame, so the new match is 2v2:
		// Team2Player2 stays inactive and the count falls from 8 to 5.
		GameHelper.Set2v2(1);
		scenes.BuildGame();
		Engine.Frame();
		Assert.False(scenes.footballers.Find(f => f.name == "Team2Player2").activeSelf);
		Assert.Equal(5, Game.Instance.players.Count);
	}

	[Fact]
	public void UserRunsWithTheStickOnlyWhilePlayIsOn()
	{
		Menu();
		scenes.BuildGame();
		PlayerCharacter user = Get<PlayerCharacter>("Team1Player1");
		// The stick is pushed before the first frame, yet the user is still on the kick-off spot
		// after it.
		scenes.stick.GetTouchPosition = new Vector2(0f, 1f);
		Engine.Frame();
		// Assert.Equal goes through Vector3.Equals, the stub's tolerant ==, so any offset under
		// 1e-5 from (−1, 0, 0) passes.
		Assert.Equal(Vector3.zero, user.transform.position - new Vector3(-1f, 0f, 0f));
		Engine.Run(0.5f);
		// Stick (0, 1) drives the user toward +z.
		Assert.True(user.transform.position.z > 1f);

		Goal(2);
		Vector3 held = user.transform.position;
		// Nothing moves for 2 s after the goal; the reset and whistle follow (the goal test sees
		// both by 2.3 s), so the user runs again from z = 0 and stays under 2 within the next 0.5
		// s.
		Engine.Run(2f);
		Assert.Equal(held, user.transform.position);
		Engine.Run(0.5f);
		Assert.InRange(user.transform.position.z, 0.2f, 2f);
	}

	[Theory]
	[InlineData(1, GameModeScript.GameMode.Quick, true)]
	[InlineData(3, GameModeScript.GameMode.Quick, false)]
	[InlineData(1, GameModeScript.GameMode.Tournament, false)]
	public void ShotAimsAtTheNearPostBelowDifficulty3OutsideTournamentsElseSpreads(int difficulty, GameModeScript.GameMode mode, bool aimed)
	{
		Match();
		// These are set after Match and still decide the outcome, so they are read when the shot
		// is taken.
		Data.Instance.difficulty = difficulty;
		GameHelper.SetGameMode(mode);
		PlayerCharacter user = Get<PlayerCharacter>("Team1Player1");
		Give(user);
		scenes.buttons.ButtonPress("Shoot");
		Engine.Run(0.4f);

		Assert.Same(user, Ball.Instance.WhoKicked);
		Assert.False(user.HasBall);
		Vector3 velocity = Ball.Instance.GetComponent<Rigidbody>().velocity;
		// The direction in the ground plane, measured from +x toward +z.
		double angle = Math.Atan2(velocity.z, velocity.x) * 180.0 / Math.PI;
		// Facing +x from (-1, 0, 0), halfway to the post at (12, 0, 3); the spread is 6 degrees at most.
		if (aimed)
			Assert.Equal(Math.Atan2(3.0, 13.0) * 90.0 / Math.PI, angle, 1);
		else
			Assert.InRange(Math.Abs(angle), 0.0, 6.01);
	}

	[Fact]
	public void PassLightsTheMateAheadAndControlFollowsTheBall()
	{
		Match();
		PlayerCharacter user = Get<PlayerCharacter>("Team1Player1");
		AiCharacter mate = Get<AiCharacter>("Team1Player2");
		// The rival is sent far away so it cannot win the ball or take the pass.
		Get<AiCharacter>("Team2Player1").transform.position = new Vector3(0f, 0f, 40f);
		// Facing the mate makes it the one ahead; the extra frame after Give lets its pass marker
		// light.
		user.transform.rotation = Quaternion.LookRotation(mate.transform.position - user.transform.position);
		Give(user);
		Engine.Frame();
		Assert.True(mate.passMarker.activeSelf);

		scenes.buttons.ButtonPress("Pass");
		Engine.Run(1.5f);
		Assert.Same(mate.gameObject, Ball.Instance.CurrentHolder.gameObject);
		// Control moves with the ball: the mate's PlayerCharacter takes over, the user's
		// AiCharacter does, and the user leaves Game.players.
		Assert.True(mate.GetComponent<PlayerCharacter>().enabled);
		Assert.False(mate.enabled);
		Assert.False(user.enabled);
		Assert.True(user.GetComponent<AiCharacter>().enabled);
		Assert.DoesNotContain(user, Game.Instance.players);

		// In 2v2 there is no mate: the pass is dropped, the kick ends and the user keeps the ball.
		Menu();
		GameHelper.Set2v2(1);
		scenes.BuildGame();
		Engine.Frame();
		user = Get<PlayerCharacter>("Team1Player1");
		Get<AiCharacter>("Team2Player1").transform.position = new Vector3(0f, 0f, 40f);
		Give(user);
		scenes.buttons.ButtonPress("Pass");
		Engine.Run(1f);
		Assert.True(user.HasBall);
		// The kick parameter is back at 0, so the cancelled pass leaves no kick pending.
		Assert.Equal(0f, user.GetComponent<Animator>().GetFloat("kick"));
	}

	[Fact]
	public void SlidingTackleWinsTheBall()
	{
		Match();
		PlayerCharacter user = Get<PlayerCharacter>("Team1Player1");
		AiCharacter rival = Get<AiCharacter>("Team2Player1");
		rival.transform.position = new Vector3(1f, 0f, 0f);
		Give(rival);
		// The rival stands 2 ahead of the user on +x, and the stick points there; Shoot, pressed
		// without the ball, starts the tackle.
		scenes.stick.GetTouchPosition = new Vector2(1f, 0f);
		Engine.Run(0.1f);
		scenes.buttons.ButtonPress("Shoot");
		Engine.Run(0.3f);
		Assert.Same(user, Ball.Instance.CurrentHolder);
		Assert.False(rival.HasBall);
	}

	[Fact]
	public void OutfieldAiRunsAtTheBallAndShootsNearGoal()
	{
		Match();
		AiCharacter rival = Get<AiCharacter>("Team2Player1");
		float distance = Vector3.Distance(rival.transform.position, Ball.Instance.transform.position);
		Engine.Run(0.3f);
		// Over 0.3 s the rival must close more than 0.3 of the gap to the ball.
		Assert.True(Vector3.Distance(rival.transform.position, Ball.Instance.transform.position) < distance - 0.3f);

		// At x = −6 the rival is near the goal at the −x end, which Goal(2) uses; a shot there
		// carries the ball past −6.5.
		rival.transform.position = new Vector3(-6f, 0f, 0f);
		Give(rival);
		Engine.Run(0.5f);
		Assert.Same(rival, Ball.Instance.WhoKicked);
		Assert.True(Ball.Instance.transform.position.x < -6.5f);
	}

	[Fact]
	public void KeeperHoldsItsLineCatchesThrowsToAMateAndGivesItsHintWhenItCannot()
	{
		Match();
		AIGKCharacter keeper = Get<AIGKCharacter>("Team1Keeper");
		AiCharacter blocker = Get<AiCharacter>("Team2Player1");
		// Disabled, the rival stays where it is put, as a fixed obstacle near the keeper.
		blocker.enabled = false;
		blocker.transform.position = new Vector3(-9f, 0f, 3f);
		Ball.Instance.transform.position = new Vector3(-5f, 0f, 3f);
		Engine.Run(0.2f);
		// The ball at x = −5 is out of the keeper's reach, so it stays on its line at x = −11.
		Assert.Equal(-11f, keeper.transform.position.x, 2);

		Ball.Instance.transform.position = new Vector3(-8f, 0f, 0f);
		Engine.Run(1f);
		Assert.True(keeper.HasBall);
		// While the rival stands at (−9, 0, 3), the keeper keeps holding the ball, and after 4.5 s
		// the helpGK hint appears.
		Engine.Run(4.5f);
		Assert.True(PopupManager.Instance.panel.activeSelf);
		Assert.Equal(LanguageManager.Instance.Get("helpGK"), PopupManager.Instance.message.text);

		// With the rival moved to (10, 0, 10), the keeper throws within 1.5 s, to Team1Player2.
		blocker.transform.position = new Vector3(10f, 0f, 10f);
		Engine.Run(1.5f);
		Assert.Same(keeper, Ball.Instance.WhoKicked);
		Assert.Equal("Team1Player2", Ball.Instance.CurrentHolder.name);
	}

	[Fact]
	public void GoalCountsTheScorersCelebrateAllResetTheWhistleRestartsAndTheMatchEnds()
	{
		Match();
		scenes.game.matchLength = 10f;
		int whistles = 0;
		Game.Instance.OnWhistle += () => whistles++;
		PlayerCharacter user = Get<PlayerCharacter>("Team1Player1");
		AiCharacter rival = Get<AiCharacter>("Team2Player1");
		Goal(1);
		Assert.Equal(1, Game.Instance.score[1]);
		// The scorers' team is frozen right after the goal.
		Assert.True(user.mRigidbody.isKinematic);

		// Within 2.3 s the whistle has blown once, and footballers and ball are back at their
		// kick-off spots with wasKicked cleared.
		Engine.Run(2.3f);
		Assert.Equal(1, whistles);
		Assert.Equal(new Vector3(-1f, 0f, 0f), user.transform.position);
		Assert.True(Vector3.Distance(rival.transform.position, new Vector3(4f, 0f, 1f)) < 1f);
		Assert.Equal(Vector3.zero, Ball.Instance.transform.position);
		Assert.False(Ball.Instance.wasKicked);

		// 2.3 + 8 s after the goal, the 10 s matchLength set above has run out.
		Engine.Run(8f);
		Assert.True(Game.Instance.gameEnded);
		Assert.True(rival.gameEnded);
	}

	[Fact]
	public void GoalBonusComesOncePerMatchAndRunsOut()
	{
		Match();
		AiCharacter rival = Get<AiCharacter>("Team2Player1");
		float speed = rival.Stats.runningSpeed;
		// moraleSkill 12 gives MoraleBonus(3, 9).
		Goal(2);
		// The bonus adds 3/6 = 0.5 running speed; the second goal adds nothing more, and 9.5 s
		// after the first goal it has gone.
		Assert.Equal(speed + 3 / 6f, rival.Stats.runningSpeed, 3);
		Engine.Run(2.5f);
		Goal(2);
		Assert.Equal(speed + 3 / 6f, rival.Stats.runningSpeed, 3);
		Engine.Run(7f);
		Assert.Equal(speed, rival.Stats.runningSpeed, 3);
	}

	[Theory]
	[InlineData(20, 5)]
	[InlineData(15, 0)]
	public void HalftimeBonusGoesToTheTrailingTeamOnlyAboveMoraleSkill15(int moraleSkill, int bonus)
	{
		Menu();
		Data.Instance.playerSkills.moraleSkill = moraleSkill;
		scenes.BuildGame();
		// With a 4 s match, the 2 s run after team 2's goal takes team 1 into the break one goal
		// down.
		scenes.game.matchLength = 4f;
		Engine.Frame();
		PlayerCharacter user = Get<PlayerCharacter>("Team1Player1");
		float speed = user.Stats.runningSpeed;
		Goal(2);
		Engine.Run(2f);
		// Skill 20 adds 5/6 ≈ 0.83 running speed; skill 15 is not above 15 and adds nothing.
		Assert.Equal(speed + bonus / 6f, user.Stats.runningSpeed, 3);
	}

	[Theory]
	[InlineData(false, 2)]
	[InlineData(true, 1)]
	public void OnlineTheTeamComesFromTheViewsOwner(bool offline, int team)
	{
		Menu();
		PhotonNetwork.offlineMode = offline;
		scenes.BuildGame(false);
		AiCharacter rival = Get<AiCharacter>("Team2Player1");
		// Team 1 is set between building and Open, so the check shows whether startup overwrites
		// it: online it becomes 2, offline it stays 1.
		rival.team = 1;
		scenes.Open();
		Engine.Frame();
		Assert.Equal(team, rival.team);

		// The user's mates follow the settled teams: online the pass goes to number 2, offline to the nearer rival.
		PlayerCharacter user = Get<PlayerCharacter>("Team1Player1");
		// Three in front of the user, the rival is the nearest footballer on team 1 when offline.
		rival.transform.position = new Vector3(-1f, 0f, 3f);
		Give(user);
		scenes.buttons.ButtonPress("Pass");
		Engine.Run(0.5f);
		Assert.Equal(!offline, Get<PlayerCharacter>("Team1Player2").enabled);
	}

	[Fact]
	public void MenuSetsModeAndStyleAndTheBannerFollowsTheFlag()
	{
		Menu(banner: 0);
		// The banner flag given to Menu decides whether the banner shows.
		Assert.False(scenes.banner.bannerShown);
		Menu();
		Assert.True(scenes.banner.bannerShown);
		// Mode 2 is Multiplayer and turns offline mode off; mode 1 turns it back on, and style 1
		// selects 2v2.
		scenes.menu.SetGameMode(2);
		Assert.False(PhotonNetwork.offlineMode);
		Assert.Equal(GameModeScript.GameMode.Multiplayer, GameHelper.GetGameMode());
		scenes.menu.SetGameMode(1);
		Assert.True(PhotonNetwork.offlineMode);
		scenes.menu.SetStyle(1);
		Assert.True(GameHelper.Is2v2());
	}

	[Fact]
	public void PlayOffersPracticeAndEachAnswerLoadsTheMatch()
	{
		Menu();
		scenes.menu.LoadScene("game");
		// With no practice played yet, Play first asks about practice; the left answer loads the
		// match and records HadPractice, while the right answer plays practice and leaves it
		// unrecorded.
		Assert.Equal(LanguageManager.Instance.Get("helpNoPractice"), PopupManager.Instance.message.text);
		PopupManager.Instance.LeftPressed();
		scenes.LoadRequested();
		Assert.Equal("game", scenes.scene);
		Assert.True(GameHelper.HadPractice());

		Menu();
		scenes.menu.LoadScene("game");
		PopupManager.Instance.RightPressed();
		Assert.True(GameHelper.IsPractice());
		Assert.False(GameHelper.HadPractice());
		// TakeRequest also clears the request, so a later test does not see it.
		Assert.Equal("game", SceneManager.TakeRequest());
	}

	[Fact]
	public void DifficultyZeroGoesStraightToPractice()
	{
		// At difficulty 0 no question is asked, and practice is chosen at once.
		Menu(0);
		scenes.menu.LoadScene("game");
		Assert.False(PopupManager.Instance.panel.activeSelf);
		Assert.True(GameHelper.IsPractice());
		Assert.Equal("game", SceneManager.TakeRequest());
	}

	[Fact]
	public void SavedTournamentIsOfferedToContinueOrStartAnew()
	{
		Menu();
		// With practice already recorded, the popup that LoadScene opens is the tournament one,
		// naming the saved style and team.
		GameHelper.SetPractice(1);
		scenes.menu.SetGameMode(GameModeScript.GameMode.Tournament);
		PlayerPrefs.SetString("tournament", "{\"is2v2\":true,\"playerTeam\":{\"name\":\"teamBlue\",\"stats\":{\"runningSpeed\":6}}}");
		scenes.menu.LoadScene("game");
		Assert.Contains("2v2", PopupManager.Instance.message.text);
		Assert.Contains(LanguageManager.Instance.Get("teamBlue"), PopupManager.Instance.message.text);
		PopupManager.Instance.RightPressed();
		// The right answer continues: it asks for "7 tournament" and loads the saved team stats
		// and 2v2 flag; the left answer starts over and loads "game".
		Assert.Equal("7 tournament", SceneManager.TakeRequest());
		Assert.Equal(6f, Data.Instance.PlayerTeam.stats.runningSpeed);
		Assert.True(GameHelper.Is2v2T());

		scenes.menu.LoadScene("game");
		PopupManager.Instance.LeftPressed();
		Assert.Equal("game", SceneManager.TakeRequest());
	}

	[Fact]
	public void CoinsShowTheBalanceGreyADearButtonAndCreditOnlyCoins1000()
	{
		Menu(coins: 300);
		Assert.Equal("300", scenes.coinText.text.text);
		// The coin button is grey with 300 coins, and of the two purchases only Coins1000 credits
		// anything: 300 + 1000 = 1300.
		Assert.False(scenes.coinButton.Button.interactable);
		InApps.CompletePurchase("Coins5000");
		Assert.Equal(300, CoinManager.Instance.CoinAmount);
		InApps.CompletePurchase("Coins1000");
		Assert.Equal(1300, CoinManager.Instance.CoinAmount);
	}

	[Fact]
	public void GameHelperSavesNonzeroAsOneAndReadsAnUnsetModeAsQuick()
	{
		PlayerPrefs.DeleteAll();
		Assert.Equal(GameModeScript.GameMode.Quick, GameHelper.GetGameMode());
		// Any nonzero value, here 5 or −2, reads back as true.
		GameHelper.Set2v2(5);
		GameHelper.Set2v2T(-2);
		Assert.True(GameHelper.Is2v2());
		Assert.True(GameHelper.Is2v2T());
		GameHelper.SetGameMode(GameModeScript.GameMode.Tournament);
		Assert.True(GameHelper.IsTournament());
		// The stub writes PlayerPrefs.txt only in Save, so this line shows the setter saved, under
		// the key 2v2 with value 1.
		Assert.Contains("2v2=1", File.ReadAllLines("PlayerPrefs.txt"));
	}
}
