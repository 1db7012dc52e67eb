using System;
using System.IO;

// dotnet run --project start [-- FILE]: builds the scene and runs frames with commands from FILE or standard input.
public static class Program
{
	public static int Main(string[] args)
	{
		Runner.Setup();
		if (args.Length > 0)
		{
			using (StreamReader file = File.OpenText(args[0]))
			{
				Runner.Run(file, Console.Out);
			}
		}
		else if (Console.IsInputRedirected)
		{
			Runner.Run(Console.In, Console.Out);
		}
		else
		{
			Runner.RunRealtime(Console.In, Console.Out);
		}
		return 0;
	}
}
