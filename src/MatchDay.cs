/*
 * Groups the LeagueMatch entries that share one match day; LeagueMatch.createMatchDaysList builds
 * these, each starting with an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchDay {

	private int dayNumber;
	private List<LeagueMatch> leagueMatches;

	public MatchDay(int dayNumber)
	{
		this.dayNumber = dayNumber;
		this.leagueMatches = new List<LeagueMatch>();
	}

	public int DayNumber
	{
		get { return dayNumber; }
		set { dayNumber = value; }
	}

	public List<LeagueMatch> LeagueMatches
	{
		get { return leagueMatches; }
		set { leagueMatches = value; }
	}
}
