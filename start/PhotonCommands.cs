using System;
using System.Globalization;

// The stand-in cloud's command: another player's room appears in the lobby's room list.
public static class PhotonCommands
{
	// room NAME MAP MODE PLAYERS MAX, e.g. "room Room1234 Factory TDM 3 8".
	[Command("room")]
	static void Room(string rest)
	{
		var a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length != 5) Console.WriteLine("Error: usage: room NAME MAP MODE PLAYERS MAX");
		else if (!PhotonCloud.AddRoom(a[0], a[1], a[2], int.Parse(a[3], CultureInfo.InvariantCulture), int.Parse(a[4], CultureInfo.InvariantCulture)))
			Console.WriteLine("Error: a room named " + a[0] + " already exists");
	}
}
