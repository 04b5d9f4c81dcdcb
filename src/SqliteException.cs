using System;

/// <summary>
/// A class to represent an sqlite exception.
/// </summary>
public class SqliteException : Exception
{
	/// <summary>
	/// Holds only a message; no SQLite result code travels with it.
	/// </summary>
	public SqliteException(string message) : base(message) {}
}
