// Plays Unity's part for the example and the tests: builds the menu and the match scenes as the
// editor would have saved them, inspector values included, then switches their objects on.
using System.Collections.Generic;
using System.Reflection;
using Fendator;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Scenes
{
	/// <summary>
	/// Holds "menu", "game", or a requested name followed by " (not in this code)".
	/// </summary>
	public string scene;
	public GameModeScript menu;
	public AdmoBannerManager banner;
	public CoinText coinText;
	public CoinButton coinButton;
	public Game game;
	public SimpleTouchController stick;
	public LegacyController buttons;
	public readonly List<GameObject> footballers = new List<GameObject>();

	/// <summary>
	/// Objects made with open set to true wait here, switched off, until Open. This lets every
	/// inspector value be set before any Awake runs.
	/// </summary>
	readonly List<GameObject> opening = new List<GameObject>();

	/// <summary>The menu, with the managers that stay into the match.</summary>
	public void BuildMenu(int difficulty, int bannerFlag)
	{
		// Clear(false) drops persistent objects too, so a rebuilt menu starts with no leftovers.
		Engine.Clear(false);
		scene = "menu";
		GameObject managers = Make("Managers");
		Data data = managers.AddComponent<Data>();
		data.difficulty = difficulty;
		// The player team's base running speed is 5, the opponent's 4.5.
		data.PlayerTeam = new TeamInfo { name = "teamRed", stats = Stats(5f), kit = new Texture() };
		data.OpponentTeam = new TeamInfo { name = "teamBlue", stats = Stats(4.5f), kit = new Texture() };
		data.playerSkills = new SkillInfo { runningSkill = 12, kickingSkill = 6, defendingSkill = 10, moraleSkill = 20 };
		data.opponentSkills = new SkillInfo { runningSkill = 6, kickingSkill = 4, defendingSkill = 4, moraleSkill = 12 };
		managers.AddComponent<CoinManager>();
		managers.AddComponent<LanguageManager>();
		managers.AddComponent<TournamentManager>();
		PopupManager popup = managers.AddComponent<PopupManager>();
		// The panel is made inactive and is not queued for Open, so the popup stays closed until
		// ShowPanel.
		popup.panel = Make("Popup", false);
		popup.title = Label("Title");
		popup.message = Label("Message");
		popup.leftButton = Label("Left").gameObject.AddComponent<Button>();
		popup.rightButton = Label("Right").gameObject.AddComponent<Button>();
		// The popup is a child of the managers' object, so it stays too.
		Object.DontDestroyOnLoad(popup.panel);

		GameObject ads = Make("Ads");
		ads.AddComponent<AdsManager>();
		banner = ads.AddComponent<AdmoBannerManager>();
		menu = Make("Menu").AddComponent<GameModeScript>();
		// The second program argument is stored here exactly as given.
		menu.dataGame = new DataGame { Banneroutgameon = bannerFlag };
		coinText = Make("Coins").AddComponent<CoinText>();
		coinText.text = coinText.gameObject.AddComponent<Text>();
		coinButton = Make("BuyButton").AddComponent<CoinButton>();
		coinButton.Cost = 500;
		coinButton.Button = coinButton.gameObject.AddComponent<Button>();
		coinButton.Image = coinButton.gameObject.AddComponent<Image>();
		coinButton.DisabledColor = new Color(0.5f, 0.5f, 0.5f);
		Make("Store").AddComponent<CoinIAPEvents>();
		// Objects switch on in the order they were made, so the managers' Awake calls set their
		// Instance fields before the menu and coin scripts awake.
		Open();
	}

	/// <summary>The match: a keeper and two outfield footballers a team; the user plays team 1's number 1.
	/// Without open, the objects wait for Open, so that inspector values can still be changed.</summary>
	public void BuildGame(bool open = true)
	{
		// Clear(true) keeps the objects marked DontDestroyOnLoad: the managers' object (marked by
		// Data.Awake), the popup panel and its labels. Everything else goes, including any earlier
		// footballers.
		Engine.Clear(true);
		scene = "game";
		footballers.Clear();
		game = Make("Game").AddComponent<Game>();
		// With 120 s, halftime falls when the clock reaches 60.
		game.matchLength = 120f;
		stick = Make("Joystick").AddComponent<SimpleTouchController>();
		game.Joystick = stick;
		// Team 1 attacks x = 12 and team 2 attacks x = -12, each goal between z = -3 and z = 3.
		// Game.Crossed counts a goal when, for example, the ball is at x ≥ 12 with z inside that
		// range.
		game.Goal1Team1 = Make("Post").transform;
		game.Goal1Team1.position = new Vector3(12f, 0f, -3f);
		game.Goal2Team1 = Make("Post").transform;
		game.Goal2Team1.position = new Vector3(12f, 0f, 3f);
		game.Goal1Team2 = Make("Post").transform;
		game.Goal1Team2.position = new Vector3(-12f, 0f, -3f);
		game.Goal2Team2 = Make("Post").transform;
		game.Goal2Team2.position = new Vector3(-12f, 0f, 3f);
		buttons = Make("Buttons").AddComponent<LegacyController>();
		Make("Camera").AddComponent<Camera>().transform.position = new Vector3(0f, 12f, -20f);
		GameObject ball = Make("Ball");
		ball.AddComponent<Rigidbody>().drag = 0.6f;
		ball.AddComponent<Ball>();
		for (int team = 1; team <= 2; team++)
		{
			// Number 0 is the keeper, 1 the attacker and 2 the defender, giving six footballers in
			// total.
			for (int number = 0; number <= 2; number++)
			{
				Footballer(team, number);
			}
		}
		if (open)
		{
			Open();
		}
	}

	/// <summary>Loads the scene that SceneManager was asked for: only the match is in this code.</summary>
	public void LoadRequested()
	{
		// TakeRequest returns null when no scene was asked for, and then nothing changes.
		string requested = SceneManager.TakeRequest();
		if (requested == "game")
		{
			BuildGame();
		}
		else if (requested != null)
		{
			// Any other scene keeps the current objects; only the label changes.
			scene = requested + " (not in this code)";
		}
	}

	void Footballer(int team, int number)
	{
		// Team 1 gets side -1: its keeper stands at x = -11 and it faces yaw 90, toward +x and the
		// goal it attacks. Team 2 mirrors this.
		float side = team == 1 ? -1f : 1f;
		GameObject go = Make("Team" + team + (number == 0 ? "Keeper" : "Player" + number));
		// For example, Team1Player1 starts at (-1, 0, 0), Team2Player1 at (4, 0, 1), and the
		// defenders at (-5.5, 0, -4) and (5.5, 0, -4).
		go.transform.position = number == 0 ? new Vector3(11f * side, 0f, 0f) : number == 1 ? new Vector3(team == 1 ? -1f : 4f, 0f, team == 1 ? 0f : 1f) : new Vector3(5.5f * side, 0f, -4f);
		go.transform.rotation = Quaternion.Euler(0f, -90f * side, 0f);
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>();
		go.AddComponent<CapsuleCollider>().radius = Character.ballColliderRadius;
		go.AddComponent<Animator>();
		go.AddComponent<MoraleManager>();
		go.AddComponent<Renderer>();
		// Only team 1's views are owned by the master client, so isMine is true for team 1 alone.
		go.AddComponent<PhotonView>().owner = new PhotonPlayer(team == 1);
		footballers.Add(go);
		if (number == 0)
		{
			Script<AIGKCharacter>(go, team, number, null);
			return;
		}
		// The pass marker is created inactive and is never queued, so it stays hidden until a
		// script shows it.
		GameObject passMarker = Make(go.name + "PassMarker", false);
		if (team == 1)
		{
			// Each team 1 outfield object carries both a PlayerCharacter and an AiCharacter, with
			// exactly one enabled: number 1 is the user and number 2 the AI.
			PlayerCharacter user = Script<PlayerCharacter>(go, team, number, passMarker);
			user.enabled = number == 1;
			user.joystick = stick;
			Serialize(user, "selectedMarker", Make(go.name + "Selected", number == 1));
		}
		// The AI is on for every team 2 outfield player and for team 1's number 2.
		Script<AiCharacter>(go, team, number, passMarker).enabled = team == 2 || number != 1;
	}

	T Script<T>(GameObject go, int team, int number, GameObject passMarker) where T : Character, new()
	{
		T c = go.AddComponent<T>();
		c.team = team;
		c.playerNumber = number;
		c.role = number == 0 ? Character.Role.Goalkeeper : number == 1 ? Character.Role.Attacker : Character.Role.Defender;
		c.ballCollider = go.GetComponent<CapsuleCollider>();
		c.passMarker = passMarker;
		c.baseStats = new StatsInfo();
		// Each script gets its own SkillInfo, separate from the skills kept in Data.
		c.skills = new SkillInfo { defendingSkill = 4 };
		Serialize(c, "view", go.GetComponent<PhotonView>());
		return c;
	}

	static StatsInfo Stats(float runningSpeed)
	{
		return new StatsInfo { runningSpeed = runningSpeed, snappiness = 4f, rotationSpeed = 6f, kickIntensity = 9f, slidingSpeed = 7f, slidingCoodown = 2f, gkAttackDistance = 4f };
	}

	// Unity's serializer sets private and protected inspector fields too.
	static void Serialize(object target, string field, object value)
	{
		// GetField finds public or non-public fields of the runtime type, but not private ones
		// declared on a base class. An unknown name returns null, and SetValue then throws
		// NullReferenceException.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	Text Label(string name)
	{
		GameObject go = Make(name);
		// Marked persistent so the title, the message and both button labels survive Clear(true)
		// into the match.
		Object.DontDestroyOnLoad(go);
		return go.AddComponent<Text>();
	}

	GameObject Make(string name, bool open = true)
	{
		GameObject go = new GameObject(name);
		// A new GameObject starts active. Switching it off at once keeps AddComponent from running
		// Awake before the fields are set.
		go.SetActive(false);
		if (open)
		{
			opening.Add(go);
		}
		return go;
	}

	public void Open()
	{
		foreach (GameObject go in opening)
		{
			go.SetActive(true);
		}
		// Clearing the list lets a later Open, such as after BuildGame(false), switch on only the
		// objects made since.
		opening.Clear();
	}
}
