/*
 * Copies the repository's game/InGameData tree into a new temporary directory, then runs Start.dll
 * under dotnet with GAME_DIR set to that directory, piping commands in and capturing both outputs.
 * The copy lives as long as the instance, so files the game writes in one Run are read by the
 * next.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

// Runs the start (Start.dll) in a fresh copy of game/ with commands on standard input.
public class Game
{
	public string Dir;
	public string Out = "";
	public string Err = "";
	// Extra environment for the start (e.g. http_proxy).
	public System.Collections.Generic.Dictionary<string, string> Env = new System.Collections.Generic.Dictionary<string, string>();

	public Game()
	{
		Dir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		// The Guid-named directory is new, so File.Copy without overwrite meets no existing file.
		Copy(Path.Combine(Repo(), "game", "InGameData"), Path.Combine(Dir, "InGameData"));
	}

	static string Repo([CallerFilePath] string path = "")
	{
		// CallerFilePath is this source file, tests/Game.cs; two parent directories up is the
		// repository root.
		return Path.GetDirectoryName(Path.GetDirectoryName(path));
	}

	static void Copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string f in Directory.GetFiles(from))
		{
			System.IO.File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
		}
		foreach (string d in Directory.GetDirectories(from))
		{
			Copy(d, Path.Combine(to, Path.GetFileName(d)));
		}
	}

	// Runs the commands (one per line) to the end; returns standard output.
	public string Run(string commands)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Start.dll"));
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.RedirectStandardError = true;
		info.Environment["GAME_DIR"] = Dir;
		foreach (var e in Env)
		{
			info.Environment[e.Key] = e.Value;
		}
		using (Process p = Process.Start(info))
		{
			// Stderr drains in the background while stdout is read, so neither pipe fills and
			// stalls the process.
			var err = p.StandardError.ReadToEndAsync();
			// Carriage returns are dropped, and a final quit ends the run even when the commands
			// do not.
			p.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
			p.StandardInput.Close();
			Out = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			Err = err.Result;
		}
		return Out;
	}

	public string File(string name)
	{
		return Path.Combine(Dir, name);
	}
}
