using UnityEngine;

public static class ConsoleProDebug
{
	// override the normal Debug.Log to allow filtering by tagging with tags

	public static void Clear()
	{
	}
	
	// Logs a message and labels it with the passed in filter name, so filtering by that string will show the message
	public static void LogToFilter( string inLog, string inFilterName)
	{
		// The CPAPI line after the message tags it with the filter name; the message text itself
		// is unchanged.
		Debug.Log(inLog + "\nCPAPI:{\"cmd\":\"Filter\" \"name\":\"" + inFilterName + "\"}");
	}

	/// <summary>
	/// Logs the pair and tags it as a watch entry under inName.
	/// </summary>
	public static void Watch( string inName, string inValue )
	{
		Debug.Log(inName + " : " + inValue + "\nCPAPI:{\"cmd\":\"Watch\" \"name\":\"" + inName + "\"}" );
	}
}
