using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match: kick-off, goals, halftime and full time. Team 1 attacks the goal between
/// Goal1Team1 and Goal2Team1, team 2 the one between Goal1Team2 and Goal2Team2.
/// </summary>
public class Game : MonoBehaviour
{
	public static Game Instance;

	[HideInInspector]
	public List<Character> players = new List<Character>();

	public event Action OnGameStarted;
	public event Action OnWhistle;
	public event Action<int> OnGoalScored;
	public event Action<int> OnHalftime;

	public SimpleTouchController Joystick;
	public Transform Goal1Team1, Goal2Team1, Goal1Team2, Goal2Team2;
	// The match length in seconds.
	public float matchLength = 180f;

	[HideInInspector]
	public bool BallAtKeeper;
	[HideInInspector]
	public bool gameEnded;
	[HideInInspector]
	public float clock;
	// Goals by team: score[1] and score[2].
	[HideInInspector]
	public int[] score = new int[3];

	private bool started, halftime, goalScored;

	void Awake()
	{
		Instance = this;
	}

	public void SetTextures()
	{
		foreach (Character c in players)
		{
			TeamInfo kit = c.team == 1 ? Data.Instance.PlayerTeam : Data.Instance.OpponentTeam;
			c.GetComponentInChildren<Renderer>().material.mainTexture = kit.kit;
		}
	}

	// Every footballer has started before Game's first Update.
	void Update()
	{
		if (!started)
		{
			started = true;
			if (OnGameStarted != null)
			{
				OnGameStarted();
			}
		}
		if (gameEnded)
		{
			return;
		}

		clock += Time.deltaTime;
		if (!halftime && clock >= matchLength / 2f)
		{
			halftime = true;
			int trailing = score[1] < score[2] ? 1 : score[2] < score[1] ? 2 : 0;
			if (OnHalftime != null)
			{
				OnHalftime(trailing);
			}
		}
		if (clock >= matchLength)
		{
			gameEnded = true;
			foreach (Character c in players)
			{
				c.gameEnded = true;
			}
			Debug.Log("Final score: " + score[1] + " - " + score[2]);
			return;
		}

		if (goalScored)
		{
			return;
		}
		if (Crossed(Goal1Team1, Goal2Team1))
		{
			Goal(1);
		}
		else if (Crossed(Goal1Team2, Goal2Team2))
		{
			Goal(2);
		}
	}

	// The goal lines run along z, one at each end of the pitch.
	private bool Crossed(Transform post1, Transform post2)
	{
		Vector3 ball = Ball.Instance.transform.position;
		return (ball.x - post1.position.x) * Math.Sign(post1.position.x) >= 0f
			&& ball.z >= Math.Min(post1.position.z, post2.position.z) && ball.z <= Math.Max(post1.position.z, post2.position.z);
	}

	private void Goal(int team)
	{
		goalScored = true;
		score[team]++;
		if (OnGoalScored != null)
		{
			OnGoalScored(team);
		}
		foreach (Character c in players.ToArray())
		{
			if (!c.enabled)
			{
				continue;
			}
			if (c.team == team)
			{
				c.Commemorate ();
			}
			else
			{
				c.Reset ();
			}
		}
		StartCoroutine (Whistle ());
	}

	// Nobody wins the ball while the scorers celebrate (Commemorate waits 2.2 s).
	private IEnumerator Whistle()
	{
		Ball.Instance.enabled = false;
		yield return new WaitForSeconds (2.2f);
		Ball.Instance.KickOff ();
		Ball.Instance.enabled = true;
		goalScored = false;
		if (OnWhistle != null)
		{
			OnWhistle();
		}
	}
}
