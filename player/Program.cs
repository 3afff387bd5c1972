// The player program: starts Home and reads one command a line from standard input.
using System;

public static class Program
{
	public static void Main()
	{
		Session.Start();
		Console.WriteLine(Session.Do("texts"));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			string output = Session.Do(line);
			if (output != "") Console.WriteLine(output);
		}
	}
}
