using System;
using System.Collections.Generic;

/// <summary>
/// Represents a simple, in-memory database table.
/// </summary>
public class DataTable
{
	public DataTable()
	{
		Columns = new List<string>();
		Rows = new List<DataRow>();
	}
	/// <summary>
	/// Gets or sets the columns for the table.
	/// </summary>
	/// <value>The columns.</value>
	public List<String> Columns { get; set; }
	/// <summary>
	/// Gets or sets the rows of the table.
	/// </summary>
	/// <value>The rows.</value>
	public List<DataRow> Rows { get; set; }
	/// <summary>
	/// Returns the row by number
	/// </summary>
	/// <param name="row">Row.</param>
	public DataRow this[int row]
	{

		get{
			// A row number outside 0..Rows.Count-1 throws from the list indexer.
			return Rows[row];
		}
	}

	/// <summary>
	/// Appends a new row with the given values to the End of the table.
	/// </summary>
	/// <param name="values"></param>
	public void AddRow(object[] values)
	{
		// Values are matched to columns by position, so value i goes under Columns[i]. A count
		// mismatch throws before any row is built, so no partial row is ever added.
		if (values.Length != Columns.Count)
		{
			throw new IndexOutOfRangeException("The number of values in the row must match the number of column");
		}

		DataRow newRow = new DataRow();
		for (int i = 0; i < values.Length; i++)
		{
			newRow[Columns[i]] = values[i];
		}
		Rows.Add(newRow);
	}
}
