using System;
using System.Globalization;

/// <summary>
/// The start: the main menu, then the commands on standard input, one a line, until quit or the end
/// of input.
/// </summary>
public static class Program
{
	public static void Main()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-US");
		var host = new GameHost();
		string line;
		while ((line = Console.ReadLine()) != null && host.Execute(line)) { }
		if (line == null) host.Quit();
	}
}
