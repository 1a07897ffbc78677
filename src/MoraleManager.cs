using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a footballer's running morale bonuses; Character recalculates its stats on each change.
/// </summary>
public class MoraleManager : MonoBehaviour
{
	public event Action OnMoraleChanged;

	[HideInInspector]
	public bool HadGoalBonus;
	[HideInInspector]
	public bool HadHalftimeBonus;

	private List<MoraleBonus> bonuses = new List<MoraleBonus>();

	public int TotalBonus
	{
		get
		{
			int total = 0;
			foreach (MoraleBonus bonus in bonuses)
			{
				total += bonus.value;
			}
			return total;
		}
	}

	public void AddBonus(MoraleBonus bonus)
	{
		bonus.endTime = Time.time + bonus.duration;
		bonuses.Add(bonus);
		MoraleChanged ();
	}

	void Update()
	{
		if (bonuses.RemoveAll(b => Time.time >= b.endTime) > 0)
		{
			MoraleChanged ();
		}
	}

	private void MoraleChanged()
	{
		if (OnMoraleChanged != null)
		{
			OnMoraleChanged();
		}
	}
}

/// <summary>
/// value skill points for duration seconds.
/// </summary>
public class MoraleBonus
{
	public int value;
	public float duration;
	public float endTime;

	public MoraleBonus(int value, float duration)
	{
		this.value = value;
		this.duration = duration;
	}
}
