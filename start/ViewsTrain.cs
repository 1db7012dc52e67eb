using UnityEngine;
using static GameScene;

// The train models: bundle "mdl/<name>" holding the view <name>, for the trains that ship.
public static partial class Views
{
	static void Trains()
	{
		foreach (string org in new string[] { "H2000", "E233", "Deki" })
		{
			Mdl(View<TrainOrg>(org));
			Mdl(View<TrainBody>(org + "_Body"));
			TrainBodyData mdl = org == "Deki" ? Deki() : View<TrainBodyData>(org + "_Mdl");
			Mdl(mdl);
			if (org != "Deki")
			{
				mdl.AssetNameList.Add("tex_" + org.ToLower());	// its body colour textures
				Mdl(WireArray(View<PantaData>(org + "_Panta"), "PantaPos", 1));
			}
		}
		Mdl(View<TrainTrack>("Track"));
		Mdl(View<TrackMdlData>("TrackMdl"));
		Mdl(View<TrackMdlData>("TrackMdlLow"));
	}

	// DekiBody reads its parts, six outside-light materials, two tail lights and three meters.
	static DekiBody Deki()
	{
		DekiBody d = WireArray(WireArray(WireArray(Fill(View<DekiBody>("Deki_Mdl")), "OutLightMat", 6), "TailLight", 2), "MeterList", 3);
		d.LightEmission = new Color[6];
		return d;
	}

	static void Mdl(Component c)
	{
		AssetBundle.RegisterView("mdl/" + c.name + "/" + c.name, c.gameObject);
	}
}
