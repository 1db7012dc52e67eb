using System;
using System.IO;
using UnityEngine;

// What Unity would load from the project's assets: settings, the root scene object and its views.
public static class Scene
{
	public static GameObject Root;

	// Folder holding start/Start.csproj, found from the current directory or the program's folder.
	public static string RepoRoot()
	{
		foreach (string from in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
		{
			for (DirectoryInfo d = new DirectoryInfo(from); d != null; d = d.Parent)
			{
				if (File.Exists(Path.Combine(d.FullName, "start", "Start.csproj")))
				{
					return d.FullName;
				}
			}
		}
		throw new DirectoryNotFoundException("no start/Start.csproj above " + Directory.GetCurrentDirectory());
	}

	// Project settings: the layer names and input axes that the code asks for.
	public static void Settings()
	{
		string[] layers = { "TrainMdl", "LongScene", "LongScene1P", "LongScene2P", "BlindScene", "EffectCam",
			"EffectCamLong", "RGBLayer", "LightFlash2D2P", "RailRef2P", "Rain", "WindowRainObj" };
		LayerMask.SetLayerName(0, "Default");
		LayerMask.SetLayerName(1, "TransparentFX");
		LayerMask.SetLayerName(2, "Ignore Raycast");
		LayerMask.SetLayerName(4, "Water");
		LayerMask.SetLayerName(5, "UI");
		for (int i = 0; i < layers.Length; i++)
		{
			LayerMask.SetLayerName(8 + i, layers[i]);
		}
		string[] axes = { "DPad_XAxis", "DPad_YAxis", "L_XAxis", "L_YAxis", "R_XAxis", "R_YAxis", "L_R_Tri", "MouseX", "MouseY", "Mouse ScrollWheel" };
		foreach (string a in axes)
		{
			Input.DefineAxis(a);
		}
	}

	// The scene: the root object and what the scene wires into it.
	public static void Build()
	{
		Root = new GameObject("GameMgr");
		GameScene.Build();
	}
}
