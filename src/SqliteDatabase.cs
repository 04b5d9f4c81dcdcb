using System;
using System.IO;
using UnityEngine;
using SqliteConnection = Microsoft.Data.Sqlite.SqliteConnection;
using SqliteConnectionStringBuilder = Microsoft.Data.Sqlite.SqliteConnectionStringBuilder;
using SqliteCommand = Microsoft.Data.Sqlite.SqliteCommand;
using SqliteDataReader = Microsoft.Data.Sqlite.SqliteDataReader;
using SqliteTransaction = Microsoft.Data.Sqlite.SqliteTransaction;
using SqliteOpenMode = Microsoft.Data.Sqlite.SqliteOpenMode;

/// <summary>
/// Access to one SQLite database file in Application.persistentDataPath, in the shape of the
/// SQLiteUnityKit wrapper the game was written against, built on Microsoft.Data.Sqlite.
/// Values come back the way the game casts them: INTEGER as a boxed int (cut to 32 bits like
/// sqlite3_column_int), REAL as double, TEXT as string, BLOB as byte[] and NULL as null, never
/// DBNull. A failing statement raises the game's SqliteException with SQLite's message.
/// </summary>
public class SqliteDatabase
{
	private readonly string dbName;

	// The connection is kept open only while a transaction or a long connection is open;
	// otherwise each call opens and closes its own.
	private SqliteConnection connection;
	private SqliteTransaction transaction;
	private int transactionDepth;
	private int longConnectionDepth;

	/// <summary>
	/// Remembers the file name only. Nothing is opened or created until the first call, and the
	/// folder is read again at each connection open, so a changed persistentDataPath is followed.
	/// </summary>
	/// <param name="dbName">File name inside Application.persistentDataPath, e.g. "SSS.db".</param>
	public SqliteDatabase(string dbName)
	{
		this.dbName = dbName;
	}

	#region queries
	/// <summary>
	/// Runs a query and returns its rows; statements that return no rows give an empty table.
	/// args[i] binds to @p0, @p1, ... in order (null binds NULL, an enum its name, a bool 1/0).
	/// </summary>
	public DataTable ExecuteQuery(string query, params object[] args)
	{
		return run(query, args, command => {
			using (SqliteDataReader reader = command.ExecuteReader()) {
				DataTable table = new DataTable();
				for (int i = 0; i < reader.FieldCount; i++) {
					table.Columns.Add(reader.GetName(i));
				}
				while (reader.Read()) {
					object[] values = new object[reader.FieldCount];
					for (int i = 0; i < values.Length; i++) {
						values[i] = toGameValue(reader.GetValue(i));
					}
					table.AddRow(values);
				}
				return table;
			}
		});
	}

	/// <summary>
	/// Runs one or more statements and discards any rows; parameters as in ExecuteQuery.
	/// </summary>
	public void ExecuteNonQuery(string query, params object[] args)
	{
		run(query, args, command => command.ExecuteNonQuery());
	}

	/// <summary>
	/// Runs a whole SQL script of many statements (comments allowed, no BEGIN/COMMIT). The game
	/// runs it inside its own transaction, so a failure is left for it to roll back.
	/// </summary>
	public void ExecuteScript(string script)
	{
		ExecuteNonQuery(script);
	}
	#endregion

	#region transactions and long connections
	/// <summary>
	/// Starts a transaction, or joins the open one: only the outermost TransactionCommit
	/// commits. The connection stays open until then.
	/// </summary>
	public void TransactionStart()
	{
		if (transactionDepth == 0) {
			transaction = acquireConnection().BeginTransaction();
		}
		transactionDepth++;
	}

	/// <summary>
	/// Ends one level of the transaction. The outermost level commits and, unless a long
	/// connection is open, closes the connection. Without an open transaction it does nothing.
	/// </summary>
	public void TransactionCommit()
	{
		if (transactionDepth == 0) {
			return;
		}
		transactionDepth--;
		if (transactionDepth == 0) {
			endTransaction(true);
		}
	}

	/// <summary>
	/// Rolls back the whole transaction at once, whatever the nesting depth (SQLite has no
	/// nested transactions). The enclosing levels' later TransactionCommit calls do nothing, and
	/// statements run in between are committed one by one. Without an open transaction it does
	/// nothing.
	/// </summary>
	public void TransactionRollback()
	{
		if (transactionDepth == 0) {
			return;
		}
		transactionDepth = 0;
		endTransaction(false);
	}

	/// <summary>
	/// Keeps one connection open across the following calls until the matching
	/// LongConnectionEnd. Calls may nest.
	/// </summary>
	public void LongConnectionStart()
	{
		acquireConnection();
		longConnectionDepth++;
	}

	/// <summary>
	/// Ends one level of a long connection. The connection is closed when no long connection and
	/// no transaction is left open.
	/// </summary>
	public void LongConnectionEnd()
	{
		longConnectionDepth--;
		releaseConnection();
	}
	#endregion

	#region helpers
	/// <summary>
	/// Runs the command on the open connection (or a connection of its own) and raises its
	/// SQLite errors as the game's SqliteException.
	/// </summary>
	private T run<T>(string query, object[] args, Func<SqliteCommand, T> action)
	{
		try {
			using (SqliteCommand command = acquireConnection().CreateCommand()) {
				command.CommandText = query;
				command.Transaction = transaction;
				for (int i = 0; i < args.Length; i++) {
					command.Parameters.AddWithValue("@p" + i, toSqlValue(args[i]));
				}
				return action(command);
			}
		} catch (Microsoft.Data.Sqlite.SqliteException e) {
			throw new SqliteException(e.Message);
		} finally {
			releaseConnection();
		}
	}

	private void endTransaction(bool commit)
	{
		SqliteTransaction finished = transaction;
		transaction = null;
		try {
			if (commit) {
				finished.Commit();
			} else {
				finished.Rollback();
			}
		} finally {
			finished.Dispose();
			releaseConnection();
		}
	}

	/// <summary>
	/// Returns the open connection, opening one when none is open.
	/// </summary>
	private SqliteConnection acquireConnection()
	{
		if (connection != null) {
			return connection;
		}
		SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
		builder.DataSource = Path.Combine(Application.persistentDataPath, dbName);
		builder.Mode = SqliteOpenMode.ReadWriteCreate;
		// No pooling: closing really closes the file, as the game expects when it deletes or
		// replaces it, and when tests switch folders.
		builder.Pooling = false;
		// Left off on purpose: the game deletes Match rows before the rows that reference them.
		builder.ForeignKeys = false;
		connection = new SqliteConnection(builder.ToString());
		connection.Open();
		return connection;
	}

	/// <summary>
	/// Closes the connection unless a transaction or a long connection still needs it.
	/// </summary>
	private void releaseConnection()
	{
		if (connection == null || transactionDepth > 0 || longConnectionDepth > 0) {
			return;
		}
		connection.Dispose();
		connection = null;
	}

	/// <summary>
	/// Converts a parameter value to what is stored: enums as their name, bools as 1/0.
	/// </summary>
	private static object toSqlValue(object value)
	{
		if (value == null) {
			return DBNull.Value;
		}
		if (value is Enum) {
			return value.ToString();
		}
		if (value is bool) {
			return (bool)value ? 1 : 0;
		}
		return value;
	}

	/// <summary>
	/// Converts a value read by Microsoft.Data.Sqlite to the type the game casts to.
	/// </summary>
	private static object toGameValue(object value)
	{
		if (value is DBNull) {
			return null;
		}
		if (value is long) {
			return unchecked((int)(long)value);
		}
		return value;
	}
	#endregion
}
