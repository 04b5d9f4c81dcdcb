/*
 * Maps Skill_Activity rows, each one level of a skill with its energy cost and price, and loads
 * them by skill, by id, or by skill and level. Each constructed activity also loads its Skill, so
 * a list of n rows costs n + 1 queries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Data.Common;
using System;
using System.Data;

public class SkillActivity
{
	private int skillActivityId;
	private Skill skill;
	private int level;
	private int energySpent;
	private int price;

	public SkillActivity()
	{}

	public SkillActivity(DataRow dataRow)
	{
		this.skillActivityId = (int)dataRow["skill_activity_id"];
		// global:: selects the Skill type rather than this class's Skill property. A skill id with
		// no Skill row makes this throw.
		this.skill = global::Skill.loadSkill((int)dataRow["skill_id"]);
		this.level = (int)dataRow["level"];
		this.energySpent = (int)dataRow["energy_spent"];
		this.price = (int)dataRow["price"];
	}

	public int SkillActivityId
	{
		get { return skillActivityId;}
		set { skillActivityId = value;}
	}

	public Skill Skill
	{
		get { return skill;}
		set { skill = value;}
	}

	public int Level
	{
		get { return level;}
		set { level = value;}
	}

	public int EnergySpent
	{
		get { return energySpent;}
		set { energySpent = value;}
	}

	public int Price
	{
		get { return price;}
		set { price = value;}
	}

	public static List<SkillActivity> loadAllSkillActivitiesOfSkillType(int skillId) {
		List<SkillActivity> skillActivities = new List<SkillActivity>();
		// An unknown skill id gives an empty list, not null.
		string sql_query = String.Format("SELECT * FROM Skill_Activity WHERE skill_id = {0};", skillId);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			skillActivities.Add(new SkillActivity(dr));
		}
		return skillActivities;
	}

	public static List<SkillActivity> loadAllSkillActivities() {
		List<SkillActivity> skillActivities = new List<SkillActivity>();
		string sql_query = String.Format("SELECT * FROM Skill_Activity;");
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			skillActivities.Add(new SkillActivity(dr));
		}
		return skillActivities;
	}

	/// <summary>
	/// Throws when the id has no row, unlike the skill-and-level overload below.
	/// </summary>
	public static SkillActivity loadSkillActivity(int skillActivityId) {
		string sql_query = String.Format("SELECT * FROM Skill_Activity where skill_activity_id = {0};", skillActivityId);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		return new SkillActivity(dt.Rows[0]);
	}

	/// <summary>
	/// Returns null when the skill has no activity at that level, e.g. asking for level 5 of a
	/// skill whose rows stop at level 4.
	/// </summary>
	public static SkillActivity loadSkillActivity(int skillId, int level) {
		string sql_query = String.Format("SELECT * FROM Skill_Activity where skill_id = {0} AND level = {1};", skillId, level);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		return dt.Rows.Count > 0? new SkillActivity(dt.Rows[0]): null;
	}
}
