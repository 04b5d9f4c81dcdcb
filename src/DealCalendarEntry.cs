using UnityEngine;
using System;

/// <summary>
/// Specifies a historical event which dictates what type of
/// On Deal effect could occur.
/// </summary>
public class DealCalendarEntry {

	/// <summary>
	/// Plain data holder; its fields are filled in by the caller.
	/// </summary>
	public DateTime deal_start_date;
	public string deal_name;
	public string deal_title;

	public DealCalendarEntry() {

	}



}
