using System;
using UnityEngine;

/// <summary>
/// The chosen teams, their skills and the difficulty; stays from the menu into the match.
/// </summary>
public class Data : MonoBehaviour
{
	public static Data Instance;

	public TeamInfo PlayerTeam;
	public TeamInfo OpponentTeam;
	public SkillInfo playerSkills;
	public SkillInfo opponentSkills;
	public int difficulty;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad (gameObject);
	}
}

[Serializable]
public class TeamInfo
{
	/// <summary>The language key of the team's name.</summary>
	public string name;
	public StatsInfo stats;
	public Texture kit;
}
