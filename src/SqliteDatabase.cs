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
/// DBNull. Every SQLite error is raised as the game's SqliteException with SQLite's message.
/// </summary>
public class SqliteDatabase
{
	private readonly string dbName;
	private readonly object syncRoot = new object();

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

	/// <summary>
	/// Full path of the database file as it would be opened now.
	/// </summary>
	public string DatabasePath {
		get {
			return Path.Combine(Application.persistentDataPath, dbName);
		}
	}

	/// <summary>
	/// True while a transaction is open.
	/// </summary>
	public bool IsInTransaction {
		get {
			return transactionDepth > 0;
		}
	}

	#region queries
	/// <summary>
	/// Runs a query and returns its rows. Statements that return no rows (UPDATE, INSERT) are
	/// run too and give an empty table.
	/// </summary>
	public DataTable ExecuteQuery(string query)
	{
		return ExecuteQuery(query, null);
	}

	// Parameters: args[i] binds to @p0, @p1, ... in order (null binds NULL, an enum its name, a bool 1/0).
	public DataTable ExecuteQuery(string query, params object[] args)
	{
		lock (syncRoot) {
			SqliteConnection conn = acquireConnection();
			try {
				using (SqliteCommand command = createCommand(conn, query, args))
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
			} catch (Microsoft.Data.Sqlite.SqliteException e) {
				throw new SqliteException(e.Message);
			} catch (InvalidOperationException e) {
				// e.g. a parameter named in the query but not given
				throw new SqliteException(e.Message);
			} finally {
				releaseConnection(conn);
			}
		}
	}

	/// <summary>
	/// Runs one or more statements and discards any rows.
	/// </summary>
	public void ExecuteNonQuery(string query)
	{
		ExecuteNonQuery(query, null);
	}

	// Parameters: args[i] binds to @p0, @p1, ... in order (null binds NULL, an enum its name, a bool 1/0).
	public void ExecuteNonQuery(string query, params object[] args)
	{
		lock (syncRoot) {
			SqliteConnection conn = acquireConnection();
			try {
				using (SqliteCommand command = createCommand(conn, query, args)) {
					command.ExecuteNonQuery();
				}
			} catch (Microsoft.Data.Sqlite.SqliteException e) {
				throw new SqliteException(e.Message);
			} catch (InvalidOperationException e) {
				throw new SqliteException(e.Message);
			} finally {
				releaseConnection(conn);
			}
		}
	}

	/// <summary>
	/// Runs a whole SQL script of many statements (comments allowed, no BEGIN/COMMIT). Outside a
	/// transaction the script runs in one of its own, so it is applied entirely or not at all.
	/// Inside one, a failure is left for the caller to roll back.
	/// </summary>
	public void ExecuteScript(string script)
	{
		lock (syncRoot) {
			if (string.IsNullOrEmpty(script) || script.Trim().Length == 0) {
				return;
			}
			bool ownTransaction = transactionDepth == 0;
			if (ownTransaction) {
				TransactionStart();
			}
			try {
				ExecuteNonQuery(script, null);
			} catch {
				if (ownTransaction) {
					TransactionRollback();
				}
				throw;
			}
			if (ownTransaction) {
				TransactionCommit();
			}
		}
	}
	#endregion

	#region transactions and long connections
	/// <summary>
	/// Starts a transaction, or joins the open one: only the outermost TransactionCommit
	/// commits. The connection stays open until then.
	/// </summary>
	public void TransactionStart()
	{
		lock (syncRoot) {
			if (transactionDepth == 0) {
				SqliteConnection conn = acquireConnection();
				try {
					transaction = conn.BeginTransaction();
				} catch (Microsoft.Data.Sqlite.SqliteException e) {
					releaseConnection(conn);
					throw new SqliteException(e.Message);
				}
			}
			transactionDepth++;
		}
	}

	/// <summary>
	/// Ends one level of the transaction. The outermost level commits and, unless a long
	/// connection is open, closes the connection. Without an open transaction it does nothing.
	/// </summary>
	public void TransactionCommit()
	{
		lock (syncRoot) {
			if (transactionDepth == 0) {
				return;
			}
			transactionDepth--;
			if (transactionDepth > 0) {
				return;
			}
			SqliteTransaction finished = transaction;
			transaction = null;
			try {
				finished.Commit();
			} catch (Microsoft.Data.Sqlite.SqliteException e) {
				throw new SqliteException(e.Message);
			} finally {
				finished.Dispose();
				releaseConnection(connection);
			}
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
		lock (syncRoot) {
			if (transactionDepth == 0) {
				return;
			}
			transactionDepth = 0;
			SqliteTransaction finished = transaction;
			transaction = null;
			try {
				finished.Rollback();
			} catch (Microsoft.Data.Sqlite.SqliteException e) {
				throw new SqliteException(e.Message);
			} finally {
				finished.Dispose();
				releaseConnection(connection);
			}
		}
	}

	/// <summary>
	/// Keeps one connection open across the following calls until the matching
	/// LongConnectionEnd. Calls may nest.
	/// </summary>
	public void LongConnectionStart()
	{
		lock (syncRoot) {
			acquireConnection();
			longConnectionDepth++;
		}
	}

	/// <summary>
	/// Ends one level of a long connection. The connection is closed when no long connection and
	/// no transaction is left open. Without an open long connection it does nothing.
	/// </summary>
	public void LongConnectionEnd()
	{
		lock (syncRoot) {
			if (longConnectionDepth == 0) {
				return;
			}
			longConnectionDepth--;
			releaseConnection(connection);
		}
	}
	#endregion

	#region helpers
	/// <summary>
	/// Returns the open connection, opening one (and the folder, if missing) when none is open.
	/// </summary>
	private SqliteConnection acquireConnection()
	{
		if (connection != null) {
			return connection;
		}
		string folder = Application.persistentDataPath;
		if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder)) {
			Directory.CreateDirectory(folder);
		}
		SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
		builder.DataSource = Path.Combine(folder ?? string.Empty, dbName);
		builder.Mode = SqliteOpenMode.ReadWriteCreate;
		// No pooling: closing really closes the file, as the game expects when it deletes or
		// replaces it, and when tests switch folders.
		builder.Pooling = false;
		// Left off on purpose: the game deletes Match rows before the rows that reference them.
		builder.ForeignKeys = false;
		SqliteConnection conn = new SqliteConnection(builder.ToString());
		try {
			conn.Open();
		} catch (Microsoft.Data.Sqlite.SqliteException e) {
			conn.Dispose();
			throw new SqliteException(e.Message);
		}
		connection = conn;
		return conn;
	}

	/// <summary>
	/// Closes the connection unless a transaction or a long connection still needs it.
	/// </summary>
	private void releaseConnection(SqliteConnection conn)
	{
		if (conn == null || transactionDepth > 0 || longConnectionDepth > 0) {
			return;
		}
		if (connection == conn) {
			connection = null;
		}
		conn.Dispose();
	}

	private SqliteCommand createCommand(SqliteConnection conn, string query, object[] args)
	{
		SqliteCommand command = conn.CreateCommand();
		command.CommandText = query;
		command.Transaction = transaction;
		if (args != null) {
			for (int i = 0; i < args.Length; i++) {
				command.Parameters.AddWithValue("@p" + i, toSqlValue(args[i]));
			}
		}
		return command;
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
		if (value == null || value is DBNull) {
			return null;
		}
		if (value is long) {
			return unchecked((int)(long)value);
		}
		return value;
	}
	#endregion
}
