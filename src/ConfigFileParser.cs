/*
 * Collects key=value settings from a config file or the command-line arguments into the shared
 * static options dictionary, which callers read after calling Parse or ParseCommandLines; a later
 * line with the same key overwrites the earlier value. The ConfigStringTo helpers convert stored
 * strings, logging and returning false or 0 when conversion fails.
 */
using System; 
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public static class ConfigFileParser
{
	public static bool ConfigStringToBool(string s)
	{
        // Exact-case forms are matched first; other spellings such as TRUE fall through to
        // bool.Parse, which ignores case, and null or unparseable text yields false.
        if (s == "True" || s == "true")
            return true;
        else if (s == "False" || s == "false")
            return false;

        bool val = false;
		try {
			val = bool.Parse(s);
		}
		catch ( Exception ) {
			Debug.Log( " Unable to convert to boolean:" + s);
		}
		return val;
	}

	public static float ConfigStringToFloat(string s)
	{
		float val = 0f;
		try {
			// float.Parse uses the current culture, so the decimal separator accepted depends on
			// the machine's locale.
			val = float.Parse(s);
		}
		catch ( Exception ) {
			Debug.Log( " Unable to convert to float:" + s);
		}
		return val;
	}

	public static int ConfigStringToInt(string s)
	{
		int val = 0;
		try {
			val = int.Parse(s);
		}
		catch ( Exception ) {
			Debug.Log( " Unable to convert to int:" + s);
		}
		return val;
	}
	
	public static Dictionary<string,string> options = new Dictionary<string,string>();

	// Process URL=http://blah.jpg;  
	private static void ProcessLine(string line)
	{
		line.ToUpper();
        if (line == null) return;
		if (line.Length == 0) return;
		if (line.StartsWith("//")) return;
		// Only the text before the first and second '=' is used, so URL=a=b stores "a" under URL;
		// lines without '=' are ignored.
		string[] split = line.Split(new char[] {'='});
		if (split.Length < 2) return;
		split[0] = split[0].Trim();
		split[1] = split[1].Trim();
		// Quotes are removed anywhere in the value, then a trailing // comment is cut. Example:
		// Name = "x" // note stores x. A value that begins with // drops the line. The // of a URL
		// scheme such as http:// is kept.
		split[1] = split[1].Replace("\"","");
		int j = split[1].IndexOf("//");
		if (j >= 1 && split[1][j - 1] == ':') j = split[1].IndexOf("//", j + 2);
		if (j == 0) return;
		if (j >= 1) {
			split[1] = split[1].Substring(0,j);
			split[1] = split[1].Trim();
		}
		// Keys keep their case and are trimmed; a repeated key replaces the stored value.
		options[split[0]] = split[1];
	}

	public static void Parse(string ConfigFileName)
	{
		if (ConfigFileName!=null) {
			// The file must exist; File.ReadAllLines throws if it cannot be read, and nothing here
			// catches that.
			string[] lines = File.ReadAllLines(ConfigFileName);
			foreach (string l in lines) ProcessLine(l);
		}
	}

	public static void ParseCommandLines()
	{
		Debug.Log("ConfigFileParser.ParseCommandLines()");
		// The first argument is the program path; it is processed like the rest and stored only if
		// it contains '='.
		string[] lines = System.Environment.GetCommandLineArgs();
		foreach (string l in lines)
		{
			Debug.Log("ConfigFileParser.ParseCommandLines() arg=" + l);
			ProcessLine(l);
		}
	}

}
