using System;
using System.Collections.Generic;
using UnityEngine;

// The OnGUI commands: press a button by its text (in a frame of its own, so the frame after shows the result), type into the next text field, show the last pass.
public static class GuiCommands
{
	[Command("gui")]
	static void Press(string text)
	{
		if (GUI.drawn == null) EngineHost.Frame();
		if (GUI.drawn.Contains("button: " + text))
		{
			GUI.chosenButton = text;
			EngineHost.Frame();
		}
		else Console.WriteLine(GUI.drawn.Contains("button: " + text + " (disabled)") ? "Error: the OnGUI button '" + text + "' is disabled" : "Error: no OnGUI button '" + text + "' was drawn");
	}

	[Command("type")]
	static void Type(string text) => GUI.typed = text;

	[Show]
	static IEnumerable<string> Drawn() => GUI.drawn ?? new List<string>();
}
