using System;
using UnityEngine;

/// <summary>
/// The saved tournament. The tournament scene starts and saves it (as JSON under the key
/// "tournament"); the menu only continues it.
/// </summary>
public class TournamentManager : MonoBehaviour
{
	public static TournamentManager Instance;

	[HideInInspector]
	public TournamentInfo Info;

	void Awake()
	{
		Instance = this;
	}

	public bool IsStarted()
	{
		return PlayerPrefs.HasKey("tournament");
	}

	public void LoadData()
	{
		Info = JsonUtility.FromJson<TournamentInfo>(PlayerPrefs.GetString("tournament"));
	}

	public void InitializeFromLoadedData()
	{
		Data.Instance.PlayerTeam = Info.playerTeam;
		GameHelper.Set2v2T(Info.is2v2 ? 1 : 0);
	}
}

[Serializable]
public class TournamentInfo
{
	public bool is2v2;
	public TeamInfo playerTeam;
}
