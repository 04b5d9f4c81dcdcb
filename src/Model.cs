using System;
using UnityEngine;
using System.IO;

public class Model {
	public static SqliteDatabase sqlDB = new SqliteDatabase("SSS.db");

	/**
	 * Starts database. This method should be called first in 
	 * Initial.cs, or any other method that needs the database first.
	 */
	public static void initDB() {
		try {
			String filepath = Application.persistentDataPath + "/" + "SSS" + ".db";

			if (!File.Exists (filepath)) {
				// Closing the stream at once releases the handle so the database can open the new
				// empty file.
				File.Create (filepath).Close ();
			}

			sqlDB = new SqliteDatabase ("SSS.db");
			// Table creation and base inserts share one transaction, so any failure, such as a
			// missing script resource, rolls both back together.
			sqlDB.TransactionStart ();

			// initialize the DB tables
			TextAsset initDBFile = Resources.Load ("DBScripts/initDb") as TextAsset;
			String initDBScript = initDBFile.text;
			sqlDB.ExecuteScript (initDBScript);
			LoggingUtils.Log ("INIT DB SCRIPT EXECUTED");
			LoggingUtils.LogTime ("INITDB EXECUTED");

			// insert base values to tables
			TextAsset initDBInsert = Resources.Load ("DBScripts/initDbInserts") as TextAsset;
			String initDBInsertsScript = initDBInsert.text;
			sqlDB.ExecuteScript (initDBInsertsScript);
			LoggingUtils.Log ("INIT DB INSERT SCRIPT EXECUTED");
			LoggingUtils.LogTime ("INITDB INSERT EXECUTED");

			sqlDB.TransactionCommit ();
		} catch (Exception e) {
			LoggingUtils.LogException (e);
			sqlDB.TransactionRollback ();
		}
	}

	/**
	 * Updates the database with new SQL scripts in the 
	 * Resources/DBScripts directory, and increments the last
	 * script executed by one
	 */

	public static void updateDB() {
		int firstScriptNo = GameStateManager.instance.getGameData().getLastUpdateScript();
		sqlDB.TransactionStart ();
		try {
			while (true) {
				// The counter is re-read after each bump, so scripts run in number order until the
				// first missing number. With the counter at 3 and updateDb3 and updateDb4 present,
				// it runs 3 and 4, then stops at 5.
				int scriptNo = GameStateManager.instance.getGameData().getLastUpdateScript();
				LoggingUtils.LogTime("Last Db script number is :: " + scriptNo);
				if (Resources.Load ("DBScripts/updateDb" + scriptNo) == null) {
					break;
				}
				TextAsset updateDBFile = Resources.Load ("DBScripts/updateDb" + scriptNo) as TextAsset;
				String updateDBScript = updateDBFile.text;
				sqlDB.ExecuteScript (updateDBScript);
				LoggingUtils.LogTime ("UPDATE DB SCRIPT EXECUTED: " + scriptNo);
				GameStateManager.instance.getGameData().bumpLastUpdateScript();
			}
			sqlDB.TransactionCommit ();
			// The counter is saved only with the scripts committed; a rollback puts it back.
			GameStateManager.instance.saveGameState();
		} catch (Exception e) {
			LoggingUtils.LogException (e);
			sqlDB.TransactionRollback ();
			GameStateManager.instance.getGameData().lastUpdateScript = firstScriptNo;
		}
	}

	/*
	 * Returns the current sequence number for 
	 * the given name.
	 */
	public static int getCurrentSequenceNumber(string sequenceName) {
		// Doubling single quotes keeps the name inside one SQL string literal. A null name is
		// queried as empty.
		string query = string.Format("SELECT * FROM sqlite_sequence where name = '{0}';", (sequenceName ?? string.Empty).Replace("'", "''"));
		DataTable dt = sqlDB.ExecuteQuery (query);
		return dt.Rows.Count > 0 ? (int) dt.Rows[0]["seq"] : 0;
	}

	/*
	 * Returns the next value in the sequence for 
	 * the given name.
	 */
	public static int nextSequenceNumber(string sequenceName) {
		string query = string.Format("SELECT * FROM sqlite_sequence where name = '{0}';", (sequenceName ?? string.Empty).Replace("'", "''"));
		DataTable dt = sqlDB.ExecuteQuery (query);
		// With no sqlite_sequence row yet, the next value is 1. A stored seq of 41 gives 42.
		return dt.Rows.Count > 0 ? (int) dt.Rows[0]["seq"] + 1 : 1;
	}

	/*
	 * Returns the maximum value in the specified column.
	 */
	public static int getMaxValue(string tableName, string columnName) {
		string query = string.Format("SELECT MAX({0}) max FROM {1};", columnName, tableName);
		DataTable dt = sqlDB.ExecuteQuery (query);
		// MAX of a table with no rows is NULL, which gives 0.
		return (int?) dt.Rows[0]["max"] ?? 0;
	}
}
