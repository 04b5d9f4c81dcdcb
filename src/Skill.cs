/*
 * Maps Skill table rows, each with an id, a name and a maximum value, and loads all skills or one
 * by id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Data.Common;
using System;
using System.Data;

public class Skill
{
	private int skillId;
	private string skillName;
	private int maxSkillValue;

	public Skill()
	{
	}

	public Skill(DataRow dataRow)
	{
		this.skillId = (int)dataRow["skill_id"];
		this.skillName = (string)dataRow["skill_name"];
		this.maxSkillValue = (int)dataRow["max_skill_value"];
	}

	public int SkillId
	{
		get { return skillId;}
		set { skillId = value;}
	}
	public string SkillName
	{
		get { return skillName;}
		set { skillName = value;}
	}
	public int MaxSkillValue
	{
		get { return maxSkillValue;}
		set { maxSkillValue = value;}
	}

	public static List<Skill> loadAllSkills() {
		List<Skill> skills = new List<Skill>();
		string sql_query = String.Format("SELECT * FROM Skill;");
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		foreach (DataRow dr in dt.Rows)
		{
			skills.Add(new Skill(dr));
		}
		return skills;
	}

	/// <summary>
	/// With no row for the id, Rows[0] throws rather than returning null. SkillActivity calls this
	/// for every row it builds.
	/// </summary>
	public static Skill loadSkill(int skillId) {
		string sql_query = String.Format("SELECT * FROM Skill where skill_id = {0};", skillId);
		DataTable dt = Model.sqlDB.ExecuteQuery(sql_query);
		return new Skill(dt.Rows[0]);
	}

}
