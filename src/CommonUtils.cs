using System;

/// <summary>
/// Shared helpers: random numbers and string truncation.
/// </summary>
public static class CommonUtils {

	private static Random random = new Random();

	/// <summary>
	/// A random int from 0 up to max - 1.
	/// </summary>
	public static int getNextRandomInt(int max) {
		return random.Next(max);
	}

	/// <summary>
	/// A random int from min up to max - 1.
	/// </summary>
	public static int getNextRandomInt(int min, int max) {
		return random.Next(min, max);
	}

	public static double getNextRandomDouble() {
		return random.NextDouble();
	}

	/// <summary>
	/// Cuts the string to maxLength characters; a shorter string is returned as it is.
	/// </summary>
	public static string truncate(string s, int maxLength) {
		return s.Length <= maxLength ? s : s.Substring(0, maxLength);
	}
}
