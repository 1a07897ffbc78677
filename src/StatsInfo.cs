using System;

/// <summary>
/// A footballer's physical values; Character.CalculateStats adds the skill terms to a team's base.
/// </summary>
[Serializable]
public class StatsInfo
{
	public float runningSpeed;
	public float snappiness;
	public float rotationSpeed;
	public float kickIntensity;
	public float slidingSpeed;
	public float slidingCoodown;
	public float gkAttackDistance;
}
