using UnityEngine;
using static GameScene;

// The train models: bundle "mdl/<name>" holding the view <name>, for every train the game names.
public static partial class Views
{
	static void Trains()
	{
		for (Define.eOrg o = 0; o < Define.eOrg.MAX; o++)
		{
			string org = o.ToString();
			Mdl(View<TrainOrg>(org));
			Mdl(View<TrainBody>(org + "_Body"));
			TrainBodyData mdl = org == "Deki" ? Deki() : View<TrainBodyData>(org + "_Mdl");
			if (org == "Mu2000")
			{
				Wire(mdl, "FrontDoorT");	// the front door the door scripts open
			}
			Mdl(mdl);
			if (org != "Deki")
			{
				mdl.AssetNameList.Add(org == "E233" ? "tex_e233" : "tex_h2000");	// its body colour textures (the others share H2000's blanks)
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
