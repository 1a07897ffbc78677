// The start: plays Unity's part. Builds the menu (arguments: difficulty, default 1, and the ad
// banner flag, default 1), then reads one command a line, each a touch or a click, and prints what
// changed after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The commands' numbers are read with float.Parse and int.Parse, and clock values print with
// ToString("0.00"). Setting the invariant culture makes a value like "0.5" parse and print with a
// point whatever the machine's locale.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
Scenes scenes = new Scenes();
// A missing argument defaults to 1. A non-numeric argument throws FormatException here, outside
// the loop's catch, and stops the program.
scenes.BuildMenu(args.Length > 0 ? int.Parse(args[0]) : 1, args.Length > 1 ? int.Parse(args[1]) : 1);
// Open has already run Awake and OnEnable. This one frame runs Start, FixedUpdate and Update, so
// the first report shows the menu after one full frame.
Engine.Frame();
// Holds the last line printed under each name, the text before the first colon. Report uses it to
// print only lines that changed.
Dictionary<string, string> printed = new Dictionary<string, string>();
Report();

string line;
while ((line = Console.ReadLine()) != null)
{
	// Extra spaces are dropped, and a blank line is skipped without being echoed.
	string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (word.Length == 0)
	{
		continue;
	}
	Console.WriteLine("> " + line);
	try
	{
		switch (word[0])
		{
			case "mode": scenes.menu.SetGameMode(int.Parse(word[1])); break;
			case "style": scenes.menu.SetStyle(int.Parse(word[1])); break;
			case "load": scenes.menu.LoadScene(word[1]); break;
			case "left": PopupManager.Instance.LeftPressed(); break;
			case "right": PopupManager.Instance.RightPressed(); break;
			// The stick keeps this position until the next stick command. No frame runs here, so
			// the position only takes effect during a later wait.
			case "stick": scenes.stick.GetTouchPosition = new Vector2(float.Parse(word[1]), float.Parse(word[2])); break;
			case "shoot": scenes.buttons.ButtonPress("Shoot"); break;
			case "pass": scenes.buttons.ButtonPress("Pass"); break;
			// Engine.Frame clears Input.pressed at its end, so the press is seen for exactly one
			// frame.
			case "space": Engine.PressKey(KeyCode.Space); Engine.Frame(); break;
			// Runs round(seconds / 0.02) frames; for example, "wait 1" runs 50 frames.
			case "wait": Engine.Run(float.Parse(word[1])); break;
			default: Console.WriteLine("unknown command"); break;
		}
	}
	catch (Exception e) when (e is NullReferenceException || e is FormatException || e is IndexOutOfRangeException)
	{
		// Lands here when a command's target is not built yet (for example "stick" before the
		// match, when scenes.stick is null), when an argument is missing, or when a number is
		// malformed. The loop then carries on with the next line.
		Console.WriteLine("not here: " + line);
	}
	// A scene asked for during the command is built only now, before the report, so the report
	// shows the new scene.
	scenes.LoadRequested();
	Report();
}

// Prints each line of the state that differs from what was last printed under its name.
void Report()
{
	foreach (string state in State())
	{
		// Every state line has a colon. For example, "clock: 1.20" is filed under "clock", and
		// "Team1Player1: ..." under "Team1Player1".
		string name = state.Substring(0, state.IndexOf(':'));
		if (!printed.TryGetValue(name, out string last) || last != state)
		{
			Console.WriteLine(state);
			printed[name] = state;
		}
	}
}

IEnumerable<string> State()
{
	yield return "scene: " + scenes.scene;
	PopupManager popup = PopupManager.Instance;
	yield return "popup: " + (popup.panel.activeSelf ? "[" + popup.title.text + "] " + popup.message.text + Button("left", popup.leftButton) + Button("right", popup.rightButton) : "closed");
	yield return "banner: " + (scenes.banner.bannerShown ? "shown" : "hidden");
	yield return "mode: " + GameHelper.GetGameMode() + (GameHelper.Is2v2() ? ", 2v2" : ", 3v3") + (PhotonNetwork.offlineMode ? ", Photon offline" : ", Photon online");
	yield return "coins: " + CoinManager.Instance.CoinAmount + ", text " + scenes.coinText.text.text + (scenes.coinButton.Button.interactable ? "" : ", coin button greyed");
	if (scenes.scene != "game")
	{
		yield break;
	}
	Game game = Game.Instance;
	yield return "clock: " + game.clock.ToString("0.00") + (game.gameEnded ? " full time" : "");
	yield return "score: " + game.score[1] + " - " + game.score[2];
	Ball ball = Ball.Instance;
	yield return "ball: " + ball.transform.position + (ball.CurrentHolder ? " held by " + ball.CurrentHolder.name : " loose");
	foreach (GameObject footballer in scenes.footballers)
	{
		PlayerCharacter user = footballer.GetComponent<PlayerCharacter>();
		// The line says "user" only when the object's PlayerCharacter is present and enabled.
		// GetComponent<Character> returns the first script added, which is the PlayerCharacter on
		// team 1's outfield players, so their speed comes from that script.
		yield return footballer.name + ": " + footballer.transform.position + (footballer.activeSelf ? "" : " off") + (user && user.enabled ? ", user" : ", AI") + ", speed " + footballer.GetComponent<Character>().Stats.runningSpeed.ToString("0.00")
			+ (ball.CurrentHolder && ball.CurrentHolder.gameObject == footballer ? ", has the ball" : "");
	}
}

string Button(string side, UnityEngine.UI.Button button)
{
	// A hidden button adds nothing. The label is the Text on the button's own object, since Label
	// puts both on one object.
	return button.gameObject.activeSelf ? " | " + side + ": " + button.GetComponent<UnityEngine.UI.Text>().text : "";
}
