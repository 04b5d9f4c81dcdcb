/*
 * Pairs a heading with a text; both are set at construction and can be replaced later.
 */
using UnityEngine;

public class NewsItemText {

	private string heading;
	private string text;
	public NewsItemText(string heading, string text)
	{
		this.heading = heading;
		this.text = text;
	}

	public string Heading
	{
		get { return this.heading; }
		set { this.heading = value; }
	}
	
	public string Text
	{
		get { return this.text; }
		set { this.text = value; }
	}
}
