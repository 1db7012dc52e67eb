/*
 * Prepares an imported train or scenery model by setting layers and materials from tags in object
 * and material names. _Setup walks every MeshRenderer under Target. Renderers named [RW], [RS] or
 * [RM] get a fixed layer and a single assigned material. All other renderers keep their own
 * material slots, and each slot is swapped by substring match against the public Material fields.
 * Slots whose names match nothing keep their imported material. Nothing happens when Target is
 * null.
 */
using UnityEngine;


public class TrainFBXMgr : MonoBehaviour
{


	/// <summary>
	/// This class never reads the int itself; the attribute carries the method name _Setup and a
	/// label.
	/// </summary>
	[Button("_Setup", "セットアップ")]
	public int _setup;

	public GameObject Target;

	public Material RM_BlueMask;
	public Material RS_RainWndStencil;
	public Material RW_RainWnd;

	public Material Grass;
	public Material DactBG;
	public Material DactMetal;
	public Material DactHall1;
	public Material DactHall2;
	public Material DactHall3;
	public Material MountGray;
	public Material MountLGray;
	public Material MountWave;

	public Material Silver0;
	public Material Silver1;
	public Material Silver2;
	public Material Silver3;
	public Material Silver4;

	public Material Body0;
	public Material Body1;
	public Material Body2;
	public Material Body3;
	public Material Body4;
	public Material Body5;
	public Material Body6;

	public Material Win0;
	public Material Win1;
	public Material Win2;
	public Material Win3;
	public Material Win4;

	public Material InFlash;
	public Material InFlashWnd;
	public Material InFlashAlpha;
	public Material LightFlash;

	public Material MatBK;
	public Material IronGray;
	public Material IronBK;
	public Material WiperBK;
	public Material WiperSilver;
	public Material GomBK;
	public Material GomGray;

	public Material DriverBox;
	public Material SpringMat;
	public Material InMat;
	public Material InFrame;

	public Material PantaGray;
	public Material PantaIron;
	public Material PantaSpring;
	public Material PantaSilver;
	public Material PantaWhite;
	public Material PantaGaishi;
	public Material PantaHall;

	void _Setup()
	{
		if ( Target == null ) {
			return;
		}

		// GetComponentsInChildren returns Target's own renderer as well as those of its
		// descendants.
		MeshRenderer[] renderers = Target.transform.GetComponentsInChildren<MeshRenderer>();

		bool in_frame;
		for( int i = 0; i < renderers.Length; i ++ ) {
			in_frame = false;
			// Renderer-name tags are tested in the order [RW], [RS], [RM], so a name with several
			// tags takes the first match. These three tags assign one material and skip the
			// per-slot mapping.
			if( renderers[i].name.Contains( "[RW]" ) ) {
				int window_rain_layer = LayerMask.NameToLayer("WindowRainObj");
				renderers[i].gameObject.layer = window_rain_layer;
				renderers[i].material = RW_RainWnd;
			}
			else if( renderers[i].name.Contains( "[RS]" ) ) {
				// [RS] and [RM] share the RGBLayer layer and differ only in the material they get.
				int stencil_layer = LayerMask.NameToLayer( "RGBLayer" );
				renderers[i].gameObject.layer = stencil_layer;
				renderers[i].material = RS_RainWndStencil;
			}
			else if( renderers[i].name.Contains( "[RM]" ) ) {
				int rm_layer = LayerMask.NameToLayer("RGBLayer");
				renderers[i].gameObject.layer = rm_layer;
				renderers[i].material = RM_BlueMask;
			}
			else {
				// [OL] and [IL] renderers move to the LongScene layer and set in_frame. Setting
				// in_frame is the only way the flash-material branches below can apply; without
				// it, flash slots fall through to the later keys.
				if( renderers[i].name.Contains( "[OL]" ) || renderers[i].name.Contains( "[IL]" ) ) {
					int longscene_layer = LayerMask.NameToLayer("LongScene");
					renderers[i].gameObject.layer = longscene_layer;
					in_frame = true;
				}
				// sharedMaterials returns a copy of the array, so slot edits only take effect
				// through the assignment back after the loop.
				var materials = renderers[i].sharedMaterials;
				for ( int j = 0; j < materials.Length; j ++ ) {
					// The first matching substring wins, so order matters where one key contains
					// another. InFlashFrame is tested before InFlash; otherwise frame slots would
					// receive InFlash.
					if (materials[j].name.Contains("mount_gray")) {
						materials[j] = MountGray;
					}
					else if (materials[j].name.Contains("mount_lgray")) {
						materials[j] = MountLGray;
					}
					else if (materials[j].name.Contains("mount_wave")) {
						materials[j] = MountWave;
					}
					else if (materials[j].name.Contains("dact_bg")) {
						materials[j] = DactBG;
					}
					else if (materials[j].name.Contains("dact_hall1")) {
						materials[j] = DactHall1;
					}
					else if (materials[j].name.Contains("dact_hall2")) {
						materials[j] = DactHall2;
					}
					else if (materials[j].name.Contains("dact_hall3")) {
						materials[j] = DactHall3;
					}
					else if (materials[j].name.Contains("dact_metal")) {
						materials[j] = DactMetal;
					}
					else if (materials[j].name.Contains("FrontGrass")) {
						// FrontGrass also moves the whole renderer to the LongScene layer,
						// whatever its name tag.
						int longscene_layer = LayerMask.NameToLayer("LongScene");
						renderers[i].gameObject.layer = longscene_layer;
						materials[j] = Grass;
					}

                    else if (materials[j].name.Contains("InFlashFrame") & in_frame) {
						materials[j] = InFlashWnd;
					}
					else if (materials[j].name.Contains("InFlash") & in_frame) {
						materials[j] = InFlash;
					}
                    else if (materials[j].name.Contains("FlashIn_Alpha") & in_frame)
                    {
                        materials[j] = InFlashAlpha;
                    }
                    else if (materials[j].name.Contains("LightFlash") & in_frame) {
						materials[j] = LightFlash;
					}

                    else if (materials[j].name.Contains("MatBlack")) {
						materials[j] = MatBK;
					}
					else if (materials[j].name.Contains("IronGray")) {
						materials[j] = IronGray;
					}
					else if (materials[j].name.Contains("IronBK")) {
						materials[j] = IronBK;
					}
					else if (materials[j].name.Contains("WiperBK")) {
						materials[j] = WiperBK;
					}
					else if (materials[j].name.Contains("WiperSilver")) {
						materials[j] = WiperSilver;
					}
					else if (materials[j].name.Contains("GomBK")) {
						materials[j] = GomBK;
					}
					else if (materials[j].name.Contains("GomGray")) {
						materials[j] = GomGray;
					}

					else if (materials[j].name.Contains("DriverBox")) {
						materials[j] = DriverBox;
					}
					else if (materials[j].name.Contains("Spring")) {
						materials[j] = SpringMat;
					}
					else if (materials[j].name.Contains("[IN]")) {
						materials[j] = InMat;
					}
					else if (materials[j].name.Contains("[InWin]")) {
						materials[j] = InFrame;
					}

					else if (materials[j].name.Contains("[SIL0]")) {
						materials[j] = Silver0;
					}
					else if (materials[j].name.Contains("[SIL1]")) {
						materials[j] = Silver1;
					}
					else if (materials[j].name.Contains("[SIL2]")) {
						materials[j] = Silver2;
					}
					else if (materials[j].name.Contains("[SIL3]")) {
						materials[j] = Silver3;
					}
					else if (materials[j].name.Contains("[SIL4]")) {
						materials[j] = Silver4;
					}

					else if (materials[j].name.Contains("[BODY0]")) {
						materials[j] = Body0;
					}
					else if (materials[j].name.Contains("[BODY1]")) {
						materials[j] = Body1;
					}
					else if (materials[j].name.Contains("[BODY2]")) {
						materials[j] = Body2;
					}
					else if (materials[j].name.Contains("[BODY3]")) {
						materials[j] = Body3;
					}
					else if (materials[j].name.Contains("[BODY4]")) {
						materials[j] = Body4;
					}
					else if (materials[j].name.Contains("[BODY5]")) {
						materials[j] = Body5;
					}
					else if (materials[j].name.Contains("[BODY6]")) {
						materials[j] = Body6;
					}
					else if (materials[j].name.Contains("[FLAME0]")) {
						// Slots tagged [FLAME0] to [FLAME4] receive Win0 to Win4.
						materials[j] = Win0;
					}
					else if (materials[j].name.Contains("[FLAME1]")) {
						materials[j] = Win1;
					}
					else if (materials[j].name.Contains("[FLAME2]")) {
						materials[j] = Win2;
					}
					else if (materials[j].name.Contains("[FLAME3]")) {
						materials[j] = Win3;
					}
					else if (materials[j].name.Contains("[FLAME4]")) {
						materials[j] = Win4;
					}

					else if (materials[j].name.Contains("PantaGray")) {
						materials[j] = PantaGray;
					}
					else if (materials[j].name.Contains("PantaIron")) {
						materials[j] = PantaIron;
					}
					else if (materials[j].name.Contains("PantaSpring")) {
						materials[j] = PantaSpring;
					}
					else if (materials[j].name.Contains("PantaSilver")) {
						materials[j] = PantaSilver;
					}
					else if (materials[j].name.Contains("PantaWhite")) {
						materials[j] = PantaWhite;
					}
					else if (materials[j].name.Contains("PantaGaishi")) {
						materials[j] = PantaGaishi;
					}
					else if (materials[j].name.Contains("PantaHall")) {
						materials[j] = PantaHall;
					}
				}
				// Written back once per renderer, after every slot has been checked.
				renderers[i].sharedMaterials = materials;
			}
		}
	}
}
