using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using XInputDotNetPure;

// The command loop of the start (see DESIGN.md "The start"); tests drive the game through it too.
public static class Runner
{
	public static TextWriter Out = Console.Out;
	static bool mSetup;
	static bool mQuit;
	static int mFrames;
	static string mLastScreen = "";

	// Data path, settings and scene; once per process.
	public static void Setup()
	{
		// Only the first call does anything.
		if (mSetup)
		{
			return;
		}
		mSetup = true;
		// GAME_DIR: another install folder (tests run in a copy of game/)
		string game = Environment.GetEnvironmentVariable("GAME_DIR") ?? Path.Combine(Scene.RepoRoot(), "game");
		Directory.CreateDirectory(Path.Combine(game, "Game_Data"));
		Application.dataPath = Path.Combine(game, "Game_Data");
		Scene.Settings();
		Scene.Build();
	}

	public static bool Stopped
	{
		get { return mQuit || Application.IsQuitRequested; }
	}

	// Piped input: only the frames that commands ask for.
	public static void Run(TextReader input, TextWriter output)
	{
		Out = output;
		mQuit = false;
		string line;
		while (!Stopped && (line = input.ReadLine()) != null)
		{
			TryExec(line);
		}
	}

	// At a terminal: frames also run at 60 per second while no line is typed.
	public static void RunRealtime(TextReader input, TextWriter output)
	{
		Out = output;
		mQuit = false;
		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string l;
			while ((l = input.ReadLine()) != null)
			{
				lines.Add(l);
			}
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();
		Stopwatch clock = Stopwatch.StartNew();
		double next = 0;
		while (!Stopped)
		{
			string line;
			// Wait for a line only until the next frame is due.
			int wait = (int)Math.Max(0, next - clock.Elapsed.TotalMilliseconds);
			if (lines.TryTake(out line, wait))
			{
				TryExec(line);
				continue;
			}
			// Once input is closed and every queued line has run, the loop ends.
			if (lines.IsCompleted)
			{
				break;
			}
			Frame();
			// Frames are 1000/60 ms apart. The schedule never lags more than 100 ms, so after a
			// slow command about six frames catch up, not hundreds.
			next = Math.Max(next + 1000.0 / 60.0, clock.Elapsed.TotalMilliseconds - 100);
		}
	}

	static void TryExec(string line)
	{
		try
		{
			Exec(line);
		}
		catch (Exception ex)
		{
			// A reflective call wraps the thrown exception. Unwrapping it shows the real message.
			if (ex is TargetInvocationException && ex.InnerException != null)
			{
				ex = ex.InnerException;
			}
			Out.WriteLine("error: " + line.Trim() + ": " + ex.Message);
		}
	}

	// One frame, and the screen whenever it changed (checked every 30 frames).
	public static void Frame()
	{
		EngineLoop.Frame();
		// At 60 frames per second the screen is compared about twice a second, and printed only
		// when it changed.
		if (++mFrames % 30 == 0)
		{
			string s = Screen();
			if (s != mLastScreen)
			{
				mLastScreen = s;
				PrintScreen(s);
			}
		}
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n && !Stopped; i++)
		{
			Frame();
		}
	}

	static void PrintScreen(string s)
	{
		Out.WriteLine("-- screen, frame " + EngineLoop.FrameCount + " --");
		Out.Write(s);
		Out.Flush();
	}

	// Runs one command line; throws ArgumentException on a bad one.
	public static void Exec(string command)
	{
		// Words are split on any whitespace. A line that is empty or starts with '#' does nothing.
		string[] a = command.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#"))
		{
			return;
		}
		switch (a[0])
		{
			case "wait":
				Frames(Int(a, 1, 1));
				break;
			case "press":
				{
					// The key is held for N frames (1 by default), then left up for one frame, so
					// two presses in a row each give a fresh key-down.
					KeyCode k = Key(a[1]);
					Input.SetKey(k, true);
					Frames(Int(a, 2, 1));
					Input.SetKey(k, false);
					Frames(1);
				}
				break;
			case "hold":
				Input.SetKey(Key(a[1]), true);
				break;
			case "release":
				Input.SetKey(Key(a[1]), false);
				break;
			case "axis":
				// The axis name is every word but the last, so "axis Mouse X 0.5" sets "Mouse X"
				// to 0.5.
				Input.SetAxis(string.Join(" ", a, 1, a.Length - 2), float.Parse(a[a.Length - 1], CultureInfo.InvariantCulture));
				break;
			case "pad":
				Pad(a);
				break;
			case "unpad":
				GamePad.Unplug(Int(a, 1, 0));
				break;
			case "click":
				{
					GameObject go = Clickable(a);
					// The events go in NGUI's order: hover, press down, press up, click.
					Send(go, "OnHover", true);
					Send(go, "OnPress", true);
					Send(go, "OnPress", false);
					Send(go, "OnClick", null);
				}
				break;
			case "drag":
				{
					GameObject go = Clickable(a);
					Vector2 d = new Vector2(float.Parse(a[2], CultureInfo.InvariantCulture), float.Parse(a[3], CultureInfo.InvariantCulture));
					Send(go, "OnPress", true);
					Send(go, "OnDrag", d);
					Send(go, "OnPress", false);
				}
				break;
			case "button":
				Button(Find(a[1]), string.Join(" ", a, 2, a.Length - 2));
				break;
			case "set":
				// The value is the rest of the line and may contain spaces.
				Inspector.Set(a[1], a[2], string.Join(" ", a, 3, a.Length - 3));
				break;
			case "field":
				Out.WriteLine(a[1] + "." + a[2] + " = " + Inspector.Field(a[1], a[2]));
				break;
			case "screen":
				// Storing it here keeps the next 30-frame check from printing the same screen
				// again.
				mLastScreen = Screen();
				PrintScreen(mLastScreen);
				break;
			case "quit":
				mQuit = true;
				break;
			default:
				throw new ArgumentException("unknown command");
		}
		Out.Flush();
	}

	static int Int(string[] a, int i, int def)
	{
		return a.Length > i ? int.Parse(a[i], CultureInfo.InvariantCulture) : def;
	}

	static KeyCode Key(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	// pad N [BUTTON [FRAMES]]: plug pad N (0-3) and press BUTTON (or LT/RT, the triggers) for FRAMES, then release it for one.
	static void Pad(string[] a)
	{
		int n = Int(a, 1, 0);
		if (n < 0 || n > 3)
		{
			throw new ArgumentException("pad number is 0-3");
		}
		GamePad.Plug(n);
		if (a.Length < 3)
		{
			return;
		}
		string b = a[2];
		bool trigger = b == "LT" || b == "RT";
		if (trigger)
		{
			// Full depth is above the pad's half-depth threshold, and 0 releases the trigger.
			GamePad.SetTrigger(n, b == "RT", 1f);
		}
		else
		{
			GamePad.SetButton(n, b, true);
		}
		Frames(Int(a, 3, 1));
		if (trigger)
		{
			GamePad.SetTrigger(n, b == "RT", 0f);
		}
		else
		{
			GamePad.SetButton(n, b, false);
		}
		// One released frame lets a following press register as new.
		Frames(1);
	}

	static void Send(GameObject go, string method, object arg)
	{
		EngineLoop.Send(go.transform, method, arg);
	}

	static GameObject Clickable(string[] a)
	{
		GameObject go = Find(a[1]);
		if (!go.activeInHierarchy)
		{
			throw new ArgumentException(a[1] + " is not active");
		}
		return go;
	}

	// An inspector button: a [Button(function, label, args)] field names the method; else a public method NAME.
	static void Button(GameObject go, string name)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			// The walk stops before MonoBehaviour, so only the game's own classes are searched.
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					foreach (object attr in f.GetCustomAttributes(false))
					{
						// The attribute is matched by its type name and read through its Function,
						// Name and Parameters properties. Null Parameters means no arguments.
						if (attr.GetType().Name != "ButtonAttribute")
						{
							continue;
						}
						string fn = (string)attr.GetType().GetProperty("Function").GetValue(attr);
						string label = (string)attr.GetType().GetProperty("Name").GetValue(attr);
						object[] args = (object[])attr.GetType().GetProperty("Parameters").GetValue(attr) ?? new object[0];
						if (fn == name || label == name)
						{
							Call(mb, fn, args);
							return;
						}
					}
				}
			}
		}
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			// The fallback is a public instance method that takes no parameters.
			MethodInfo m = mb.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
			if (m != null)
			{
				m.Invoke(mb, null);
				return;
			}
		}
		throw new ArgumentException("no button or public method " + name + " on " + go.name);
	}

	static void Call(MonoBehaviour mb, string fn, object[] args)
	{
		for (Type t = mb.GetType(); t != null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// The first method with that name and argument count wins, searching the most
				// derived class first.
				if (m.Name == fn && m.GetParameters().Length == args.Length)
				{
					m.Invoke(m.IsStatic ? null : mb, args);
					return;
				}
			}
		}
		throw new MissingMethodException(mb.GetType().Name, fn);
	}

	// Root objects of the scene, in creation order.
	static List<Transform> Roots()
	{
		// The order is whatever AllComponents yields. Find and Screen depend on it.
		List<Transform> roots = new List<Transform>();
		foreach (Transform t in EngineLoop.AllComponents<Transform>())
		{
			if (t.parent == null)
			{
				roots.Add(t);
			}
		}
		return roots;
	}

	// Every object, depth first from each root.
	static List<Transform> All()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform r in Roots())
		{
			AddTree(r, list);
		}
		return list;
	}

	static void AddTree(Transform t, List<Transform> list)
	{
		list.Add(t);
		for (int i = 0; i < t.childCount; i++)
		{
			AddTree(t.GetChild(i), list);
		}
	}

	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	// A full path from a root, else an object whose name or path ends with PATH (active ones first).
	public static GameObject Find(string path)
	{
		List<Transform> all = All();
		Transform found = null;
		foreach (Transform t in all)
		{
			string p = PathOf(t);
			// An exact path returns at once.
			if (p == path)
			{
				return t.gameObject;
			}
			// A suffix must start at a '/', so "Label" does not match "SubLabel". The first match
			// is kept unless it is inactive and a later one is active. A root matches only by
			// exact name.
			if (p.EndsWith("/" + path) && (found == null || (!found.gameObject.activeInHierarchy && t.gameObject.activeInHierarchy)))
			{
				found = t;
			}
		}
		if (found == null)
		{
			throw new ArgumentException("no object " + path);
		}
		return found.gameObject;
	}

	/// <summary>
	/// This strips NGUI codes: [rrggbb], [rrggbbaa], [-], [b]/[i]/[u]/[s]/[c] and their closings,
	/// [sub], [sup] and [url=...].
	/// </summary>
	static readonly Regex mEncoding = new Regex(@"\[([0-9A-Fa-f]{6}|[0-9A-Fa-f]{8}|-|/?[biusc]|/?sub|/?sup|url=[^\]]*|/url)\]");

	// Every visible label as "path: text", one per line (NGUI's colour and style codes removed).
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (Transform t in All())
		{
			if (!t.gameObject.activeInHierarchy)
			{
				continue;
			}
			foreach (UILabel label in t.GetComponents<UILabel>())
			{
				if (!label.enabled || string.IsNullOrEmpty(label.text) || FinalAlpha(label) <= 0f)
				{
					continue;
				}
				// Line breaks become "\n" so each label stays on one output line.
				string text = mEncoding.Replace(label.text, "").Replace("\r", "").Replace("\n", "\\n");
				sb.Append(PathOf(t)).Append(": ").Append(text).Append('\n');
			}
		}
		return sb.ToString();
	}

	// The label's alpha times that of the nearest UIRect (widget or panel) on each parent object.
	static float FinalAlpha(UILabel label)
	{
		float a = label.alpha;
		// Stops as soon as the alpha reaches 0. Only one UIRect is taken per object: a 0.5 label
		// under a 0.5 panel gives 0.25.
		for (Transform p = label.transform.parent; p != null && a > 0f; p = p.parent)
		{
			UIRect r = p.GetComponent<UIRect>();
			if (r == null)
			{
				continue;
			}
			// A disabled panel hides everything under it.
			if (!r.enabled && r is UIPanel)
			{
				return 0f;
			}
			a *= r.alpha;
		}
		return a;
	}
}
