using System;

[Serializable]
public class SkillInfo
{
	public int runningSkill;
	public int kickingSkill;
	public int defendingSkill;
	public int moraleSkill;

	private int[] startSkills;

	/// <summary>
	/// Remembers the skills it starts from, once, so that a later Start of a team mate sharing
	/// these skills does not take a bonus in.
	/// </summary>
	public void Start()
	{
		if (startSkills == null)
		{
			startSkills = new int[] { runningSkill, kickingSkill, defendingSkill };
		}
	}

	/// <summary>
	/// Sets the skills to the remembered ones plus bonus, so that bonuses never stack.
	/// </summary>
	public void ApplyBonus(int bonus)
	{
		Start();
		runningSkill = startSkills[0] + bonus;
		kickingSkill = startSkills[1] + bonus;
		defendingSkill = startSkills[2] + bonus;
	}
}
