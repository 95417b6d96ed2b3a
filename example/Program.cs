using System;
using UnityEngine;

/// <summary>
/// The start: dotnet run --project example -- AIRCRAFT [Name=value ...] [keys], then a frame a line
/// of touches and keys on standard input.
/// </summary>
public static class Program
{
	public static int Main (string[] args)
	{
		if (args.Length == 0 || Array.IndexOf(Scene.aircraftNames, args[0]) < 0)
		{
			Console.WriteLine("AIRCRAFT is one of: " + string.Join(", ", Scene.aircraftNames));
			return 1;
		}
		try
		{
			bool keys = false;
			for (int i = 1; i < args.Length; i++)
			{
				if (args[i] == "keys")
				{
					keys = true;
					continue;
				}
				// The settings a player saves in the menu.
				string[] setting = args[i].Split('=');
				PlayerPrefs.SetInt(setting[0], int.Parse(setting[1]));
			}
			Scene scene = new Scene(args[0], keys);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string report = scene.Frame(line);
				if (report == null)
				{
					Console.WriteLine("level 0 loaded");
					return 0;
				}
				Console.WriteLine(report);
			}
			foreach (string part in scene.Parts())
			{
				Console.WriteLine(part);
			}
			return 0;
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			Console.Error.WriteLine(e.Message);
			return 2;
		}
	}
}
