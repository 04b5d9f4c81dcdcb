using System;
using System.Collections.Generic;

/// <summary>
/// One row of the game's DataTable, keyed by the column names of the query result.
/// </summary>
public class DataRow : Dictionary<string, object>
{
	/// <summary>
	/// Gets or sets the value of a column. Reading a column that is not in the row gives null,
	/// like a NULL value does. Setting a column that is already there overwrites it, so when a
	/// result has the same column name twice the later value wins.
	/// </summary>
	/// <param name="column">Column name, case-sensitive, exactly as SQLite returned it.</param>
	new public object this[string column]
	{
		get {
			object value;
			TryGetValue(column, out value);
			return value;
		}
		set {
			base[column] = value;
		}
	}
}
