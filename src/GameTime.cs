using System.Data;

/// <summary>
/// A point in game time, mirrored from a row of the Game_Time table: a year (season) and a week in
/// it. Every owner keeps its own row (the player, each Player_Skill, each Player_Shopping_Item), so
/// saveTime updates that row in place.
/// </summary>
public class GameTime {
	private int timeId;
	private int year;
	private int week;

	/// <summary>
	/// A time that has no row yet; insertNewTime gives it one.
	/// </summary>
	public GameTime(int year, int week) {
		this.year = year;
		this.week = week;
	}

	/// <summary>
	/// The row must carry time_id, year and week, for example a join with Game_Time as in
	/// PlayerSkill and PlayerShoppingItem.
	/// </summary>
	public GameTime(DataRow dataRow) {
		this.timeId = (int)dataRow["time_id"];
		this.year = (int)dataRow["year"];
		this.week = (int)dataRow["week"];
	}

	public int TimeId {
		get {
			return this.timeId;
		}
		set {
			this.timeId = value;
		}
	}

	public int Year {
		get {
			return this.year;
		}
		set {
			this.year = value;
		}
	}

	public int Week {
		get {
			return this.week;
		}
		set {
			this.week = value;
		}
	}

	/// <summary>
	/// Weeks since the start of the career, counting every earlier year as a full game year of
	/// GAME_TIME_YEAR_EQUALS_WEEKS (40) weeks. Year 1 week 1 gives 1, year 2 week 3 gives 43.
	/// </summary>
	public int getTimeInWeeks() {
		return (this.year - 1) * Constants.Defaults.GameTime.GAME_TIME_YEAR_EQUALS_WEEKS + this.week;
	}

	/// <summary>
	/// Inserts a new Game_Time row with this year and week and takes the largest time_id as its
	/// id, which holds while no other Game_Time insert runs in between.
	/// </summary>
	public void insertNewTime() {
		Model.sqlDB.ExecuteNonQuery("INSERT INTO Game_Time (year, week) VALUES (@p0, @p1);", this.year, this.week);
		this.timeId = Model.getMaxValue("Game_Time", "time_id");
	}

	/// <summary>
	/// Writes year and week to this time's own row.
	/// </summary>
	public void saveTime() {
		Model.sqlDB.ExecuteNonQuery("UPDATE Game_Time SET year = @p0, week = @p1 WHERE time_id = @p2;", this.year, this.week, this.timeId);
	}

	/// <summary>
	/// Copies year and week from the given time and saves them to this time's own row. The TimeId
	/// is kept, so the two objects still point at different rows.
	/// </summary>
	public void updateGameTime(GameTime gameTime) {
		this.year = gameTime.Year;
		this.week = gameTime.Week;
		saveTime();
	}
}
