using System;
using System.Collections.Generic;
using UnityEngine;

// The OnGUI commands: press a button by its text (the Nth of that text with a number; in a frame of its own, so the frame after shows the result), type into the next text field, show the last pass.
public static class GuiCommands
{
	// "gui TEXT N" presses the Nth button labelled TEXT, unless a button is labelled "TEXT N" itself.
	[Command("gui")]
	static void Press(string text)
	{
		if (GUI.drawn == null) EngineHost.Frame();
		int n = 1, i = text.LastIndexOf(' ');
		if (Buttons(text).Count == 0 && i > 0 && int.TryParse(text.Substring(i + 1), out int nth))
		{
			n = nth;
			text = text.Substring(0, i);
		}
		var buttons = Buttons(text);
		if (n < 1 || buttons.Count < n) Console.WriteLine("Error: no OnGUI button '" + text + "'" + (n != 1 ? " number " + n : "") + " was drawn");
		else if (buttons[n - 1] != "button: " + text) Console.WriteLine("Error: the OnGUI button '" + text + "' is disabled");
		else
		{
			GUI.chosenButton = text;
			GUI.chosenNumber = n;
			EngineHost.Frame();
		}
	}

	// The buttons labelled text in the last pass, enabled or not.
	static List<string> Buttons(string text) => GUI.drawn.FindAll(l => l == "button: " + text || l == "button: " + text + " (disabled)");

	[Command("type")]
	static void Type(string text) => GUI.typed = text;

	[Show]
	static IEnumerable<string> Drawn() => GUI.drawn ?? new List<string>();
}
