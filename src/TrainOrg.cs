/*
 * Drives one train formation made of the TrainBody cars in BodyList, with speed, brake and flag
 * state shared through mBtlTrain. CreateInit loads the formation's table into OrgInfo, Init reads
 * it to set up colours, body links, cameras and brake steps, and InitPos lays the cars out one
 * behind another on the rails. Each frame StartUpdate clears and rebuilds the frame's flags, drift
 * and speed factors, then runs every body's start pass and then every body's update pass. The
 * input methods (SpeedAdd, Breake, BreakeSP, Speed and the CPU variants) push speed up or down
 * through mBtlTrain between those updates. The remaining methods pass lights, layers, sounds, lane
 * changes and jumps on to the bodies, mostly to all of them or to the top body.
 */
#pragma warning disable CS0108 // メンバーは継承されたメンバーを非表示にします。new キーワードがない

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds only per-formation state: the BodyList chain, the drift, lightning and one-wheel
/// interpolators, the camera-walk counters and the cached speed terms. Speed itself and most battle
/// flags live in mBtlTrain, so several of these methods are only meaningful after mBtlTrain and its
/// OrgInfo are assigned.
/// </summary>
public class TrainOrg : ClassBase
{
    /// <summary>
    /// Unity runs this before Init. It leaves the formation idle, because StartUpdate,
    /// LateUpdateProc and LateUpdateProc_Sync return early while IsCreateComp is false. It also
    /// builds the camera-shake sequence and resets the drift state.
    /// </summary>
    private void Awake()
    {
        this.IsCreateComp = false;
        // Index of the last car, for example 4 for a five-car formation. If BodyList is empty this
        // gives -1.
        this.m_BtmTrain = this.BodyList.Length - 1;
        // Creates four shake segments. The Set calls here and in Set_Sheake use indices 0 to 3, so
        // they must stay below this count.
        CamShake.Create(4);
        CamShake.Set(0, cInter.eInter.eAddSub, 0f, -0.5f, 2f);
        CamShake.Set(1, cInter.eInter.eAddSub, 0f, 0.3f, 2f);
        CamShake.Set(2, cInter.eInter.eAddSub, 0f, -0.3f, 2f);
        CamShake.Set(3, cInter.eInter.eAddSub, 0f, 0f, 3f);
        CamShake.SetLoop(false);
        CamShake.SetEnd();
        // Both drift multipliers start at 1. DriftAddPer and Drift2Per are multiplied into
        // now_speed_per and NowOutRun, so 1 leaves speed unchanged until a drift starts.
        this.InitDriftParam();
        // Scratch rail position reused by ChkLeft_Rail and ChkRight_Rail to save a body's target
        // rail while flags and neighbour drifts are set. Remove sets it back to null.
        this.to_rail_pos = new RailPos();
    }

    /// <summary>
    /// Destroying the component releases the bodies the same way an explicit Remove does.
    /// </summary>
    private void OnDestroy()
    {
        this.Remove();
    }

    /// <summary>
    /// Drops the rail-position buffer and asks each body to remove itself. After this, the
    /// lane-change paths that copy into to_rail_pos can no longer run.
    /// </summary>
    public void Remove()
    {
        this.to_rail_pos = null;
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].Remove();
        }
    }

    /// <summary>
    /// Called from Awake and InitPos, so every placement starts with neutral drift multipliers and
    /// no accumulated drift time.
    /// </summary>
    private void InitDriftParam()
    {
        // A value of 1 is neutral, because these interpolators multiply into speed. SetDrift and
        // the related setters later animate them away from 1.
        this.m_DriftAddPer.Set(1f);
        this.m_DriftAddFrame = 0f;
        this.m_Drift2Per.Set(1f);
    }

    /// <summary>
    /// Needs OrgInfo already loaded, which CreateInit does, because SearchBodyColor and the
    /// brake-count choice read OrgInfo.Org. It also needs at least one body, since BodyList[0]
    /// supplies the camera anchors.
    /// </summary>
    public void Init(int train_no, bool is_train_cam)
    {
        this.SearchBodyColor();
        this.TrainNo = train_no;
        // The museum camera is made only in a normal battle scene: no menu scene, not the opening,
        // not museum mode, and only when the caller asks for it. The null check stops a second
        // Init from creating a second camera.
        if (cGameMgr.Instance.mMenuSceneMgr == null && !cGameMgr.Instance.IsOP && !cGameMgr.Instance.IsMusiumMode() && this.mMusiumCamera == null && is_train_cam)
        {
            this.mMusiumCamera = cGameMgr.Instance.CreateObject("Prefab/MusiumCam", this.BodyList[0].NormCamPos).GetComponent<MusiumCamera>();
            this.mMusiumCamera.CreateMusium();
            // The same local offset (0, -3.5, -2) is applied again in CallCamUpdate when the
            // camera moves to another car, so the view keeps the same placement relative to
            // whichever car it sits on.
            this.mMusiumCamera.transform.localPosition = new Vector3(0f, -3.5f, -2f);
            this.mMusiumCamera.InitSet(this);
        }
        this.mOneOrgLength = 0f;
        // Each body after the first is linked to the one in front of it. MathLength runs before
        // BodyLength is read, so the sum uses freshly computed lengths.
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            if (i > 0)
            {
                this.BodyList[i].InitTrainBody(this, i, this.BodyList[i - 1]);
            }
            else
            {
                this.BodyList[i].InitTrainBody(this, i, null);
            }
            this.BodyList[i].SetSound(cGameMgr.Instance.SoundMgr.BtlSE_Hurange, cGameMgr.Instance.SoundMgr.BtlSE_Breake);
            this.BodyList[i].MathLength();
            this.BodyList[i].MathTrackLength();
            this.mOneOrgLength += this.BodyList[i].BodyLength;
            // Train 0 gets collision layer 10 and every other train gets 28. _ChangeBlind
            // reapplies the same rule, so both places must change together.
            if (this.TrainNo == 0)
            {
                this.BodyList[i].SetBodyColLayer(10);
            }
            else
            {
                this.BodyList[i].SetBodyColLayer(28);
            }
        }
        // Turns the sum into an average car length. For example, cars of 20, 20 and 18 give 58 / 3
        // ≈ 19.33, which GetOrgLength then multiplies by the number of running cars.
        this.mOneOrgLength /= (float)this.BodyList.Length;
        // Camera slots 0 and 2 both point at the normal camera position. Slot 4 is filled only
        // when a museum camera exists, and the array is handed to that camera only in that case.
        Transform[] cam_pos = new Transform[5];
        cam_pos[0] = this.BodyList[0].NormCamPos;
        cam_pos[1] = this.BodyList[0].BodyUpCam;
        cam_pos[2] = this.BodyList[0].NormCamPos;
        cam_pos[3] = this.BodyList[0].DriverCamPos;
        if (this.mMusiumCamera != null)
        {
            cam_pos[4] = this.mMusiumCamera.mMusiumCamera.FreeCamPos;
            this.mMusiumCamera.mMusiumCamera.CamPos = cam_pos;
        }
        // The E233 formation uses 8 normal and 9 emergency brake steps, and every other formation
        // uses 4 and 5. Breake and BreakeSP copy these into mBtlTrain.Break, and Breake scales its
        // braking force by that count.
        if (this.mBtlTrain.OrgInfo.Org == Define.eOrg.E233)
        {
            this.BreakeCnt = 8;
            this.SPBreakeCnt = 9;
        }
        else
        {
            this.BreakeCnt = 4;
            this.SPBreakeCnt = 5;
        }
        // Resets FitPer to its neutral value of 1 on every Init.
        this.SetFitPer(1f);
    }

    /// <summary>
    /// Must run before Init. It names the GameObject after the table file, adds a TrainOrgInfo
    /// component the first time, and loads the table, which fills the notch and org data that the
    /// rest of the class reads.
    /// </summary>
    public void CreateInit(string file_name)
    {
        base.name = file_name;
        if (this.mBtlTrain.OrgInfo == null)
        {
            this.mBtlTrain.OrgInfo = base.gameObject.AddComponent<TrainOrgInfo>();
        }
        this.mBtlTrain.OrgInfo.LoadTbl(file_name);
    }

    /// <summary>
    /// HurikoR and HurikoL clamp the top body's value to the range from minus this count to plus
    /// this count.
    /// </summary>
    public int GetMaxHuriko()
    {
        return this.mBtlTrain.OrgInfo.pNotch_Info.HurikoCnt;
    }

    public float GetHurikoAngle()
    {
        return this.mBtlTrain.OrgInfo.pNotch_Info.HurikoAngle;
    }

    /// <summary>
    /// Looks up the colour set for this formation kind, then makes the formation's own material
    /// copies. CreateOrgMat returns at once if the set is missing or the copies already exist.
    /// </summary>
    public void SearchBodyColor()
    {
        this.mBodyColor = MaterialMgr.Instance.SearchBodyColor(this.mBtlTrain.OrgInfo.Org);
        this.CreateOrgMat();
    }

    /// <summary>
    /// The index wraps: with 3 colours, 3 becomes 0 and -1 becomes 2, so callers can step by +1 or
    /// -1. Indices below -1 or above the count are only pulled back to the last or first entry by
    /// these two checks. With no colour set, only the index is stored.
    /// </summary>
    public void SetBodyColor(int body_color)
    {
        this.BodyColorIndex = body_color;
        if (this.mBodyColor == null)
        {
            return;
        }
        if (this.BodyColorIndex >= this.mBodyColor.ColorCnt)
        {
            this.BodyColorIndex = 0;
        }
        if (this.BodyColorIndex < 0)
        {
            this.BodyColorIndex = this.mBodyColor.ColorCnt - 1;
        }
        // For each owned material, finds its table by name and loads the chosen colour's texture
        // into both the main and the emission slots. Materials with no matching table keep their
        // textures.
        for (int i = 0; i < this.mOrgMat.Count; i++)
        {
            BodyMatTbl bodyMatTbl = this.mBodyColor.SearchBodyMatTbl(this.mOrgMat[i].name);
            if (bodyMatTbl != null)
            {
                this.mOrgMat[i].SetTexture(Define.Shader_MainTex, MaterialMgr.Instance.LoadTex(bodyMatTbl.mBodyTexList[this.BodyColorIndex].tex, FilterMode.Bilinear, TextureWrapMode.Clamp, true));
                this.mOrgMat[i].SetTexture(Define.Shader_EmissionMap, MaterialMgr.Instance.LoadTex(bodyMatTbl.mBodyTexList[this.BodyColorIndex].tex, FilterMode.Bilinear, TextureWrapMode.Clamp, true));
            }
        }
        // Puts the owned materials onto the meshes first, then lets each body's data apply its own
        // colour change for the same index.
        this.SetMeshMat();
        for (int j = 0; j < this.BodyList.Length; j++)
        {
            this.BodyList[j].mTrainBodyData.ChangeColor(this.BodyColorIndex);
        }
    }

    /// <summary>
    /// Runs only once per formation: a non-empty mOrgMat returns early. Each shared base material
    /// is instantiated, so texture changes in SetBodyColor affect only this train, and the copy
    /// takes the base name so later name lookups can match it.
    /// </summary>
    public void CreateOrgMat()
    {
        if (this.mBodyColor == null || this.mOrgMat.Count > 0)
        {
            return;
        }
        for (int i = 0; i < this.mBodyColor.mBodyMat.Count; i++)
        {
            // Skips names already copied, so a duplicate entry in the colour set yields one
            // material.
            Material material = this.SearchOrgMat(this.mBodyColor.mBodyMat[i].name);
            if (material == null)
            {
                Material base_mat = MaterialMgr.Instance.SearchCreateMat(this.mBodyColor.mBodyMat[i].name);
                material = cGameMgr.Instance.MgrInstantiate<Material>(base_mat);
                if (material != null)
                {
                    material.name = this.mBodyColor.mBodyMat[i].name;
                    this.mOrgMat.Add(material);
                }
                else
                {
                    // A failed instantiate is logged and skipped. That name then has no owned
                    // material, and SetBodyColor leaves its meshes untouched.
                    Debug.LogError("BodyColor Err!!");
                }
            }
        }
    }

    /// <summary>
    /// Swaps every mesh material slot whose name matches an owned material for that owned copy,
    /// then hands the slot array back to the renderer so the change takes effect. The outer loop is
    /// over owned materials, so each renderer is reassigned once per owned material.
    /// </summary>
    private void SetMeshMat()
    {
        for (int i = 0; i < this.mOrgMat.Count; i++)
        {
            for (int j = 0; j < this.BodyList.Length; j++)
            {
                // A body with no material data is logged and skipped. The other bodies still get
                // their materials.
                if (this.BodyList[j].mTrainBodyData.mBodyMat == null)
                {
                    Debug.LogError(this.BodyList[j].mTrainBodyData.name + "BodyMat Null!!");
                }
                else
                {
                    for (int k = 0; k < this.BodyList[j].mTrainBodyData.mBodyMat.MeshList.Count; k++)
                    {
                        for (int l = 0; l < this.BodyList[j].mTrainBodyData.mBodyMat.MeshList[k].mMatList.Length; l++)
                        {
                            // Empty slots are skipped. A match needs the slot's name to compare
                            // equal to the owned material's name.
                            if (this.BodyList[j].mTrainBodyData.mBodyMat.MeshList[k].mMatList[l] != null && this.mOrgMat[i].name.CompareTo(this.BodyList[j].mTrainBodyData.mBodyMat.MeshList[k].mMatList[l].name)==0)
                            {
                                this.BodyList[j].mTrainBodyData.mBodyMat.MeshList[k].mMatList[l] = this.mOrgMat[i];
                            }
                        }
                        // An exception from one renderer is logged with the body and mesh names,
                        // and the loops go on to the next mesh.
                        try
                        {
                            this.BodyList[j].mTrainBodyData.mBodyMat.MeshList[k].mRenderer.materials = this.BodyList[j].mTrainBodyData.mBodyMat.MeshList[k].mMatList;
                        }
                        catch (System.Exception ex)
                        {
                            Debug.LogError(ex.ToString() + " " + this.BodyList[j].name + " " + this.BodyList[j].mTrainBodyData.mBodyMat.MeshList[k].name + "MatNull!!!");
						}
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search by name. It returns null when nothing matches, which CreateOrgMat treats as
    /// "needs a copy".
    /// </summary>
    private Material SearchOrgMat(string mat_name)
    {
        for (int i = 0; i < this.mOrgMat.Count; i++)
        {
            if (this.mOrgMat[i].name.CompareTo(mat_name) == 0)
            {
                return this.mOrgMat[i];
            }
        }
        return null;
    }

    public void CreateTrainAura()
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].CreateTrainAura();
        }
    }

    public void SetTrainAura(float alpha, float t)
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].SetTrainAura(alpha, t);
        }
    }

    /// <summary>
    /// Works as a toggle on the scene's shared prefab: each call first moves it to the top body's
    /// offset, then hides it if it is shown and shows it if it is hidden. Nothing happens when the
    /// scene has no such prefab.
    /// </summary>
    public void SetFlagmentEffect()
    {
        if (cGameMgr.Instance.mSceneMgr.TQ5000FlagmentPrefab != null)
        {
            cGameMgr.Instance.InitTransform(this.BodyList[0].mTrainBodyData.BodyOffset, cGameMgr.Instance.mSceneMgr.TQ5000FlagmentPrefab.transform);
            if (cGameMgr.Instance.mSceneMgr.TQ5000FlagmentPrefab.gameObject.activeInHierarchy)
            {
                cGameMgr.Instance.mSceneMgr.TQ5000FlagmentPrefab.gameObject.SetActive(false);
                return;
            }
            cGameMgr.Instance.mSceneMgr.TQ5000FlagmentPrefab.gameObject.SetActive(true);
        }
    }

    public void SetFitPer(float per = 1f)
    {
        this.FitPer = per;
    }

    /// <summary>
    /// Tests bit 16384 of mBtlTrain's flags. StartUpdate, both late updates and the PlayerOrg
    /// hand-off in DriftAddPer and Drift2Per test the same bit.
    /// </summary>
    public bool IsSleep()
    {
        return this.mBtlTrain.ChkFlg(16384UL);
    }

    /// <summary>
    /// Runs only when the top body reports a rail index of 0 or more. It passes that rail's block
    /// number, the train number and the direction to the block manager.
    /// </summary>
    public void BlockCheck()
    {
        if (this.GetTopTrainBody().GetTopRail() >= 0)
        {
            cGameMgr.Instance.mRailMgr.mRailBlockMgr.ChangeBlock(this.TrainNo, this.Dir, cGameMgr.Instance.mRailMgr.GetRail(this.GetTopTrainBody().GetTopRail()).BlockNo, true, this.GetTopTrainBody().GetTopRail(), 1, 3);
        }
    }

    /// <summary>
    /// Walks the museum camera from car to car. toCamZ above 0 means the camera is ahead of the
    /// current car, and below minus the car length means it is past its back. The car length is
    /// computed on first use (the -1 sentinel), and addz collects how far the anchor moved so the
    /// camera can be re-parented without jumping.
    /// </summary>
    public void CallCamUpdate(MusiumCamera p)
    {
        if (this.CamTrainLength < 0f)
        {
            this.CamTrainLength = this.GetCamZLength(this.CamTrainNo);
        }
        this.addz = 0f;
        if (p.toCamZ > 0f)
        {
            this.DelCamZ(p);
        }
        else if (p.toCamZ < -this.CamTrainLength)
        {
            this.AddCamZ(p);
        }
        // Re-parents only when the car changed. The camera takes the new car's NormCamPos with the
        // standard offset, and MovePos gets its old local position shifted by addz. Example:
        // moving from car 0 to car 1 with 20-long cars gives addz 20.
        if (this.CamTrainNo != this.OldCamTrainNo)
        {
            this.OldCamTrainNo = this.CamTrainNo;
            this.change_cam_pos = this.mMusiumCamera.MovePos.localPosition;
            this.change_cam_pos.z += this.addz;
            cGameMgr.Instance.InitTransform(this.BodyList[this.CamTrainNo].NormCamPos, this.mMusiumCamera.transform);
            cGameMgr.Instance.SetLocalPos(this.mMusiumCamera.transform, 0f, -3.5f, -2f);
            this.mMusiumCamera.MovePos.localPosition = this.change_cam_pos;
            p.InitToPos();
        }
    }

    /// <summary>
    /// Steps toward car 0, subtracting each new car's length, until toCamZ is no longer positive.
    /// Example with 20-long cars: toCamZ 30 at car 2 goes to car 1 (toCamZ 10, addz -20), then to
    /// car 0 (toCamZ -10, addz -40) and stops. If toCamZ is still positive at car 0, it is clamped
    /// to 0.
    /// </summary>
    private void DelCamZ(MusiumCamera p)
    {
        if (p.toCamZ > 0f)
        {
            if (this.CamTrainNo > 0)
            {
                this.OldCamTrainNo = this.CamTrainNo;
                this.CamTrainNo--;
                this.CamTrainLength = this.GetCamZLength(this.CamTrainNo);
                p.toCamZ -= this.CamTrainLength;
                this.addz -= this.CamTrainLength;
                this.DelCamZ(p);
                return;
            }
            p.toCamZ = 0f;
        }
    }

    /// <summary>
    /// Mirror of DelCamZ toward the last car. Example: toCamZ -25 at car 0 moving onto a 30-long
    /// car 1 gives +5, so that 5 goes into addz (30 + 5 = 35) and toCamZ becomes 0. Past the last
    /// car, toCamZ is clamped to minus that car's length.
    /// </summary>
    private void AddCamZ(MusiumCamera p)
    {
        if (p.toCamZ < -this.CamTrainLength)
        {
            if (this.CamTrainNo < this.BodyList.Length - 1)
            {
                this.OldCamTrainNo = this.CamTrainNo;
                this.CamTrainNo++;
                this.CamTrainLength = this.GetCamZLength(this.CamTrainNo);
                p.toCamZ += this.CamTrainLength;
                this.addz += this.CamTrainLength;
                if (p.toCamZ > 0f)
                {
                    this.addz += p.toCamZ;
                    p.toCamZ = 0f;
                }
                this.AddCamZ(p);
                return;
            }
            p.toCamZ = -this.CamTrainLength;
        }
    }

    /// <summary>
    /// Returns 0 for an index outside BodyList. Otherwise it returns the world distance between the
    /// body's FJ and BJ transforms.
    /// </summary>
    private float GetCamZLength(int train_index)
    {
        if (train_index < 0 || train_index >= this.BodyList.Length)
        {
            return 0f;
        }
        return Vector3.Distance(this.BodyList[train_index].FJ.transform.position, this.BodyList[train_index].BJ.transform.position);
    }

    public int GetTopBody()
    {
        return this.m_TopTrain;
    }

    private int GetBtmTrain()
    {
        return this.m_BtmTrain;
    }

    private int GetTopTrack()
    {
        return this.m_TopTrack;
    }

    private int GetVisibleLastTrainNo()
    {
        return this.mLastTrain;
    }

    /// <summary>
    /// Many methods in this class reach the leading car through this, so it decides which body gets
    /// horns, wipers, Huriko and rail-position queries.
    /// </summary>
    public TrainBody GetTopTrainBody()
    {
        return this.BodyList[this.GetTopBody()];
    }

    /// <summary>
    /// A non-zero index set by a script locks the target. A later non-script call asking for a
    /// different index is ignored, while one asking for the same index goes through and clears the
    /// lock. Setting index 0 always clears the lock.
    /// </summary>
    public void ChangeCamTargetBodyIndex(int body_index, bool is_scriptset = false)
    {
        if (this.CamTargetBodyIndex != body_index && this.IsScriptSet && !is_scriptset)
        {
            return;
        }
        this.CamTargetBodyIndex = body_index;
        if (this.CamTargetBodyIndex != 0)
        {
            this.IsScriptSet = is_scriptset;
            return;
        }
        this.IsScriptSet = false;
    }

    public void InitCamTargetBodyIndex()
    {
        this.CamTargetBodyIndex = 0;
        this.IsScriptSet = false;
    }

    /// <summary>
    /// Index 0, a negative index or one past the end falls back to the top body, so callers always
    /// get a body.
    /// </summary>
    public TrainBody GetCamTargetBody()
    {
        if (this.CamTargetBodyIndex <= 0 || this.CamTargetBodyIndex >= this.BodyList.Length)
        {
            return this.GetTopTrainBody();
        }
        return this.BodyList[this.CamTargetBodyIndex];
    }

    /// <summary>
    /// Counts only the cars up to the last running one. With an average length of 20 and mLastTrain
    /// 2, the result is 60.
    /// </summary>
    public float GetOrgLength()
    {
        return this.mOneOrgLength * (float)(this.mLastTrain + 1);
    }

    /// <summary>
    /// Returns null for the last car, so callers must check for null.
    /// </summary>
    public TrainBody GetNextBody(int org_no)
    {
        if (org_no + 1 < this.BodyList.Length)
        {
            return this.BodyList[org_no + 1];
        }
        return null;
    }

    /// <summary>
    /// True if any car in front of body_no is crash-stopped or at half speed or less. For body_no 0
    /// the loop does not run and the result is false.
    /// </summary>
    public bool IsPrevFly(int body_no)
    {
        for (int i = 0; i < body_no; i++)
        {
            if (this.BodyList[i].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CLASH_STOP) || this.BodyList[i].GetPrivateSpeedPer() <= 0.5f)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsOneTrack()
    {
        return this.mBtlTrain.OrgInfo.pNotch_Info.TrackCnt == 1;
    }

    /// <summary>
    /// Rail position under the front wheel of the top body's first track, with no offset.
    /// SetHurikoAll uses its rail and parameter.
    /// </summary>
    public RailPos GetPos()
    {
        return this.GetTopTrainBody().pTrack(0).FrontWheel.GetRailPos(0f);
    }

    /// <summary>
    /// Sets the top body's value directly, then copies the same value to the other cars at the top
    /// body's current rail position.
    /// </summary>
    public void SetHuriko(int huriko)
    {
        this.GetTopTrainBody().SetHuriko(huriko);
        this.SetHurikoAll(huriko);
    }

    /// <summary>
    /// Steps by one and stops at the table maximum. For example, with a maximum of 3 and a current
    /// value of 3, nothing changes. After a step, all cars are updated from the top body's new
    /// value.
    /// </summary>
    public void HurikoR()
    {
        if (this.GetTopTrainBody().GetHuriko() >= this.GetMaxHuriko())
        {
            return;
        }
        this.GetTopTrainBody().AddHuriko(1);
        this.SetHurikoAll(this.GetTopTrainBody().GetHuriko());
    }

    /// <summary>
    /// Mirror of HurikoR, clamped at minus the maximum.
    /// </summary>
    public void HurikoL()
    {
        if (this.GetTopTrainBody().GetHuriko() <= -this.GetMaxHuriko())
        {
            return;
        }
        this.GetTopTrainBody().AddHuriko(-1);
        this.SetHurikoAll(this.GetTopTrainBody().GetHuriko());
    }

    /// <summary>
    /// The loop starts at index 1, so BodyList[0] gets no rail-based value here. Each other car
    /// gets the value together with the top car's rail and parameter.
    /// </summary>
    public void SetHurikoAll(int huriko)
    {
        RailPos pos = this.GetPos();
        for (int i = 1; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].SetHurikoRail(huriko, pos.r, pos.p);
        }
    }

    /// <summary>
    /// Target of the inspector button on _dir. It flips between 1 and -1, and a Dir of 0 becomes 1.
    /// </summary>
    private void _setdir()
    {
        if (this.Dir > 0)
        {
            this.SetDir(-1);
            return;
        }
        this.SetDir(1);
    }

    /// <summary>
    /// Clamps the value to the range -1 to 1, so 5 becomes 1 and 0 stays 0, then pushes the result
    /// to every body.
    /// </summary>
    public void SetDir(int dir)
    {
        this.Dir = dir;
        if (this.Dir > 1)
        {
            this.Dir = 1;
        }
        else if (this.Dir < -1)
        {
            this.Dir = -1;
        }
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].ChangeDir(this.Dir);
        }
    }

    /// <summary>
    /// The coasting drag used by Speed. UpdateInit calls this every frame, so any AddSpeedDown
    /// contributions last only one frame.
    /// </summary>
    public void InitSpeedDown()
    {
        this.SpeedDownParam = 5E-05f;
    }

    /// <summary>
    /// Averages the new value with the current one, so later calls weigh more. Example: 5E-05
    /// combined with 1.5E-04 gives 1E-04.
    /// </summary>
    public void AddSpeedDown(float p)
    {
        this.SpeedDownParam = (this.SpeedDownParam + p) / 2f;
    }

    public float GetDriftFrame()
    {
        return this.m_DriftAddFrame;
    }

    /// <summary>
    /// A formation with a PlayerOrg that is not sleeping (same flag bit as IsSleep) takes that
    /// formation's drift factor, which may itself defer further. Otherwise it returns its own
    /// interpolated value.
    /// </summary>
    public float DriftAddPer()
    {
        if (this.PlayerOrg != null && !this.PlayerOrg.mBtlTrain.ChkFlg(16384UL))
        {
            return this.PlayerOrg.DriftAddPer();
        }
        return this.m_DriftAddPer.Get();
    }

    public float Drift2Per()
    {
        if (this.PlayerOrg != null && !this.PlayerOrg.mBtlTrain.ChkFlg(16384UL))
        {
            return this.PlayerOrg.Drift2Per();
        }
        return this.m_Drift2Per.Get();
    }

    public float LFullPer()
    {
        return this.LightningFullPer.Get();
    }

    /// <summary>
    /// Starts the main drift multiplier moving toward the table's D_Add. The duration is the
    /// accumulated drift time clamped to between 0.1 and 5, then scaled by per. Example: 8 becomes
    /// 5, and 0 becomes 0.1.
    /// </summary>
    public void SetDrift(float per)
    {
        float frame = this.GetDriftFrame();
        if (frame >= 5f)
        {
            frame = 5f;
        }
        if (frame < 0.1f)
        {
            frame = 0.1f;
        }
        frame *= per;
        this.m_DriftAddPer.Set(cInter.eInter.eAdd, this.mBtlTrain.OrgInfo.pNotch_Info.D_Add, 1f, frame);
    }

    /// <summary>
    /// Same pattern for the second multiplier, using D_Add2 and a tighter upper clamp of 2.
    /// </summary>
    public void SetDrift2(float per)
    {
        float frame = this.GetDriftFrame();
        if (frame >= 2f)
        {
            frame = 2f;
        }
        if (frame < 0.1f)
        {
            frame = 0.1f;
        }
        frame *= per;
        this.m_Drift2Per.Set(cInter.eInter.eAdd, this.mBtlTrain.OrgInfo.pNotch_Info.D_Add2, 1f, frame);
    }

    /// <summary>
    /// Same clamps as SetDrift, but drives the main multiplier toward the one-wheel value
    /// D_Add_OneWheele.
    /// </summary>
    public void SetOneDrift(float per)
    {
        float frame = this.GetDriftFrame();
        if (frame >= 5f)
        {
            frame = 5f;
        }
        if (frame < 0.1f)
        {
            frame = 0.1f;
        }
        frame *= per;
        this.m_DriftAddPer.Set(cInter.eInter.eAdd, this.mBtlTrain.OrgInfo.pNotch_Info.D_Add_OneWheele, 1f, frame);
    }

    /// <summary>
    /// The upper clamp comes from the table's one-wheel time, and per scales both the duration and
    /// the target. If that table time is below 0.1, the lower clamp still lifts the duration to
    /// 0.1.
    /// </summary>
    public void SetOneDrift_Max(float per)
    {
        float frame = this.GetDriftFrame();
        if (frame >= this.mBtlTrain.OrgInfo.pNotch_Info.D_Add_OneWheeleTime)
        {
            frame = this.mBtlTrain.OrgInfo.pNotch_Info.D_Add_OneWheeleTime;
        }
        if (frame < 0.1f)
        {
            frame = 0.1f;
        }
        frame *= per;
        this.m_Drift2Per.Set(cInter.eInter.eAdd, this.mBtlTrain.OrgInfo.pNotch_Info.D_Add_MaxOneWheele * per, 1f, frame);
    }

    /// <summary>
    /// Toggles each car's exterior light separately: a last target below 1 turns it on, otherwise
    /// off, with each fade taking 1.
    /// </summary>
    private void _SetLight()
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            if (this.BodyList[i].mTrainBodyData.LightPow.GetLast() < 1f)
            {
                this.BodyList[i].mTrainBodyData.SetLight(1f, 1f);
            }
            else
            {
                this.BodyList[i].mTrainBodyData.SetLight(0f, 1f);
            }
        }
    }

    /// <summary>
    /// In rain the scale is 1, so emission colours stay as they are and the bodies' own day-light
    /// setup is skipped. Otherwise only channels below 0.5 are multiplied by 2.2. Example: (0.2,
    /// 0.6, 0.4) becomes (0.44, 0.6, 0.88).
    /// </summary>
    public void _SetDayLight()
    {
        int layer = LayerMask.NameToLayer("TrainMdl");
        float emission_scale = 2.2f;
        if (cGameMgr.Instance.mSceneMgr.IsRain(this.TrainNo))
        {
            emission_scale = 1f;
        }
        else
        {
            for (int i = 0; i < this.BodyList.Length; i++)
            {
                this.BodyList[i].mTrainBodyData.SetDayLight();
            }
        }
        // Includes inactive children. Only renderers on the TrainMdl layer are changed.
        MeshRenderer[] renderers = base.gameObject.GetComponentsInChildren<MeshRenderer>(true);
        for (int j = 0; j < renderers.Length; j++)
        {
            if (renderers[j].gameObject.layer == layer)
            {
                // Renderer.materials returns a new array of per-renderer materials, so the edited
                // array is assigned back. A failure there is logged for that renderer and the loop
                // goes on.
                Material[] materials = renderers[j].materials;
                for (int k = 0; k < materials.Length; k++)
                {
                    if (materials[k].HasProperty(Define.Shader_EmissionColor))
                    {
                        Color color = materials[k].GetColor(Define.Shader_EmissionColor);
                        if (color.r < 0.5f)
                        {
                            color.r *= emission_scale;
                        }
                        if (color.g < 0.5f)
                        {
                            color.g *= emission_scale;
                        }
                        if (color.b < 0.5f)
                        {
                            color.b *= emission_scale;
                        }
                        materials[k].SetColor(Define.Shader_EmissionColor, color);
                    }
                }
                try
                {
                    renderers[j].materials = materials;
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.ToString() + " " + renderers[j].name + "Err!!");
                }
            }
        }
    }

    /// <summary>
    /// Same toggle as _SetLight, applied to interior lights.
    /// </summary>
    private void _SetInLight()
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            if (this.BodyList[i].mTrainBodyData.InLightPow.GetLast() < 1f)
            {
                this.BodyList[i].mTrainBodyData.SetInLight(1f, 1f);
            }
            else
            {
                this.BodyList[i].mTrainBodyData.SetInLight(0f, 1f);
            }
        }
    }

    /// <summary>
    /// Turns both light kinds off at once, with a fade time of 0.
    /// </summary>
    public void SetOutRunLight()
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].mTrainBodyData.SetInLight(0f, 0f);
            this.BodyList[i].mTrainBodyData.SetLight(0f, 0f);
        }
    }

    /// <summary>
    /// Flips IsBlind first, then applies the new state. Leaving blind restores the normal and long
    /// layers and fades lights on over t. Entering blind moves the cars to the BlindScene layer,
    /// fades lights off and starts rain effects when rain has begun for this train. Entering blind
    /// does not change the long layer.
    /// </summary>
    private void _ChangeBlind(float t)
    {
        this.IsBlind = !this.IsBlind;
        int layer = LayerMask.NameToLayer("TrainMdl");
        int long_layer = LayerMask.NameToLayer("LongScene");
        int blind_layer = LayerMask.NameToLayer("BlindScene");
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            if (!this.IsBlind)
            {
                this.BodyList[i].ChangeLayer(layer);
                this.BodyList[i].ChangeLongLayer(long_layer);
                this.BodyList[i].mTrainBodyData.SetInLight(1f, t);
                this.BodyList[i].mTrainBodyData.SetLight(1f, t);
            }
            else
            {
                this.BodyList[i].ChangeLayer(blind_layer);
                this.BodyList[i].mTrainBodyData.SetInLight(0f, t);
                this.BodyList[i].mTrainBodyData.SetLight(0f, t);
                if (cGameMgr.Instance.mSceneMgr.IsStartRain(this.TrainNo))
                {
                    this.BodyList[i].mTrainBodyData.SetRainRate(1f);
                    this.BodyList[i].mTrainBodyData.RateRainParticle(1f, true);
                    this.BodyList[i].mTrainBodyData.StartRainSplush();
                }
            }
            // Reapplied on every pass with the same 10/28 rule as Init, after the layer changes
            // above.
            this.BodyList[i].mTrainBodyData.BlindAtk(this.IsBlind);
            if (this.TrainNo == 0)
            {
                this.BodyList[i].SetBodyColLayer(10);
            }
            else
            {
                this.BodyList[i].SetBodyColLayer(28);
            }
        }
    }

    /// <summary>
    /// Sets IsBlind to the opposite of flg so the toggle in _ChangeBlind lands on flg. Example: flg
    /// true makes IsBlind false, which flips to true, giving the blind state.
    /// </summary>
    public void BlindAtk(bool flg, float t = 0.5f)
    {
        this.IsBlind = !flg;
        this._ChangeBlind(t);
    }

    public void ShowLight(float t = 0.5f)
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].mTrainBodyData.SetLight(1f, t);
        }
    }

    /// <summary>
    /// Besides fading interior lights on, it returns every car to the normal and long layers.
    /// </summary>
    public void ShowInLight(float t = 0.5f)
    {
        int layer = LayerMask.NameToLayer("TrainMdl");
        int long_layer = LayerMask.NameToLayer("LongScene");
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].ChangeLayer(layer);
            this.BodyList[i].ChangeLongLayer(long_layer);
            this.BodyList[i].mTrainBodyData.SetInLight(1f, t);
        }
    }

    public void HideLight(float t = 0.5f)
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].mTrainBodyData.SetLight(0f, t);
        }
    }

    /// <summary>
    /// Moves the cars to BlindScene and fades interior lights out, but IsBlind is left as it was.
    /// </summary>
    public void HideInLight(float t = 0.5f)
    {
        int layer = LayerMask.NameToLayer("BlindScene");
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].ChangeLayer(layer);
            this.BodyList[i].mTrainBodyData.SetInLight(0f, t);
        }
    }

    /// <summary>
    /// Needs at least 10 charge. The 10 is spent only when this train has a UI, for example 27
    /// becomes 17, and the UI level then sets the turbo.
    /// </summary>
    public void UseMaroonStar()
    {
        if (this.mBtlTrain.MaroonStarParam < 10f)
        {
            return;
        }
        if (cGameMgr.Instance.pTrainUI(this.TrainNo) != null)
        {
            this.mBtlTrain.MaroonStarParam -= 10f;
            if (this.mBtlTrain.MaroonStarParam < 0f)
            {
                this.mBtlTrain.MaroonStarParam = 0f;
            }
            cGameMgr.Instance.pTrainUI(this.TrainNo).MaroonStar.UseMaroon();
            this.UpdateMaroonTurbo();
        }
    }

    /// <summary>
    /// Maps UI levels 0 to 4 to powers of 1, 1.01, 1.02, 1.035 and 1.05. Levels 1 to 4 also play a
    /// sound. Any other level leaves MaroonStarPow as it was, and Turbo still gets its current
    /// value. The UI for this train must exist.
    /// </summary>
    public void UpdateMaroonTurbo()
    {
        switch (cGameMgr.Instance.pTrainUI(this.TrainNo).MaroonStar.MaroonLv)
        {
            case 0:
                this.mBtlTrain.MaroonStarPow.Set(cInter.eInter.eAddSub, 1f, 1f);
                break;
            case 1:
                this.mBtlTrain.MaroonStarPow.Set(cInter.eInter.eAddSub, 1.01f, 1f);
                cGameMgr.Instance.PlaySysSE(cGameMgr.Instance.SoundMgr.Maroon_Use1);
                break;
            case 2:
                this.mBtlTrain.MaroonStarPow.Set(cInter.eInter.eAddSub, 1.02f, 1f);
                cGameMgr.Instance.PlaySysSE(cGameMgr.Instance.SoundMgr.Maroon_Use2);
                break;
            case 3:
                this.mBtlTrain.MaroonStarPow.Set(cInter.eInter.eAddSub, 1.035f, 1f);
                cGameMgr.Instance.PlaySysSE(cGameMgr.Instance.SoundMgr.Maroon_Use3);
                break;
            case 4:
                this.mBtlTrain.MaroonStarPow.Set(cInter.eInter.eAddSub, 1.05f, 1f);
                cGameMgr.Instance.PlaySysSE(cGameMgr.Instance.SoundMgr.Maroon_Use4);
                break;
        }
        this.mBtlTrain.Turbo(this.mBtlTrain.MaroonStarPow.Get());
    }

    public void ChangeEffectAll()
    {
        int layer = LayerMask.NameToLayer("EffectCam");
        int long_layer = LayerMask.NameToLayer("EffectCamLong");
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].ChangeLayer(layer);
            this.BodyList[i].ChangeLongLayer(long_layer);
        }
    }

    /// <summary>
    /// A negative index switches all cars. An index at or past the end is ignored.
    /// </summary>
    public void ChangeEffect(int body_index)
    {
        if (body_index < 0)
        {
            this.ChangeEffectAll();
            return;
        }
        if (body_index < this.BodyList.Length)
        {
            int layer = LayerMask.NameToLayer("EffectCam");
            int long_layer = LayerMask.NameToLayer("EffectCamLong");
            this.BodyList[body_index].ChangeLayer(layer);
            this.BodyList[body_index].ChangeLongLayer(long_layer);
        }
    }

    public void ChangeNormal()
    {
        int layer = LayerMask.NameToLayer("TrainMdl");
        int long_layer = LayerMask.NameToLayer("LongScene");
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].ChangeLayer(layer);
            this.BodyList[i].ChangeLongLayer(long_layer);
        }
    }

    /// <summary>
    /// An out-of-range index is ignored, unlike ChangeEffect, which treats a negative index as
    /// "all".
    /// </summary>
    public void ChangeNormal(int body_index)
    {
        if (body_index >= 0 && body_index < this.BodyList.Length)
        {
            int layer = LayerMask.NameToLayer("TrainMdl");
            int long_layer = LayerMask.NameToLayer("LongScene");
            this.BodyList[body_index].ChangeLayer(layer);
            this.BodyList[body_index].ChangeLongLayer(long_layer);
        }
    }

    public void SetTrainCol(bool flg)
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].SetTrainCol(flg);
        }
    }

    /// <summary>
    /// Only the top body has its wiper switched.
    /// </summary>
    public void SetWiper(bool flg)
    {
        this.GetTopTrainBody().SetWiper(flg);
    }

    public void SetRainEvent(EventChecker p)
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].SetRainEvent(p);
        }
    }

    public void SetKatarin(float to, float t, cInter.eInter inter)
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].SetKatarin(to, t, inter);
        }
    }

    /// <summary>
    /// Repeated calls do nothing until EngineStop clears the guard. EngineStop always clears it and
    /// stops every car.
    /// </summary>
    public void EngineStart()
    {
        if (this.is_engine_start)
        {
            return;
        }
        this.is_engine_start = true;
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].EngineStart();
        }
    }

    public void EngineStop()
    {
        this.is_engine_start = false;
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].EngineStop();
        }
    }

    public void TarbinSmoke()
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].TarbinSmoke();
        }
    }

    /// <summary>
    /// Sets the formation's turbine factor first, 1.2 by default, then starts each car's turbine
    /// effect.
    /// </summary>
    public void TarbinStart(float tarbine_per = 1.2f)
    {
        this.mBtlTrain.GasTarbin(tarbine_per);
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].TarbinStart();
        }
    }

    public void TarbinEnd()
    {
        this.mBtlTrain.TarbinStop();
    }

    /// <summary>
    /// The coroutine runs on this component, so Unity stops it if this object is deactivated or
    /// destroyed.
    /// </summary>
    public void StoryGN()
    {
        base.StartCoroutine(this.GetTopTrainBody().mTrainBodyData.DekiGNProc());
    }

    /// <summary>
    /// Collects asset names from all cars without duplicates and registers them with the material
    /// manager in one call.
    /// </summary>
    public void LoadAssetBundle()
    {
        List<string> list = new List<string>();
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            List<string> assetName = this.BodyList[i].GetAssetName();
            for (int j = 0; j < assetName.Count; j++)
            {
                if (list.IndexOf(assetName[j]) < 0)
                {
                    list.Add(assetName[j]);
                }
            }
        }
        cGameMgr.Instance.mMaterialMgr.AddAssetBundle(list);
    }

    public void ChangeForTex(int no)
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].ChangeForTex(no);
        }
    }

    public void KaisoToDuel()
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].KaisoToDuel();
        }
    }

    /// <summary>
    /// Only the first car in the array has a front door action.
    /// </summary>
    public void FrontDoor(bool is_open, float t, cInter.eInter inter)
    {
        this.BodyList[0].FrontDoor(is_open, t, inter);
    }

    /// <summary>
    /// Clears the tail-light trails first, so no trail bridges the gap while the cars sleep or
    /// wake.
    /// </summary>
    public void Sleep(bool flg)
    {
        this.ClearTail();
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].Sleep(flg);
        }
    }

    public Vector3 GetTop()
    {
        return this.GetTopTrainBody().BodyTopPos.position;
    }

    public Vector3 GetTop(Vector3 offset)
    {
        return this.GetTopTrainBody().BodyTopPos.position + offset;
    }

    public Transform GetTopT()
    {
        return this.GetTopTrainBody().BodyTopPos;
    }

    /// <summary>
    /// Resets the per-frame accumulators. UpdateTrainBody adds speed × step and the step itself for
    /// the car with m_OrgNo 0, so FrameAdd / FramePer gives the step-weighted average speed.
    /// </summary>
    public void FrameStart()
    {
        this.FrameAdd = 0f;
        this.FramePer = 0f;
    }

    /// <summary>
    /// A sleeping formation, or one still marked not created, does not update at all. The order
    /// matters: timers and suspension first, then UpdateInit rebuilds flags and drift, SpeedUpdate
    /// computes speed, and the bodies run.
    /// </summary>
    public void StartUpdate(float update_speed)
    {
        if (this.mBtlTrain.ChkFlg(16384UL) || !this.IsCreateComp)
        {
            return;
        }
        if (this.RainHitSoundTime > 0f)
        {
            this.RainHitSoundTime -= update_speed;
        }
        // While not braking, the rear suspension target is refreshed each time its 0.3 timer runs
        // out. SetBackSuspention resets the timer.
        if (this.mBtlTrain.Break == 0)
        {
            this.BackSuspentionTime -= update_speed;
            if (this.BackSuspentionTime <= 0f)
            {
                this.SetBackSuspention();
            }
        }
        if (!this.FTrack_Suspention.IsStop())
        {
            this.FTrack_Suspention.UpDate(update_speed);
        }
        if (!this.BTrack_Suspention.IsStop())
        {
            this.BTrack_Suspention.UpDate(update_speed);
        }
        this.UpdateInit(update_speed);
        this.SpeedUpdate(update_speed);
        this.mBtlTrain.UpDateBtlParam(update_speed);
        // Counts down the per-car throttle that PlayLideOn sets to 0.1.
        for (int i = 0; i < this.LideOnPlayTime.Length; i++)
        {
            if (this.LideOnPlayTime[i] > 0f)
            {
                this.LideOnPlayTime[i] -= update_speed;
            }
        }
        // Every car finishes its start step before any car runs its update step, so the updates
        // see all cars in the same phase.
        for (int j = 0; j < this.BodyList.Length; j++)
        {
            this.StartUpdateTrainBody(this.BodyList[j], update_speed);
        }
        for (int k = 0; k < this.BodyList.Length; k++)
        {
            this.UpdateTrainBody(this.BodyList[k], update_speed);
        }
        // The first car's acceleration factor is passed back to the shared BtlTrain after all cars
        // have moved.
        this.mBtlTrain.SetAddPer(this.BodyList[0].m_Add_Per, 0.1f);
        this.mBtlTrain.m_OldBreake_Frame = this.mBtlTrain.m_Breake_Frame;
        // Only human-controlled trains (number below HumanCnt) of the H7001 kind charge the Maroon
        // star, scaled by the current drift factors. Deki trains run their GN update instead.
        if (this.TrainNo < cGameMgr.Instance.HumanCnt && this.mBtlTrain.OrgInfo.Org == Define.eOrg.H7001)
        {
            this.mBtlTrain.UpdateMaroonStar(update_speed, this.DriftAddPer() * this.Drift2Per());
        }
        if (this.TrainNo < cGameMgr.Instance.HumanCnt && this.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki)
        {
            this.mBtlTrain.UpdateGN(update_speed);
        }
    }

    /// <summary>
    /// When the train level needs an update, it is rebuilt from the first car's level times 5.
    /// UpdateNowSpeedPer must run before UpdateNowSpeed, because the latter multiplies the
    /// now_speed_per and lv_per that the former writes.
    /// </summary>
    public void SpeedUpdate(float update_speed)
    {
        if (this.mBtlTrain.IsUpDateLv())
        {
            this.mBtlTrain.InitTrainLv(this.BodyList[0].GetBodyLv() * 5f);
            this.mBtlTrain.MathLv();
        }
        this.UpdateNowSpeedPer(update_speed);
        this.UpdateNowSpeed();
    }

    public void SpeedSave()
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].SpeedSave();
        }
    }

    /// <summary>
    /// Unlike the late updates, this has no sleep or created check.
    /// </summary>
    public void BodyUpdate_NoSync(float update_speed)
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.UpDateBodyParam_NoSync(this.BodyList[i], update_speed);
        }
    }

    public void LateUpdateProc(float update_speed)
    {
        if (this.mBtlTrain.ChkFlg(16384UL) || !this.IsCreateComp)
        {
            return;
        }
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.LateUpdateTrainBody(this.BodyList[i], update_speed);
        }
    }

    public void LateUpdateProc_Sync(float update_speed)
    {
        if (this.mBtlTrain.ChkFlg(16384UL) || !this.IsCreateComp)
        {
            return;
        }
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.LateUpdate_Sync_TrainBody(this.BodyList[i], update_speed);
        }
    }

    /// <summary>
    /// Clears the flag mask each frame, so the flags in it last one frame unless something sets
    /// them again. m_OutRunCnt restarts at 0 because the body loop below counts out-runs again.
    /// </summary>
    private void UpdateInit(float update_speed)
    {
        this.mBtlTrain.SetFlg(1073742944UL, false);
        this.mBtlTrain.m_OutRunCnt = 0;
        // mLastTrain is refreshed before anything reads GetOrgLength in this frame.
        this.ChkLastTrainNo();
        this.InitSpeedDown();
        CamShake.UpDate(update_speed);
        if (this.m_Dosan_R_Frame > 0f)
        {
            this.m_Dosan_R_Frame -= update_speed;
        }
        if (this.m_Dosan_L_Frame > 0f)
        {
            this.m_Dosan_L_Frame -= update_speed;
        }
        if (this.mBtlTrain.m_Breake_ReleaseFrame > 0f)
        {
            this.mBtlTrain.m_Breake_ReleaseFrame -= update_speed;
        }
        // When the lightning full-notch time runs out, flag 1 is cleared and the lightning bonus
        // eases back to 0 over 2, which UpdateNowSpeedPer keeps adding until it stops.
        if (this.mBtlTrain.mLightningFullNotchTime > 0f)
        {
            this.mBtlTrain.mLightningFullNotchTime -= update_speed;
            if (this.mBtlTrain.mLightningFullNotchTime <= 0f)
            {
                this.mBtlTrain.SetFlg(1UL, false);
                this.LightningFullPer.MathChangeEnd(cInter.eInter.eAdd, 0f, 2f, false);
            }
        }
        this.CPUAddPer.UpDate(update_speed);
        this.CPUBreakePer.UpDate(update_speed);
        // Reports NoRun once for a human train whose top car has stopped without the stop flag and
        // without flag 67108864. Flag 256 blocks a repeat report and also makes SpeedAdd return.
        // InitPos clears it.
        if (this.GetTopTrainBody().GetPrivateSpeedPer() <= 0f && !this.GetTopTrainBody().ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_STOP) && !this.mBtlTrain.ChkFlg(67108864UL) && this.TrainNo < cGameMgr.Instance.HumanCnt && !this.mBtlTrain.ChkFlg(256UL))
        {
            cGameMgr.Instance.NoRun(this);
            this.mBtlTrain.SetFlg(256UL, true);
        }
        // The counter refills while CompFlg is on and switches it off at the table's CompPower.
        // BreakeRelease drains the counter and turns the refill back on.
        if (this.mBtlTrain.CompFlg)
        {
            this.mBtlTrain.m_Comp += update_speed;
            if (this.mBtlTrain.m_Comp >= this.mBtlTrain.OrgInfo.pNotch_Info.CompPower)
            {
                this.mBtlTrain.CompFlg = false;
            }
        }
        if (this.BodyList != null)
        {
            // Drift time builds up only while the first car is drifting faster than 1 and is not
            // jumping, with either track's rail joint direction beyond ±1 in y. It grows by step ×
            // (speed - 1), so speed 3 with step 1 adds 2, and it decays at the same rate otherwise
            // while positive.
            if ((this.BodyList[0].IsDrift() || this.BodyList[0].IsOneWheelDrift()) && this.BodyList[0].GetSpeedNoTimeScale_Frame() > 1f)
            {
                this.is_drift = false;
                if (!this.BodyList[0].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_JMP_F_TRACK,
                    TrainBody.eTrailBtlFlg.eTBF_JMP_B_TRACK
                }))
                {
                    if (this.BodyList[0].pTrack(0).FrontWheel.NowRail.Parent.JointDir.y > 1f || this.BodyList[0].pTrack(0).FrontWheel.NowRail.Parent.JointDir.y < -1f)
                    {
                        this.is_drift = true;
                    }
                    else if (this.BodyList[0].m_Track.Length > 1 && (this.BodyList[0].pTrack(1).FrontWheel.NowRail.Parent.JointDir.y > 1f || this.BodyList[0].pTrack(1).FrontWheel.NowRail.Parent.JointDir.y < -1f))
                    {
                        this.is_drift = true;
                    }
                }
                if (this.is_drift)
                {
                    this.m_DriftAddFrame += update_speed * (this.BodyList[0].GetSpeedNoTimeScale_Frame() - 1f);
                    if (this.BodyList[0].IsDrift())
                    {
                        this.SetDrift(1f);
                    }
                    else if (this.BodyList[0].IsOneWheelDrift())
                    {
                        this.SetOneDrift(1f);
                    }
                }
                else if (this.m_DriftAddFrame > 0f)
                {
                    this.m_DriftAddFrame -= update_speed * (this.BodyList[0].GetSpeedNoTimeScale_Frame() - 1f);
                }
            }
            else if (this.m_DriftAddFrame > 0f)
            {
                this.m_DriftAddFrame -= update_speed * (this.BodyList[0].GetSpeedNoTimeScale_Frame() - 1f);
            }
            // Both multipliers advance every frame, and the out-run threshold follows them:
            // OutParam × DriftAddPer × Drift2Per.
            this.m_DriftAddPer.UpDate(update_speed);
            this.m_Drift2Per.UpDate(update_speed);
            this.NowOutRun = this.mBtlTrain.OrgInfo.pNotch_Info.OutParam * this.DriftAddPer() * this.Drift2Per();
        }
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            // These car flags are cleared here and set again below from the train flags, so they
            // hold only while the matching train flag stays set.
            this.BodyList[i].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
            {
                TrainBody.eTrailBtlFlg.eTBF_BOOST,
                TrainBody.eTrailBtlFlg.eTBF_FIRE_BREAKE,
                TrainBody.eTrailBtlFlg.eTBF_CLASH
            }, false);
            this.BodyList[i].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
            {
                TrainBody.eTrailBtlFlg.eTBF_TRACK_CAUTION
            }, false);
            // Acts only while the top car is not stopped. For car i, the first car behind it that
            // is not yet crash-stopped (when i is crash-stopped) or not yet marked (when i is at
            // half speed or less) is stopped, and the break ends the search for that i.
            for (int j = i + 1; j < this.BodyList.Length; j++)
            {
                if (!this.GetTopTrainBody().ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_STOP
                }))
                {
                    if (this.BodyList[i].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_CLASH_STOP
                    }) && !this.BodyList[j].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_CLASH_STOP
                    }))
                    {
                        this.BodyList[j].ClashStop();
                        break;
                    }
                    if (this.BodyList[i].GetPrivateSpeedPer() <= 0.5f && !this.BodyList[j].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBG_FRONT_TRAIN_NO_RUN
                    }))
                    {
                        // Slows that car and marks it, so the same car is not slowed again on
                        // later frames.
                        this.BodyList[j].ToStop_PrivateSpeed(true);
                        this.BodyList[j].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                        {
                            TrainBody.eTrailBtlFlg.eTBG_FRONT_TRAIN_NO_RUN
                        }, true);
                        break;
                    }
                }
            }
            // While the CPU process flag 1 is set, cars cannot out-run, and any clash-fly state is
            // cancelled.
            if (this.mBtlTrain.m_CPUProc.ChkFlg(1U))
            {
                this.BodyList[i].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_NO_OUTRUN
                }, true);
                if (this.BodyList[i].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY
                }))
                {
                    this.BodyList[i].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY
                    }, false);
                }
            }
            else
            {
                this.BodyList[i].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_NO_OUTRUN
                }, false);
            }
            if (this.mBtlTrain.ChkFlg(8193UL))
            {
                this.BodyList[i].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_BOOST
                }, true);
            }
            if (this.mBtlTrain.ChkFlg(32768UL))
            {
                this.BodyList[i].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_KUTEN
                }, true);
            }
            if (this.mBtlTrain.ChkFlg(2097152UL))
            {
                this.BodyList[i].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_ONE_DRIFT_FALSE
                }, true);
            }
            if (this.mBtlTrain.ChkFlg(65536UL))
            {
                this.BodyList[i].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_STOP
                }, true);
            }
            if (this.mBtlTrain.ChkFlg(6UL))
            {
                this.BodyList[i].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_FIRE_BREAKE
                }, true);
            }
            if (this.mBtlTrain.ChkFlg(16UL))
            {
                this.BodyList[i].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_CLASH
                }, true);
            }
            // Flag 1048576 is raised by SetDrift2() during a rail change. Each car applies the
            // second drift here, and the flag is cleared after the loop, so it acts for one frame.
            if (this.mBtlTrain.ChkFlg(1048576UL))
            {
                this.BodyList[i].SetDrift2(1f);
            }
            // An out-running car that is drifting and not already flying starts to clash-fly, and
            // cars other than index 0 are also slowed. The top car raises flag 32, and a
            // faster-than-normal other car raises flag 64. Speed and SpeedAdd then take speed away
            // for these two flags.
            if (this.BodyList[i].IsOutRun())
            {
                if (!this.BodyList[i].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY
                }) && this.BodyList[i].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_DRIFT
                }))
                {
                    this.BodyList[i].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY
                    }, true);
                    if (i > 0)
                    {
                        this.BodyList[i].ToStop_PrivateSpeed(false);
                    }
                }
                this.mBtlTrain.AddOutRunCnt();
                if (i == this.GetTopBody())
                {
                    this.mBtlTrain.SetFlg(32UL, true);
                }
                else if (this.BodyList[i].GetPrivateSpeedPer() > 1f)
                {
                    this.mBtlTrain.SetFlg(64UL, true);
                }
            }
            if (this.BodyList[i].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BRIDGE) && i == this.GetTopBody())
            {
                this.mBtlTrain.SetFlg(1024UL, true);
            }
            // In a Dosan area, the top car triggers Dosan_Jump while either Dosan timer is
            // running. Outside the area, the enable flag is dropped once both timers have run out.
            if (this.BodyList[i].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DOSAN_AREA))
            {
                if (i == this.GetTopBody() && (this.m_Dosan_R_Frame > 0f || this.m_Dosan_L_Frame > 0f))
                {
                    this.Dosan_Jump();
                }
            }
            else if (this.BodyList[i].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DOSAN_ENABLE) && this.m_Dosan_R_Frame <= 0f && this.m_Dosan_L_Frame <= 0f)
            {
                this.BodyList[i].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DOSAN_ENABLE, false);
            }
            // Clash-fly continues while the car's own speed stays above 0.75. Below that, the flag
            // is cleared.
            if (this.BodyList[i].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY))
            {
                if (this.BodyList[i].GetPrivateSpeedPer() > 0.75f)
                {
                    this.BodyList[i].Clash_Fly(10f, 5f);
                }
                else
                {
                    this.BodyList[i].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY, false);
                }
            }
        }
        // Flag 16 has just been copied onto every car, so clearing it makes a clash signal last
        // one update.
        if (this.mBtlTrain.ChkFlg(16UL))
        {
            this.mBtlTrain.SetFlg(16UL, false);
        }
        if (this.mBtlTrain.ChkFlg(1048576UL))
        {
            this.mBtlTrain.SetFlg(1048576UL, false);
        }
        // If no brake was applied this frame, m_Breake_Frame stayed the same as the copy made at
        // the end of the last StartUpdate, so it resets. Breake then starts again in its first-stage
        // strength. Only the frame's first step checks, as the key brake is applied once a frame.
        if (cGameMgr.Instance.RateCnt == 0 && this.mBtlTrain.m_Breake_Frame == this.mBtlTrain.m_OldBreake_Frame)
        {
            this.mBtlTrain.m_Breake_Frame = 0f;
        }
    }

    /// <summary>
    /// Inactive or disabled cars are skipped.
    /// </summary>
    private void StartUpdateTrainBody(TrainBody body, float t)
    {
        if (!body.isActiveAndEnabled)
        {
            return;
        }
        body.StartTrainBodyUpdate(t);
    }

    /// <summary>
    /// Cars that are inactive, hidden as NoBody or stopped are not moved. Each moving car gets the
    /// shared speed and the current now_speed_per. The car with m_OrgNo 0 also writes its own
    /// result back into BtlTrain and feeds the frame accumulators.
    /// </summary>
    private void UpdateTrainBody(TrainBody body, float t)
    {
        if (!body.isActiveAndEnabled)
        {
            return;
        }
        if (body.NoBody || body.GetPrivateSpeedPer() <= 0f)
        {
            return;
        }
        body.SetSpeed(this.mBtlTrain.GetAdd(), this.NowSpeedPer(), t);
        if (body.m_OrgNo == 0)
        {
            this.FrameAdd += this.GetSpeed() * t;
            this.FramePer += t;
            this.mBtlTrain.SetAdd(body.m_Add, 0f);
        }
        body.TrainBodyUpdate(t);
        // Each call overwrites both flag words, so after the loop they hold the flags of the last
        // car that got this far.
        for (int i = 0; i < 2; i++)
        {
            this.m_OldTrainBtlFlg.Set(i, body.m_TrainBtlFlg.GetFlg(i));
        }
        body.OutRunProc(t);
    }

    private void UpDateBodyParam_NoSync(TrainBody body, float t)
    {
        body.UpDateBodyParam_NoSync(t);
    }

    private void LateUpdateTrainBody(TrainBody body, float t)
    {
        body.LateUpdateProc(t);
    }

    private void LateUpdate_Sync_TrainBody(TrainBody body, float t)
    {
        body.LateUpdateProc_Sync(t);
    }

    /// <summary>
    /// lv_per first holds the train level, whose sign picks the uphill or downhill factor. It is
    /// then rebuilt as (1 - lv × 0.01) × NotchPer. Example: level 5 with an uphill factor of 2
    /// gives lv 10 and 0.9 × NotchPer. Level -5 with a downhill factor of 1 gives 1.05 × NotchPer.
    /// </summary>
    private void UpdateNowSpeedPer(float update_speed)
    {
        this.lv_per = this.mBtlTrain.GetTrainLv();
        if (this.lv_per > 0f)
        {
            this.lv = this.lv_per * this.mBtlTrain.OrgInfo.GetUpHill();
            if (this.BodyList[0].IsOneWheelDrift())
            {
                this.lv_per *= 0.9f;
            }
            if (this.BodyList[0].mTrainBodyData.RainRate > 0f)
            {
                this.lv_per *= this.mBtlTrain.OrgInfo.pNotch_Info.RainHill;
            }
        }
        else
        {
            this.lv = this.lv_per * this.mBtlTrain.OrgInfo.GetDownHill();
            if (this.BodyList[0].IsOneWheelDrift())
            {
                this.lv_per *= 1.03f;
            }
            if (this.BodyList[0].mTrainBodyData.RainRate > 0f)
            {
                this.lv_per *= this.mBtlTrain.OrgInfo.pNotch_Info.RainDown;
            }
        }
        this.lv_per = (1f - this.lv * 0.01f) * this.mBtlTrain.NotchPer;
        // Product of the acceleration factor, the speed-up and clash-down interpolators, both
        // drift multipliers and the notch factor. With every term at 1 the result is 1.
        this.now_speed_per = this.mBtlTrain.GetAddPer() * this.mBtlTrain.m_SpeedUpFrame.Get() * this.mBtlTrain.m_ClashDownFrame.Get() * this.DriftAddPer() * this.Drift2Per() * this.mBtlTrain.NotchPer;
        if (this.mBtlTrain.ChkFlg(1UL))
        {
            // Excess speed over the lightning threshold times 0.1, capped by the table and then
            // scaled by the notch factor. Example: speed 130 against a threshold of 100 gives 3,
            // which a cap of 2 reduces to 2.
            this.spd_sub = (this.mBtlTrain.m_TrainOrg_Add - this.mBtlTrain.OrgInfo.pNotch_Info.LightningFullNotch_Speed) * 0.1f;
            if (this.spd_sub > 0f)
            {
                if (this.spd_sub > this.mBtlTrain.OrgInfo.pNotch_Info.LightningFullNotch_Per)
                {
                    this.spd_sub = this.mBtlTrain.OrgInfo.pNotch_Info.LightningFullNotch_Per;
                }
                this.spd_sub *= this.mBtlTrain.NotchPer;
                this.LightningFullPer.MathChangeEnd(cInter.eInter.eSub, this.spd_sub, 0.1f, false);
            }
        }
        // The bonus is added while the flag is on and also while it is still easing back to 0
        // after the flag is cleared.
        if (this.mBtlTrain.ChkFlg(1UL) || !this.LightningFullPer.IsStop())
        {
            this.LightningFullPer.UpDate(update_speed);
            this.now_speed_per += this.LightningFullPer.Get();
        }
        // For formations with a one-wheel power entry, the bonus rises toward OneWheelPow while a
        // single wheel side is flagged and the car is not jumping. Otherwise it falls toward 0,
        // and it is added only while still moving.
        if (this.mBtlTrain.OrgInfo.pNotch_Info.IsOneWheelPow)
        {
            if (!this.BodyList[0].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
            {
                TrainBody.eTrailBtlFlg.eTBF_JMP_F_TRACK,
                TrainBody.eTrailBtlFlg.eTBF_JMP_B_TRACK
            }))
            {
                if (this.BodyList[0].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_R_WHEEL) || this.BodyList[0].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_L_WHEEL))
                {
                    this.OneWheelPer.MathChangeEnd(cInter.eInter.eAdd, this.mBtlTrain.OrgInfo.pNotch_Info.OneWheelPow, this.mBtlTrain.OrgInfo.pNotch_Info.OneWheelTime, false);
                }
                else
                {
                    this.OneWheelPer.MathChangeEnd(cInter.eInter.eAdd, 0f, this.mBtlTrain.OrgInfo.pNotch_Info.OneWheelAfterTime, false);
                }
            }
            else
            {
                this.OneWheelPer.MathChangeEnd(cInter.eInter.eAdd, 0f, this.mBtlTrain.OrgInfo.pNotch_Info.OneWheelAfterTime, false);
            }
            if (!this.OneWheelPer.IsStop())
            {
                this.OneWheelPer.UpDate(update_speed);
                this.now_speed_per += this.OneWheelPer.Get();
            }
        }
    }

    public float NowSpeedPer()
    {
        return this.now_speed_per;
    }

    /// <summary>
    /// Example: add 100 × factor 1.1 × grade 0.9 gives 99. Breake calls this directly so its
    /// minimum check sees the braked speed.
    /// </summary>
    public void UpdateNowSpeed()
    {
        this.now_speed = this.mBtlTrain.GetAdd() * this.NowSpeedPer() * this.lv_per;
    }

    public float GetSpeed()
    {
        return this.now_speed;
    }

    public float GetNowLv()
    {
        return this.lv_per;
    }

    /// <summary>
    /// Index of the last car before the first stopped one. Example: speeds [1, 1, 0, 1] give 1. It
    /// is 0 when car 0 itself is stopped.
    /// </summary>
    private void ChkLastTrainNo()
    {
        this.mLastTrain = 0;
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            if (this.BodyList[i].GetPrivateSpeedPer() <= 0f)
            {
                return;
            }
            this.mLastTrain = i;
        }
    }

    /// <summary>
    /// Cars without body data are skipped. Both kinds of tail trail are cleared.
    /// </summary>
    public void ClearTail()
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            if (this.BodyList[i].mTrainBodyData != null)
            {
                for (int j = 0; j < this.BodyList[i].mTrainBodyData.TailLight.Length; j++)
                {
                    this.BodyList[i].mTrainBodyData.TailLight[j].Clear();
                }
                for (int k = 0; k < this.BodyList[i].mTrainBodyData.TailLightLocal.Length; k++)
                {
                    this.BodyList[i].mTrainBodyData.TailLightLocal[k].ClearMesh();
                }
            }
        }
    }

    /// <summary>
    /// The add value is reset unless game flag 2 is set, and the per-run flags for no-run, out-run
    /// and bridge are cleared. If the start rail cannot be resolved, the error is logged and no car
    /// is placed.
    /// </summary>
    public void InitPos()
    {
        if (!cGameMgr.Instance.FlgChk(2U))
        {
            this.mBtlTrain.InitAdd();
        }
        this.mBtlTrain.SetFlg(256UL, false);
        this.mBtlTrain.SetFlg(32UL, false);
        this.mBtlTrain.SetFlg(64UL, false);
        this.mBtlTrain.SetFlg(1024UL, false);
        this.InitDriftParam();
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].InitRailBank();
        }
        RailPos railPos = new RailPos(this.SetTopRail, this.SetRailPos);
        if (railPos.r == null)
        {
            Debug.LogError("RailPos Err!!");
            return;
        }
        // A block-checking train resets the rail manager to its start rail. Trains after the first
        // skip this in battle mode.
        if (this.TrainNo > 0 && this.IsBlockCheker)
        {
            if (!cGameMgr.Instance.IsBtlMode())
            {
                cGameMgr.Instance.ResetRailMgrPos(railPos.r.Parent.RailIndex);
            }
        }
        else if (this.IsBlockCheker)
        {
            cGameMgr.Instance.ResetRailMgrPos(railPos.r.Parent.RailIndex);
        }
        // Each car after the first is placed behind the one before it. The gap is the front car's
        // BW_BJ plus this car's FW_FJ, negated along Dir: 3 + 2 with Dir 1 gives -5, and with Dir
        // -1 it gives +5. The previous wheel is used when there is one. Every car needs at least
        // two tracks, because m_Track[1] is read.
        this.BodyList[0].InitRailPos(railPos, 0f, null, null);
        for (int i = 1; i < this.BodyList.Length; i++)
        {
            float joint_len = this.BodyList[i - 1].BW_BJ + this.BodyList[i].FW_FJ;
            if (this.BodyList[i - 1].m_Track[1].FrontWheel.PrevWheel != null)
            {
                railPos = this.BodyList[i - 1].m_Track[1].FrontWheel.PrevWheel.GetRailPos(-joint_len * (float)this.Dir);
            }
            else
            {
                railPos = this.BodyList[i - 1].m_Track[1].FrontWheel.GetRailPos(-joint_len * (float)this.Dir);
            }
            this.BodyList[i].InitRailPos(railPos, this.BodyList[i].FW_FJ, this.BodyList[i - 1].pTrack(1).JointPos, this.BodyList[i - 1].DriftTrack.JointPos);
        }
        // Trails are cleared after the cars move, so no streak connects the old and new positions.
        this.ClearTail();
        if (this.IsBlockCheker)
        {
            this.BlockCheck();
            cGameMgr.Instance.InitFlashObjectWaitTime();
        }
    }

    public bool IsBack()
    {
        return this.mBtlTrain.ChkFlg(4194304UL);
    }

    public void SetActiveTrackSound(bool flg, bool is_top_track_only)
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].SetActiveTrackSound(flg, is_top_track_only);
            this.BodyList[i].mTrainBodyData.ChangeCam();
        }
    }

    /// <summary>
    /// Switches every track sound off, then turns on only the first car's top track sound, and
    /// refreshes each car's camera-dependent setup.
    /// </summary>
    public void SetUpTrackSound()
    {
        this.SetActiveTrackSound(false, false);
        this.BodyList[0].SetActiveTrackSound(true, true);
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].mTrainBodyData.ChangeCam();
        }
    }

    /// <summary>
    /// Coasting step. Non-MT control drops the notch to 0, and drag applies only while moving.
    /// GetSpeed returns the speed cached by the last UpdateNowSpeed, not the value after these
    /// SumAdd calls. OldAdd is taken after drag and before the out-run losses.
    /// </summary>
    public void Speed(float update_speed)
    {
        if (this.mBtlTrain.m_Controll != BtlTrain.eControll.eMT)
        {
            this.mBtlTrain.Notch = 0;
        }
        if (this.GetSpeed() > 0f)
        {
            this.mBtlTrain.SumAdd(-this.SpeedDownParam * cGameMgr.Instance.MgrUpdate_FPS, 0f);
        }
        this.OldAdd = this.mBtlTrain.m_TrainOrg_Add;
        if (this.mBtlTrain.ChkFlg(32UL))
        {
            this.mBtlTrain.SumAdd(-this.mBtlTrain.OrgInfo.pNotch_Info.OutRun_Top * cGameMgr.Instance.MgrUpdate_FPS, 0f);
        }
        if (this.mBtlTrain.ChkFlg(64UL))
        {
            this.mBtlTrain.SumAdd(-this.mBtlTrain.OrgInfo.pNotch_Info.OutRun_Other * (float)this.mBtlTrain.m_OutRunCnt * cGameMgr.Instance.MgrUpdate_FPS, 0f);
        }
        // Losing speed through an out-run cannot push speed below OutRun_Speed. Example: OldAdd
        // 120, floor 100, cached speed 95: add is set to 100.
        if (this.mBtlTrain.ChkFlg(96UL) && this.OldAdd >= this.mBtlTrain.OrgInfo.pNotch_Info.OutRun_Speed && this.GetSpeed() < this.mBtlTrain.OrgInfo.pNotch_Info.OutRun_Speed)
        {
            this.mBtlTrain.SetAdd(this.mBtlTrain.OrgInfo.pNotch_Info.OutRun_Speed, 0f);
        }
        if (this.GetSpeed() < 0f)
        {
            this.mBtlTrain.SetAdd(0f, 0f);
        }
    }

    public void InitInput()
    {
        this.NormMaxSpeed = -1f;
    }

    /// <summary>
    /// Clears the brake, then does nothing if the no-run flag is set or the first car is in a
    /// Dosan, clash-fly, high-jump or level-jump state.
    /// </summary>
    public void SpeedAdd(float update_speed)
    {
        this.mBtlTrain.Break = 0;
        if (this.mBtlTrain.ChkFlg(256UL))
        {
            return;
        }
        if (this.BodyList[0].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_DOSAN_ENABLE,
            TrainBody.eTrailBtlFlg.eTBF_DOSAN_SKY,
            TrainBody.eTrailBtlFlg.eTBF_DOSAN_BOUND_F
        }) || this.BodyList[0].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY,
            TrainBody.eTrailBtlFlg.eTBF_HI_JUMP,
            TrainBody.eTrailBtlFlg.eTBF_HI_JUMP_NOW
        }) || this.BodyList[0].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_LV_JUMP
        }))
        {
            return;
        }
        if (this.mBtlTrain.m_Controll == BtlTrain.eControll.eRT || this.mBtlTrain.m_Controll == BtlTrain.eControll.eCONT_CPU)
        {
            // Automatic notching for RT and CPU control: Tlk shrinks as speed grows. The notch
            // moves up when the next notch's value exceeds Tlk and down when the current one falls
            // below it, at most one step each way per call, and never below 1 by stepping down.
            this.Tlk = this.mBtlTrain.OrgInfo.pNotch_Info.Weight - this.GetSpeed() * this.mBtlTrain.OrgInfo.GetNoneTlk();
            if (this.mBtlTrain.Notch < this.mBtlTrain.OrgInfo.Notch_Cnt && this.mBtlTrain.OrgInfo.Tlk(this.mBtlTrain.Notch + 1) > this.Tlk)
            {
                this.mBtlTrain.Notch++;
            }
            if (this.mBtlTrain.Notch > 1 && this.mBtlTrain.OrgInfo.Tlk(this.mBtlTrain.Notch) < this.Tlk)
            {
                this.mBtlTrain.Notch--;
            }
        }
        this.NormMaxSpeed = this.mBtlTrain.OrgInfo.GetFullSpeed(this.mBtlTrain.Notch);
        this.NotchMaxSpeed = this.NormMaxSpeed * this.mBtlTrain.m_GasTarbinPower;
        if (this.mBtlTrain.m_TrainOrg_Add < this.NotchMaxSpeed && !this.BodyList[0].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_CLASH,
            TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY
        }))
        {
            // Acceleration fades as speed nears the notch maximum. Example: add 60 against a
            // maximum of 80 gives 0.25. Rain multiplies it by RainAdd. This NotchPer field is
            // separate from mBtlTrain.NotchPer, and both appear in the product.
            this.NotchPer = 1f - this.mBtlTrain.m_TrainOrg_Add / this.NotchMaxSpeed;
            if (this.BodyList[0].mTrainBodyData.RainRate > 0f)
            {
                this.NotchPer *= this.mBtlTrain.OrgInfo.pNotch_Info.RainAdd;
            }
            this.mBtlTrain.SumAdd(this.mBtlTrain.OrgInfo.GetAddBest() * this.NotchPer * this.mBtlTrain.OrgInfo.GetAdd(this.mBtlTrain.Notch) * this.mBtlTrain.m_GasTarbinPower * this.mBtlTrain.NotchPer * cGameMgr.Instance.MgrUpdate_FPS, 0f);
            // The lightning full notch fires only in the 0.6 window BreakeRelease opens, only once
            // (flag 1), and only above the threshold speed. It starts the timer that UpdateInit
            // counts down, closes the window and plays the sound.
            if (this.mBtlTrain.m_Breake_ReleaseFrame > 0f && !this.mBtlTrain.ChkFlg(1UL) && this.mBtlTrain.m_TrainOrg_Add > this.mBtlTrain.OrgInfo.pNotch_Info.LightningFullNotch_Speed)
            {
                this.mBtlTrain.mLightningFullNotchTime = this.mBtlTrain.OrgInfo.pNotch_Info.LightningFullNotch_Frame;
                this.mBtlTrain.SetFlg(1UL, true);
                this.mBtlTrain.m_Breake_ReleaseFrame = 0f;
                this.PlayLightningFullNotch();
            }
        }
        this.OldAdd = this.mBtlTrain.m_TrainOrg_Add;
        if (this.mBtlTrain.ChkFlg(32UL))
        {
            this.mBtlTrain.SumAdd(-this.mBtlTrain.OrgInfo.pNotch_Info.OutRun_Top * cGameMgr.Instance.MgrUpdate_FPS, 0f);
        }
        if (this.mBtlTrain.ChkFlg(64UL))
        {
            this.mBtlTrain.SumAdd(-this.mBtlTrain.OrgInfo.pNotch_Info.OutRun_Other * (float)this.mBtlTrain.m_OutRunCnt * cGameMgr.Instance.MgrUpdate_FPS, 0f);
        }
        // Unlike Speed, this floor applies without checking the out-run flags.
        if (this.OldAdd >= this.mBtlTrain.OrgInfo.pNotch_Info.OutRun_Speed && this.mBtlTrain.m_TrainOrg_Add < this.mBtlTrain.OrgInfo.pNotch_Info.OutRun_Speed)
        {
            this.mBtlTrain.SetAdd(this.mBtlTrain.OrgInfo.pNotch_Info.OutRun_Speed, 0f);
        }
    }

    /// <summary>
    /// Blocked in the same car states as SpeedAdd. RT and CPU control set the brake step
    /// themselves, flag 2 marks braking while moving, and m_Breake_Frame feeds the end-of-frame
    /// reset in UpdateInit.
    /// </summary>
    public void Breake(float update_speed, float min = 0f)
    {
        if (this.BodyList[0].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_DOSAN_ENABLE,
            TrainBody.eTrailBtlFlg.eTBF_DOSAN_SKY,
            TrainBody.eTrailBtlFlg.eTBF_DOSAN_BOUND_F
        }) || this.BodyList[0].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY,
            TrainBody.eTrailBtlFlg.eTBF_HI_JUMP,
            TrainBody.eTrailBtlFlg.eTBF_HI_JUMP_NOW
        }) || this.BodyList[0].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_LV_JUMP
        }))
        {
            return;
        }
        this.mBtlTrain.Notch = 0;
        if (this.mBtlTrain.m_Controll == BtlTrain.eControll.eRT || this.mBtlTrain.m_Controll == BtlTrain.eControll.eCONT_CPU)
        {
            this.mBtlTrain.Break = this.BreakeCnt;
        }
        if (this.GetSpeed() != 0f)
        {
            this.mBtlTrain.SetFlg(2UL, true);
        }
        this.mBtlTrain.m_Breake_Frame += update_speed;
        // For the first 0.5 of braking time the first-stage strength is used, after that the
        // second. Force is stage × Break × 0.25 × FPS, so 4 steps give 1 × stage × FPS and the
        // E233's 8 give twice that.
        if (this.mBtlTrain.m_Breake_Frame < 0.5f)
        {
            this.breake_add = -this.mBtlTrain.OrgInfo.pNotch_Info.First_Breake * (float)this.mBtlTrain.Break * 0.25f * cGameMgr.Instance.MgrUpdate_FPS;
        }
        else
        {
            this.breake_add = -this.mBtlTrain.OrgInfo.pNotch_Info.Second_Breake * (float)this.mBtlTrain.Break * 0.25f * cGameMgr.Instance.MgrUpdate_FPS;
        }
        if (this.BodyList[0].mTrainBodyData.RainRate > 0f)
        {
            this.breake_add *= this.mBtlTrain.OrgInfo.pNotch_Info.RainBreake;
        }
        this.mBtlTrain.SumAdd(this.breake_add, 0f);
        this.UpdateNowSpeed();
        // Speed is recomputed just above, so this check uses the braked speed. Dropping below min
        // sets add back to min.
        if (this.GetSpeed() < min)
        {
            this.mBtlTrain.SetAdd(min, 0f);
        }
        // The front suspension target is refreshed every 0.3 of braking time, following the
        // current speed.
        this.FrontSuspentionTime -= update_speed;
        if (this.FrontSuspentionTime <= 0f)
        {
            this.SetFrontSuspention();
        }
    }

    /// <summary>
    /// Opens the 0.6 window that lets SpeedAdd fire the lightning full notch. It eases both
    /// suspensions back over 0.3 and zeroes their timers so the next brake or coast refreshes them
    /// at once. It also clears the brake flags.
    /// </summary>
    public void BreakeRelease(float update_speed, bool is_sp)
    {
        this.mBtlTrain.m_Breake_ReleaseFrame = 0.6f;
        this.FTrack_Suspention.Set(cInter.eInter.eSub, 0f, 0.3f);
        this.BTrack_Suspention.Set(cInter.eInter.eSub, 0f, 0.3f);
        this.FrontSuspentionTime = 0f;
        this.BackSuspentionTime = 0f;
        this.PlayBreakeOut();
        this.mBtlTrain.SetFlg(6UL, false);
        this.mBtlTrain.Break = 0;
        // The counter drain is random: 100 to 130 for a normal release and 300 to 390 for an
        // emergency one. It is floored at 0, and below 3 the refill flag turns on, which
        // UpdateInit then runs.
        if (is_sp)
        {
            this.mBtlTrain.m_Comp -= (50f + UnityEngine.Random.Range(50f, 80f)) * 3f;
        }
        else
        {
            this.mBtlTrain.m_Comp -= 50f + UnityEngine.Random.Range(50f, 80f);
        }
        if (this.mBtlTrain.m_Comp < 0f)
        {
            this.mBtlTrain.m_Comp = 0f;
        }
        if (this.mBtlTrain.m_Comp < 3f && !this.mBtlTrain.CompFlg)
        {
            this.mBtlTrain.CompFlg = true;
        }
    }

    /// <summary>
    /// Blocked in the same states as Breake. It sets flag mask 6, which BreakeRelease clears, and
    /// uses a fixed SpBreake × FPS with no staging. GetSpeed is not recomputed before the zero
    /// check, so that check sees the pre-brake cached speed.
    /// </summary>
    public void BreakeSP(float update_speed)
    {
        if (this.BodyList[0].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_DOSAN_ENABLE,
            TrainBody.eTrailBtlFlg.eTBF_DOSAN_SKY,
            TrainBody.eTrailBtlFlg.eTBF_DOSAN_BOUND_F
        }) || this.BodyList[0].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY,
            TrainBody.eTrailBtlFlg.eTBF_HI_JUMP,
            TrainBody.eTrailBtlFlg.eTBF_HI_JUMP_NOW
        }) || this.BodyList[0].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_LV_JUMP
        }))
        {
            return;
        }
        this.mBtlTrain.Notch = 0;
        if (this.mBtlTrain.m_Controll == BtlTrain.eControll.eRT || this.mBtlTrain.m_Controll == BtlTrain.eControll.eCONT_CPU)
        {
            this.mBtlTrain.Break = this.SPBreakeCnt;
        }
        if (this.GetSpeed() != 0f)
        {
            this.mBtlTrain.SetFlg(6UL, true);
        }
        this.breake_add = -this.mBtlTrain.OrgInfo.pNotch_Info.SpBreake * cGameMgr.Instance.MgrUpdate_FPS;
        if (this.BodyList[0].mTrainBodyData.RainRate > 0f)
        {
            this.breake_add *= this.mBtlTrain.OrgInfo.pNotch_Info.RainBreake;
        }
        this.mBtlTrain.SumAdd(this.breake_add, 0f);
        if (this.GetSpeed() < 0f)
        {
            this.mBtlTrain.SetAdd(0f, 0f);
        }
        this.FrontSuspentionTime -= update_speed;
        if (this.FrontSuspentionTime <= 0f)
        {
            this.SetFrontSuspention();
        }
    }

    /// <summary>
    /// CPU acceleration, with the cap first converted by DSpeed. The divisor eases toward 6 under a
    /// distance of 300, 4 under 400, and 2 beyond that, so the CPU speeds up harder when len is
    /// larger. Example: len 250 aims for GetAddBest / 6.
    /// </summary>
    public void CPUSpeedAdd(float update_speed, float max, float len)
    {
        max = cGameMgr.Instance.DSpeed(max);
        if (len < 300f)
        {
            this.CPUAddPer.ChangeEnd(cInter.eInter.eAddSub, 6f, 1f);
            this.mBtlTrain.SumAdd(this.mBtlTrain.OrgInfo.GetAddBest() / this.CPUAddPer.Get() * cGameMgr.Instance.MgrUpdate_FPS, 0f);
        }
        else if (len < 400f)
        {
            this.CPUAddPer.ChangeEnd(cInter.eInter.eAddSub, 4f, 1f);
            this.mBtlTrain.SumAdd(this.mBtlTrain.OrgInfo.GetAddBest() / this.CPUAddPer.Get() * cGameMgr.Instance.MgrUpdate_FPS, 0f);
        }
        else
        {
            this.CPUAddPer.ChangeEnd(cInter.eInter.eAddSub, 2f, 1f);
            this.mBtlTrain.SumAdd(this.mBtlTrain.OrgInfo.GetAddBest() / this.CPUAddPer.Get() * cGameMgr.Instance.MgrUpdate_FPS, 0f);
        }
        if (this.mBtlTrain.m_TrainOrg_Add > max)
        {
            this.mBtlTrain.SetAdd(max, 0f);
        }
    }

    /// <summary>
    /// CPU braking with divisor targets of 4 under 200, 3 under 300 and 2 beyond, so the CPU brakes
    /// harder the farther away it is, with a floor at the converted min_spd.
    /// </summary>
    public void CPUBreake(float update_speed, float min_spd, float len)
    {
        min_spd = cGameMgr.Instance.DSpeed(min_spd);
        if (len < 200f)
        {
            this.CPUBreakePer.ChangeEnd(cInter.eInter.eAddSub, 4f, 1f);
            this.mBtlTrain.SumAdd(-(this.mBtlTrain.OrgInfo.pNotch_Info.First_Breake / this.CPUBreakePer.Get()) * cGameMgr.Instance.MgrUpdate_FPS, 0f);
        }
        else if (len < 300f)
        {
            this.CPUBreakePer.ChangeEnd(cInter.eInter.eAddSub, 3f, 1f);
            this.mBtlTrain.SumAdd(-(this.mBtlTrain.OrgInfo.pNotch_Info.First_Breake / this.CPUBreakePer.Get()) * cGameMgr.Instance.MgrUpdate_FPS, 0f);
        }
        else
        {
            this.CPUBreakePer.ChangeEnd(cInter.eInter.eAddSub, 2f, 1f);
            this.mBtlTrain.SumAdd(-(this.mBtlTrain.OrgInfo.pNotch_Info.First_Breake / this.CPUBreakePer.Get()) * cGameMgr.Instance.MgrUpdate_FPS, 0f);
        }
        if (this.mBtlTrain.m_TrainOrg_Add < min_spd)
        {
            this.mBtlTrain.SetAdd(min_spd, 0f);
        }
    }

    /// <summary>
    /// Restarts the four-step shake scaled by per, with step 0 starting from the current shake
    /// value.
    /// </summary>
    private void Set_Sheake(float per)
    {
        float frame_max = CamShake.Get();
        CamShake.Set(0, cInter.eInter.eSub2, frame_max, -0.75f * per, 2f);
        CamShake.Set(1, cInter.eInter.eAddSub, 0.5f * per, 2f);
        CamShake.Set(2, cInter.eInter.eAddSub, -0.25f * per, 2f);
        CamShake.Set(3, cInter.eInter.eAddSub, 0f, 2f);
        CamShake.SetLoop(false);
        CamShake.ReStart();
    }

    /// <summary>
    /// Opens a 180-step Dosan window that UpdateInit counts down. Dosan_L does the same for the
    /// left side.
    /// </summary>
    private bool Dosan_R()
    {
        this.m_Dosan_R_Frame = 180f;
        return true;
    }

    private bool Dosan_L()
    {
        this.m_Dosan_L_Frame = 180f;
        return true;
    }

    private void Dosan(float f)
    {
        this.m_Dosan_R_Frame = f;
        this.m_Dosan_L_Frame = f;
    }

    /// <summary>
    /// Sets the Dosan enable flag on every car and returns false. That flag blocks SpeedAdd, Breake
    /// and BreakeSP.
    /// </summary>
    private bool Dosan_Jump()
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
            {
                TrainBody.eTrailBtlFlg.eTBF_DOSAN_ENABLE
            }, true);
        }
        return false;
    }

    /// <summary>
    /// Tries a left lane change or drift for car train_no. It returns true only when a move was
    /// started. Slow cars (unless no_speed) and cars already changing or jumping tracks are
    /// refused. One-wheel drift or a downward pad starts a one-wheel drift attempt and still
    /// returns false.
    /// </summary>
    public bool ChkLeft_Rail(int train_no, float pad_y, bool no_speed = false, int drift_track = -1)
    {
        if (!no_speed && this.IsSpeedMin(train_no))
        {
            return false;
        }
        if (this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_CNG_F_TRACK,
            TrainBody.eTrailBtlFlg.eTBF_CNG_B_TRACK
        }) || this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_JMP_F_TRACK,
            TrainBody.eTrailBtlFlg.eTBF_JMP_B_TRACK
        }))
        {
            return false;
        }
        if (this.BodyList[train_no].IsOneWheelDrift() || pad_y < 0f)
        {
            this.OneWheelDrift_L(train_no, no_speed);
            return false;
        }
        // Single-track formations never switch rails by track number. They start or continue a
        // one-track drift, or Deki with pad up starts a reverse drift, and the result is always
        // true.
        if (this.IsOneTrack())
        {
            if (this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
            {
                TrainBody.eTrailBtlFlg.eTBF_DRIFT
            }) && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
            {
                TrainBody.eTrailBtlFlg.eTBF_1TRACK_DRIFT_L
            }))
            {
                if (this.BodyList[train_no].ChkLeft_Rail(0))
                {
                    this.to_rail_pos.Copy(this.BodyList[train_no].ToDriftRailLine);
                    this.BodyList[train_no].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_1TRACK_DRIFT_L
                    }, true);
                    this.BodyList[train_no].ToDriftRailLine.Copy(this.to_rail_pos);
                    this.BodyList[train_no].SetToRail(0, -1, true, this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame, this.mBtlTrain.OrgInfo.pNotch_Info.Jump);
                }
                else
                {
                    this.BodyList[train_no].OneTrackDrift(0, this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame, this.mBtlTrain.OrgInfo.pNotch_Info.Jump);
                }
            }
            else if (this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
            {
                TrainBody.eTrailBtlFlg.eTBF_1TRACK_DRIFT_L,
                TrainBody.eTrailBtlFlg.eTBF_1TRACK_DRIFT_R
            }))
            {
                this.BodyList[train_no].OneTrackDrift(0, this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame, this.mBtlTrain.OrgInfo.pNotch_Info.Jump);
            }
            else if (this.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki && pad_y > 0f)
            {
                this.BodyList[train_no].RevDrift(-1, this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame, this.mBtlTrain.OrgInfo.pNotch_Info.Jump);
            }
            else
            {
                this.BodyList[train_no].OneTrackDrift(-1, this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame, this.mBtlTrain.OrgInfo.pNotch_Info.Jump);
            }
            return true;
        }
        int track_no = 0;
        if (this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_DRIFT
        }) && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_L_MOVE
        }))
        {
            track_no = 1;
        }
        // Track choice for two-track trains. A car already drifting left keeps the track its move
        // flags imply, flipped when reversing. Otherwise pad up picks track 1, drift_track 0 or 1
        // overrides that, and reversing swaps it. Example: not reversing, pad 0.5 gives track 1;
        // reversing gives 0.
        if (this.IsBack() && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_DRIFT
        }) && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_BL_MOVE
        }))
        {
            track_no = 1;
        }
        else if (!this.IsBack() && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_DRIFT
        }) && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_BL_MOVE
        }))
        {
            track_no = 0;
        }
        else if (this.IsBack() && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_DRIFT
        }) && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_L_MOVE
        }))
        {
            track_no = 0;
        }
        else if (!this.IsBack() && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_DRIFT
        }) && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_L_MOVE
        }))
        {
            track_no = 1;
        }
        else
        {
            if (pad_y > 0f)
            {
                track_no = 1;
            }
            if (drift_track >= 0 && drift_track <= 1)
            {
                track_no = drift_track;
            }
            if (this.IsBack())
            {
                if (track_no == 1)
                {
                    track_no = 0;
                }
                else
                {
                    track_no = 1;
                }
            }
        }
        if (this.BodyList[train_no].ChkLeft_Rail(track_no))
        {
            // Saves the target rail found by ChkLeft_Rail before the flag and neighbour calls
            // below. It is copied back just before SetToRail.
            this.to_rail_pos.Copy(this.BodyList[train_no].ToDriftRailLine);
            bool is_jump = false;
            // The default move time is 0.8 of ChangeFrame. The top-track and pad-up branches use
            // the full ChangeFrame, and non-top cars then take 0.75 of that. Example: ChangeFrame
            // 20 gives 16 here, and 15 for a non-top car in the full-time branches.
            float frame_max = this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame * 0.8f;
            // Moving onto the top track makes the top car jump and straightens a one-wheel car.
            // When the back track is already moving, the car behind (or ahead, when reversing) is
            // pulled to the other track.
            if (track_no == this.GetTopTrack())
            {
                if (train_no == this.GetTopBody())
                {
                    is_jump = true;
                    if (this.BodyList[train_no].IsOneWheelDrift())
                    {
                        this.BodyList[train_no].FrontMoveX(0f, frame_max, cInter.eInter.eFlat);
                    }
                }
                frame_max = this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame;
                this.BodyList[train_no].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_L_MOVE
                }, true);
                if (this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_BL_MOVE
                }))
                {
                    this.BodyList[train_no].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_BL_COMP_TO_END
                    }, true);
                    if (this.IsBack())
                    {
                        if (train_no > 0)
                        {
                            this.SetTrainDrift(train_no - 1, 0, false, frame_max, 0f, true, 1, true);
                        }
                    }
                    else if (train_no < this.BodyList.Length - 1)
                    {
                        this.SetTrainDrift(train_no + 1, 1, false, frame_max, 0f, true, -1, true);
                    }
                }
            }
            else if (pad_y > 0f)
            {
                is_jump = true;
                frame_max = this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame;
                if (this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_BR_MOVE
                }))
                {
                    if (train_no == this.GetTopBody())
                    {
                        this.SetDrift2();
                    }
                    this.BodyList[train_no].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_BR_COMP_TO_END,
                        TrainBody.eTrailBtlFlg.eTBF_BL_COMP_TO_END
                    }, true);
                }
                else
                {
                    this.BodyList[train_no].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_BL_MOVE,
                        TrainBody.eTrailBtlFlg.eTBF_BR_COMP_TO_END
                    }, true);
                }
                if (this.IsBack())
                {
                    if (train_no > 0)
                    {
                        this.SetTrainDrift(train_no - 1, 1, false, frame_max, 0f, false, 1, true);
                    }
                }
                else if (train_no < this.BodyList.Length - 1)
                {
                    this.SetTrainDrift(train_no + 1, 0, false, frame_max, 0f, false, -1, true);
                }
            }
            else
            {
                // Default case: the neighbour follows as a back-track drift unless the back track
                // is moving right, which instead finishes both moves and, for the top car,
                // triggers the second drift.
                bool is_back_track = true;
                if (this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_BR_MOVE
                }))
                {
                    is_back_track = false;
                    if (train_no == this.GetTopBody())
                    {
                        this.SetDrift2();
                    }
                    this.BodyList[train_no].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_BR_COMP_TO_END,
                        TrainBody.eTrailBtlFlg.eTBF_BL_COMP_TO_END
                    }, true);
                }
                if (this.IsBack())
                {
                    if (train_no > 0)
                    {
                        this.SetTrainDrift(train_no - 1, 1, false, frame_max, 0f, is_back_track, 1, true);
                    }
                }
                else if (train_no < this.BodyList.Length - 1)
                {
                    this.SetTrainDrift(train_no + 1, 0, false, frame_max, 0f, is_back_track, -1, true);
                }
            }
            if (train_no != this.GetTopBody())
            {
                frame_max *= 0.75f;
            }
            this.BodyList[train_no].ToDriftRailLine.Copy(this.to_rail_pos);
            // Direction -1 selects the left move. The rail restored from to_rail_pos is the one
            // this body steers to.
            this.BodyList[train_no].SetToRail(track_no, -1, is_jump, frame_max, this.mBtlTrain.OrgInfo.pNotch_Info.Jump);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Mirror of ChkLeft_Rail for the right side. Left and right flags trade places, SetToRail gets
    /// direction 1, and the direction passed to neighbour drifts is reversed.
    /// </summary>
    public bool ChkRight_Rail(int train_no, float pad_y, bool no_speed = false, int drift_track = -1)
    {
        if (!no_speed && this.IsSpeedMin(train_no))
        {
            return false;
        }
        if (this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_CNG_F_TRACK,
            TrainBody.eTrailBtlFlg.eTBF_CNG_B_TRACK
        }) || this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_JMP_F_TRACK,
            TrainBody.eTrailBtlFlg.eTBF_JMP_B_TRACK
        }))
        {
            return false;
        }
        if (this.BodyList[train_no].IsOneWheelDrift() || pad_y < 0f)
        {
            this.OneWheelDrift_R(train_no, no_speed);
            return false;
        }
        // Same single-track handling as the left case, with the right one-track flag and direction
        // 1.
        if (this.IsOneTrack())
        {
            if (this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
            {
                TrainBody.eTrailBtlFlg.eTBF_DRIFT
            }) && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
            {
                TrainBody.eTrailBtlFlg.eTBF_1TRACK_DRIFT_R
            }))
            {
                if (this.BodyList[train_no].ChkRight_Rail(0))
                {
                    this.to_rail_pos.Copy(this.BodyList[train_no].ToDriftRailLine);
                    this.BodyList[train_no].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_1TRACK_DRIFT_R
                    }, true);
                    this.BodyList[train_no].ToDriftRailLine.Copy(this.to_rail_pos);
                    this.BodyList[train_no].SetToRail(0, 1, true, this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame, this.mBtlTrain.OrgInfo.pNotch_Info.Jump);
                }
                else
                {
                    this.BodyList[train_no].OneTrackDrift(0, this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame, this.mBtlTrain.OrgInfo.pNotch_Info.Jump);
                }
            }
            else if (this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
            {
                TrainBody.eTrailBtlFlg.eTBF_1TRACK_DRIFT_L,
                TrainBody.eTrailBtlFlg.eTBF_1TRACK_DRIFT_R
            }))
            {
                this.BodyList[train_no].OneTrackDrift(0, this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame, this.mBtlTrain.OrgInfo.pNotch_Info.Jump);
            }
            else if (this.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki && pad_y > 0f)
            {
                this.BodyList[train_no].RevDrift(1, this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame, this.mBtlTrain.OrgInfo.pNotch_Info.Jump);
            }
            else
            {
                this.BodyList[train_no].OneTrackDrift(1, this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame, this.mBtlTrain.OrgInfo.pNotch_Info.Jump);
            }
            return true;
        }
        // Same track choice as the left case, using the right and back-right move flags.
        int track_no = 0;
        if (this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_DRIFT
        }) && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_R_MOVE
        }))
        {
            track_no = 1;
        }
        if (this.IsBack() && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_DRIFT
        }) && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_BR_MOVE
        }))
        {
            track_no = 1;
        }
        else if (!this.IsBack() && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_DRIFT
        }) && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_BR_MOVE
        }))
        {
            track_no = 0;
        }
        else if (this.IsBack() && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_DRIFT
        }) && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_R_MOVE
        }))
        {
            track_no = 0;
        }
        else if (!this.IsBack() && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_DRIFT
        }) && this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_R_MOVE
        }))
        {
            track_no = 1;
        }
        else
        {
            if (pad_y > 0f)
            {
                track_no = 1;
            }
            if (drift_track >= 0 && drift_track <= 1)
            {
                track_no = drift_track;
            }
            if (this.IsBack())
            {
                if (track_no == 1)
                {
                    track_no = 0;
                }
                else
                {
                    track_no = 1;
                }
            }
        }
        if (this.BodyList[train_no].ChkRight_Rail(track_no))
        {
            // Saved here and restored before SetToRail, as in ChkLeft_Rail.
            this.to_rail_pos.Copy(this.BodyList[train_no].ToDriftRailLine);
            bool is_jump = false;
            // Same time rules as ChkLeft_Rail: 0.8 of ChangeFrame by default, full time in the
            // top-track and pad-up branches, 0.75 of that for non-top cars.
            float frame_max = this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame * 0.8f;
            if (track_no == this.GetTopTrack())
            {
                if (train_no == this.GetTopBody())
                {
                    is_jump = true;
                    if (this.BodyList[train_no].IsOneWheelDrift())
                    {
                        this.BodyList[train_no].FrontMoveX(0f, frame_max, cInter.eInter.eFlat);
                    }
                }
                frame_max = this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame;
                this.BodyList[train_no].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_R_MOVE
                }, true);
                if (this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_BR_MOVE
                }))
                {
                    this.BodyList[train_no].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_BR_COMP_TO_END
                    }, true);
                    if (this.IsBack())
                    {
                        if (train_no > 0)
                        {
                            this.SetTrainDrift(train_no - 1, 0, false, frame_max, 0f, true, -1, true);
                        }
                    }
                    else if (train_no < this.BodyList.Length - 1)
                    {
                        this.SetTrainDrift(train_no + 1, 1, false, frame_max, 0f, true, 1, true);
                    }
                }
            }
            else if (pad_y > 0f)
            {
                is_jump = true;
                frame_max = this.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame;
                if (this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_BL_MOVE
                }))
                {
                    if (train_no == this.GetTopBody())
                    {
                        this.SetDrift2();
                    }
                    this.BodyList[train_no].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_BR_COMP_TO_END,
                        TrainBody.eTrailBtlFlg.eTBF_BL_COMP_TO_END
                    }, true);
                }
                else
                {
                    this.BodyList[train_no].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_BR_MOVE,
                        TrainBody.eTrailBtlFlg.eTBF_BL_COMP_TO_END
                    }, true);
                }
                if (this.IsBack())
                {
                    if (train_no > 0)
                    {
                        this.SetTrainDrift(train_no - 1, 1, false, frame_max, 0f, false, -1, true);
                    }
                }
                else if (train_no < this.BodyList.Length - 1)
                {
                    this.SetTrainDrift(train_no + 1, 0, false, frame_max, 0f, false, 1, true);
                }
            }
            else
            {
                bool is_back_track = true;
                if (this.BodyList[train_no].ChkBtlFlg(new TrainBody.eTrailBtlFlg[]
                {
                    TrainBody.eTrailBtlFlg.eTBF_BL_MOVE
                }))
                {
                    is_back_track = false;
                    if (train_no == this.GetTopBody())
                    {
                        this.SetDrift2();
                    }
                    this.BodyList[train_no].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_BR_COMP_TO_END,
                        TrainBody.eTrailBtlFlg.eTBF_BL_COMP_TO_END
                    }, true);
                }
                if (this.IsBack())
                {
                    if (train_no > 0)
                    {
                        this.SetTrainDrift(train_no - 1, 1, false, frame_max, 0f, is_back_track, -1, true);
                    }
                }
                else if (train_no < this.BodyList.Length - 1)
                {
                    this.SetTrainDrift(train_no + 1, 0, false, frame_max, 0f, is_back_track, 1, true);
                }
            }
            if (train_no != this.GetTopBody())
            {
                frame_max *= 0.75f;
            }
            this.BodyList[train_no].ToDriftRailLine.Copy(this.to_rail_pos);
            this.BodyList[train_no].SetToRail(track_no, 1, is_jump, frame_max, this.mBtlTrain.OrgInfo.pNotch_Info.Jump);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies the second drift multiplier now, raises the flag that UpdateInit passes to every car
    /// for one frame, and plays the back-drift sound.
    /// </summary>
    private void SetDrift2()
    {
        this.SetDrift2(1f);
        this.mBtlTrain.SetFlg(1048576UL, true);
        this.PlayBackDrift();
    }

    /// <summary>
    /// The no_speed argument is not used here. The speed check is always applied before the body's
    /// one-wheel drift.
    /// </summary>
    private bool OneWheelDrift_R(int train_no, bool no_speed = false)
    {
        return !this.IsSpeedMin(train_no) && this.BodyList[train_no].OneWheelDrift_R();
    }

    private bool OneWheelDrift_L(int train_no, bool no_speed = false)
    {
        return !this.IsSpeedMin(train_no) && this.BodyList[train_no].OneWheelDrift_L();
    }

    /// <summary>
    /// True when the saved speed is below the game speed in size. With game speed 1: 0.5 and -0.5
    /// give true, 1 gives false, and 0 gives true.
    /// </summary>
    private bool IsSpeedMin(int train_no)
    {
        return (this.BodyList[train_no].SaveSpeed >= 0f && this.BodyList[train_no].SaveSpeed < cGameMgr.Instance.GameSpeed()) || (this.BodyList[train_no].SaveSpeed <= 0f && this.BodyList[train_no].SaveSpeed > -cGameMgr.Instance.GameSpeed());
    }

    /// <summary>
    /// A positive value makes EventJump scale the jump by this value and ignore speed. 0 restores
    /// the speed-based path.
    /// </summary>
    public void SetTrainLvJumpPer(float per)
    {
        this.LvJumpPer = per;
    }

    /// <summary>
    /// Scales the event jump by speed: nothing at or below param[0] km, linear up to param[1],
    /// capped at 1.25. Example: 100 to 200 with 150 gives 0.5. 260 gives 1.6, cut to 1.25. Height
    /// and time are param[2] and param[3].
    /// </summary>
    public void EventJump(event_data p)
    {
        if (this.LvJumpPer > 0f)
        {
            this.SetTrainJump(0, p.param[2] * this.LvJumpPer, p.param[3] * this.LvJumpPer);
            return;
        }
        float km = cGameMgr.Instance.ToKm(this.GetSpeed());
        if (km <= p.param[0])
        {
            return;
        }
        float per = (km - p.param[0]) / (p.param[1] - p.param[0]);
        if (per > 1.25f)
        {
            per = 1.25f;
        }
        this.SetTrainJump(0, p.param[2] * per, p.param[3] * per);
    }

    /// <summary>
    /// LV_JUMP blocks SpeedAdd and both brakes while set. The back of the car jumps from the rail
    /// and wheel length under its first track.
    /// </summary>
    public void SetTrainJump(int train_no, float jump_h, float jump_sec)
    {
        this.BodyList[train_no].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
        {
            TrainBody.eTrailBtlFlg.eTBF_LV_JUMP
        }, true);
        this.BodyList[train_no].SetFrontJump(jump_h, jump_sec, true, true);
        this.BodyList[train_no].SetBackJumpRail(jump_h, jump_sec, this.BodyList[train_no].pTrack(0).FrontWheel.NowRail, this.BodyList[train_no].pTrack(0).FrontWheel.WheelLength);
    }

    /// <summary>
    /// Moves one car onto a track in direction dir. A track that copies a parent only allows the
    /// front-to-back drift on track 0. Otherwise the rail change is checked first, and direction 0
    /// changes nothing.
    /// </summary>
    public bool SetTrainDrift(int train_no, int track_no, bool jump_flg, float move_frame, float jump_h, bool is_back_track, int dir, bool is_search)
    {
        if (this.BodyList[train_no].pTrack(track_no).CopyParentTrack != null)
        {
            if (track_no == 0 && is_back_track)
            {
                this.BodyList[train_no].FrontDrift_To_BackDrift(180f, jump_flg, move_frame, jump_h, is_back_track, dir);
                return true;
            }
            return false;
        }
        else
        {
            bool is_change = false;
            if (dir > 0)
            {
                is_change = this.BodyList[train_no].ChkRight_Rail(track_no);
            }
            else if (dir < 0)
            {
                is_change = this.BodyList[train_no].ChkLeft_Rail(track_no);
            }
            if (is_change)
            {
                this.BodyList[train_no].SetToRail(track_no, dir, jump_flg, move_frame, jump_h);
                if (track_no == 0 && is_back_track)
                {
                    this.BodyList[train_no].FrontDrift_To_BackDrift(180f, jump_flg, move_frame, jump_h, is_back_track, dir);
                    return true;
                }
                // A successful move on a back track passes a front-to-back drift to the next car,
                // which searches track 0 over 60.
                if (track_no > 0 && is_back_track && train_no < this.BodyList.Length - 1)
                {
                    this.BodyList[train_no + 1].SetBtlFlg(new TrainBody.eTrailBtlFlg[]
                    {
                        TrainBody.eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT
                    }, true);
                    this.BodyList[train_no + 1].SearchDrift(0, 60f, jump_flg, move_frame, jump_h, is_back_track, dir);
                }
                return true;
            }
            // When no rail change fits, the same car can search for one over 60 instead. The
            // result is still false.
            if (is_search)
            {
                this.BodyList[train_no].SearchDrift(track_no, 60f, jump_flg, move_frame, jump_h, is_back_track, dir);
            }
            return false;
        }
    }

    public void SetWindowRain(int rain_pow)
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].SetWindowRain(rain_pow);
        }
    }

    public void SetRainRate(float rain_pow)
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].SetRainRate(rain_pow);
        }
    }

    public Define.eCamPos GetTrainCampos()
    {
        return this.CamPosIndex;
    }

    /// <summary>
    /// Cycles through four camera positions: 3 goes to 4 and wraps to 0.
    /// </summary>
    public void InqCamPos()
    {
        int cam_pos = (int)(this.GetTrainCampos() + 1);
        if (cam_pos >= 4)
        {
            cam_pos = 0;
        }
        this.CamPosIndex = (Define.eCamPos)cam_pos;
        this.UpdateCampos();
    }

    /// <summary>
    /// Tells the scene manager, the first car and the museum camera, if any, about the new camera
    /// index.
    /// </summary>
    private void UpdateCampos()
    {
        cGameMgr.Instance.mSceneMgr.ChangeCamPos(this.TrainNo);
        this.BodyList[0].ChangeCamPos(this.CamPosIndex);
        if (this.mMusiumCamera != null)
        {
            this.mMusiumCamera.CamModeChange((int)this.CamPosIndex);
        }
    }

    public void CamModeChange(int cam_index)
    {
        this.CamPosIndex = (Define.eCamPos)cam_index;
        this.UpdateCampos();
    }

    public void UpdateTrainCam(Camera scene_cam)
    {
        if (this.mMusiumCamera != null)
        {
            this.mMusiumCamera.BtlSceneUpdate(scene_cam, this.BodyList[0].CamTargetPos, this.BodyList[0]);
        }
    }

    public void Play223Hone()
    {
        this.GetTopTrainBody().mTrainBodyData.PlayHone(cGameMgr.Instance.SoundMgr.JR223Hone);
    }

    public void PlayMuHone()
    {
        this.GetTopTrainBody().mTrainBodyData.PlayHone(cGameMgr.Instance.SoundMgr.MuHone);
    }

    public void PlayPanoHone()
    {
        this.GetTopTrainBody().mTrainBodyData.PlayHone(cGameMgr.Instance.SoundMgr.PanoHone);
    }

    public void PlayK800Hone()
    {
        this.GetTopTrainBody().mTrainBodyData.PlayHone(cGameMgr.Instance.SoundMgr.K800Hone);
    }

    public void PlayH2300Hone()
    {
        this.GetTopTrainBody().mTrainBodyData.PlayHone(cGameMgr.Instance.SoundMgr.H2300Hone);
    }

    public void PlaySE(int index, int play_mode)
    {
        this.GetTopTrainBody().mTrainBodyData.PlaySE(index, play_mode);
    }

    public void Win()
    {
        this.GetTopTrainBody().mTrainBodyData.Win();
    }

    public void Deki_FrontOpen(float t)
    {
        this.GetTopTrainBody().mTrainBodyData.Deki_FrontOpen(t);
    }

    public void Deki_BackOpen(float t)
    {
        this.GetTopTrainBody().mTrainBodyData.Deki_BackOpen(t);
    }

    public void Deki_GN_Move(float t)
    {
        this.GetTopTrainBody().mTrainBodyData.Deki_GN_Move(t);
    }

    public void Deki_TamiyaStart(float t)
    {
        this.GetTopTrainBody().mTrainBodyData.Deki_TamiyaStart(t);
    }

    public void Deki_GN_Start(float t)
    {
        this.GetTopTrainBody().mTrainBodyData.Deki_GN_Start(t);
    }

    public void Deki_UseTransam(float t)
    {
        this.GetTopTrainBody().mTrainBodyData.UseTransam(t);
    }

    public void Deki_GN_End(float t)
    {
        this.GetTopTrainBody().mTrainBodyData.Deki_GN_End(t);
    }

    public bool IsFirstGN()
    {
        return this.GetTopTrainBody().mTrainBodyData.IsFirstGN();
    }

    public bool IsFirstTransam()
    {
        return this.GetTopTrainBody().mTrainBodyData.IsFirstTransam();
    }

    public bool IsGNOK()
    {
        return this.GetTopTrainBody().mTrainBodyData.IsGNOK();
    }

    public bool IsTransamOK()
    {
        return this.GetTopTrainBody().mTrainBodyData.IsTransamOK();
    }

    public void UseGN()
    {
        this.GetTopTrainBody().mTrainBodyData.UseGN();
    }

    public void UseTransam()
    {
        this.GetTopTrainBody().mTrainBodyData.UseTransam();
    }

    /// <summary>
    /// Every car gets the track bomb first. The turbine stop is skipped when there is no BtlTrain.
    /// </summary>
    public void TrackBomb(int mode)
    {
        for (int i = 0; i < this.BodyList.Length; i++)
        {
            this.BodyList[i].mTrainBodyData.TrackBom(mode);
        }
        if (this.mBtlTrain != null)
        {
            this.mBtlTrain.TarbinStop();
        }
    }

    /// <summary>
    /// When the camera is not outside and a TrainSound exists, that plays the sound. Otherwise it
    /// is a one-shot on the top car's first-track sound source, only if that source is active.
    /// </summary>
    public void PlayBackDrift()
    {
        if (!cGameMgr.Instance.IsOutCamFlg(this.TrainNo) && this.mTrainSound != null)
        {
            this.mTrainSound.PlayBackDrift();
            return;
        }
        if (this.GetTopTrainBody().pTrack(0).BodySound != null && this.GetTopTrainBody().pTrack(0).BodySound.gameObject.activeInHierarchy)
        {
            this.GetTopTrainBody().pTrack(0).BodySound.PlayOneShot(cGameMgr.Instance.SoundMgr.BackDrift);
        }
    }

    private void PlayBreakeOut()
    {
        if (cGameMgr.Instance.StopTrainSound)
        {
            return;
        }
        if (!cGameMgr.Instance.IsOutCamFlg(this.TrainNo) && this.mTrainSound != null)
        {
            this.mTrainSound.PlayBreakeOut();
            return;
        }
        // Random.Range with int arguments excludes the upper bound, so any clip in the array can
        // be picked.
        int se_index = UnityEngine.Random.Range(0, cGameMgr.Instance.SoundMgr.BrakeOut.Length);
        if (this.GetTopTrainBody().pTrack(0).BodySound != null && this.GetTopTrainBody().pTrack(0).BodySound.gameObject.activeInHierarchy)
        {
            this.GetTopTrainBody().pTrack(0).BodySound.PlayOneShot(cGameMgr.Instance.SoundMgr.BrakeOut[se_index]);
        }
    }

    public void PlayOneWheel()
    {
        if (cGameMgr.Instance.StopTrainSound)
        {
            return;
        }
        if (!cGameMgr.Instance.IsOutCamFlg(this.TrainNo) && this.mTrainSound != null)
        {
            this.mTrainSound.PlayOneWheel();
            return;
        }
        if (this.GetTopTrainBody().pTrack(0).BodySound != null && this.GetTopTrainBody().pTrack(0).BodySound.gameObject.activeInHierarchy)
        {
            this.GetTopTrainBody().pTrack(0).BodySound.PlayOneShot(cGameMgr.Instance.SoundMgr.OneTrack);
        }
    }

    public void PlayClash(int org_no)
    {
        if (cGameMgr.Instance.StopTrainSound)
        {
            return;
        }
        if (!cGameMgr.Instance.IsOutCamFlg(this.TrainNo) && this.mTrainSound != null)
        {
            // Passes a value that falls along the train: car 2 of 8 gives 1 - 2/8 = 0.75.
            this.mTrainSound.PlayClash(1f - (float)org_no / (float)this.BodyList.Length);
            return;
        }
        if (this.BodyList[org_no].pTrack(0).BodySound != null && this.BodyList[org_no].pTrack(0).BodySound.gameObject.activeInHierarchy)
        {
            int se_index = UnityEngine.Random.Range(0, cGameMgr.Instance.SoundMgr.Clash.Length);
            this.BodyList[org_no].pTrack(0).BodySound.PlayOneShot(cGameMgr.Instance.SoundMgr.Clash[se_index]);
        }
    }

    public void PlayLightningFullNotch()
    {
        if (cGameMgr.Instance.StopTrainSound)
        {
            return;
        }
        if (!cGameMgr.Instance.IsOutCamFlg(this.TrainNo) && this.mTrainSound != null)
        {
            this.mTrainSound.PlayLightningFullNotch();
            return;
        }
        if (this.BodyList[0].pTrack(0).BodySound != null && this.BodyList[0].pTrack(0).BodySound.gameObject.activeInHierarchy)
        {
            int se_index = UnityEngine.Random.Range(0, cGameMgr.Instance.SoundMgr.LFull.Length);
            this.BodyList[0].pTrack(0).BodySound.PlayOneShot(cGameMgr.Instance.SoundMgr.LFull[se_index]);
        }
    }

    public void PlayOneClash()
    {
        if (cGameMgr.Instance.StopTrainSound)
        {
            return;
        }
        if (!cGameMgr.Instance.IsOutCamFlg(this.TrainNo) && this.mTrainSound != null)
        {
            this.mTrainSound.PlayOneClash();
            return;
        }
        if (this.BodyList[0].pTrack(0).BodySound != null && this.BodyList[0].pTrack(0).BodySound.gameObject.activeInHierarchy)
        {
            int se_index = UnityEngine.Random.Range(0, cGameMgr.Instance.SoundMgr.OneClash.Length);
            this.BodyList[0].pTrack(0).BodySound.PlayOneShot(cGameMgr.Instance.SoundMgr.OneClash[se_index]);
        }
    }

    public void PlayBodyHit_S()
    {
        if (cGameMgr.Instance.StopTrainSound)
        {
            return;
        }
        if (!cGameMgr.Instance.IsOutCamFlg(this.TrainNo) && this.mTrainSound != null)
        {
            this.mTrainSound.PlayBodyHit_S();
            return;
        }
        if (this.BodyList[0].pTrack(0).BodySound != null && this.BodyList[0].pTrack(0).BodySound.gameObject.activeInHierarchy)
        {
            int se_index = UnityEngine.Random.Range(0, cGameMgr.Instance.SoundMgr.AmbHit_s.Length);
            this.BodyList[0].pTrack(0).BodySound.PlayOneShot(cGameMgr.Instance.SoundMgr.AmbHit_s[se_index]);
        }
    }

    public void PlayBodyHit_M(int org_no, int track_no = 0)
    {
        if (cGameMgr.Instance.StopTrainSound)
        {
            return;
        }
        // Only human trains use the formation's TrainSound here. Others play on the given track's
        // source, after checking that the track exists.
        if (this.TrainNo < cGameMgr.Instance.HumanCnt && !cGameMgr.Instance.IsOutCamFlg(this.TrainNo) && this.mTrainSound != null)
        {
            this.mTrainSound.PlayBodyHit_M(org_no);
            return;
        }
        if (track_no < this.BodyList[org_no].m_Track.Length && this.BodyList[org_no].pTrack(track_no).BodySound != null && this.BodyList[org_no].pTrack(track_no).BodySound.gameObject.activeInHierarchy)
        {
            int se_index = UnityEngine.Random.Range(0, cGameMgr.Instance.SoundMgr.AmbHit_m.Length);
            this.BodyList[org_no].pTrack(track_no).BodySound.PlayOneShot(cGameMgr.Instance.SoundMgr.AmbHit_m[se_index]);
        }
    }

    public void PlayRainHit(int org_no)
    {
        if (cGameMgr.Instance.StopTrainSound)
        {
            return;
        }
        if (this.TrainNo < cGameMgr.Instance.HumanCnt && !cGameMgr.Instance.IsOutCamFlg(this.TrainNo) && this.mTrainSound != null)
        {
            this.mTrainSound.PlayRainHit(org_no);
            return;
        }
        if (this.BodyList[org_no].pTrack(0).BodySound != null && this.BodyList[org_no].pTrack(0).BodySound.gameObject.activeInHierarchy)
        {
            int se_index = UnityEngine.Random.Range(0, cGameMgr.Instance.SoundMgr.RainHit.Length);
            this.BodyList[org_no].pTrack(0).BodySound.PlayOneShot(cGameMgr.Instance.SoundMgr.RainHit[se_index]);
        }
    }

    public void PlayJump(int org_no, int track_no)
    {
        if (cGameMgr.Instance.StopTrainSound)
        {
            return;
        }
        if (org_no == 0 && !cGameMgr.Instance.IsOutCamFlg(this.TrainNo) && this.mTrainSound != null)
        {
            this.mTrainSound.PlayJump();
            return;
        }
        if (track_no < this.BodyList[org_no].m_Track.Length && this.BodyList[org_no].pTrack(track_no).BodySound != null && this.BodyList[org_no].pTrack(track_no).BodySound.gameObject.activeInHierarchy)
        {
            this.BodyList[org_no].pTrack(track_no).BodySound.PlayOneShot(cGameMgr.Instance.SoundMgr.Jump);
        }
    }

    /// <summary>
    /// Throttled per car: after a play, the car waits 0.1 of update time, counted down in
    /// StartUpdate. Cars beyond LideOnPlayTime's length are not throttled.
    /// </summary>
    public void PlayLideOn(int org_no)
    {
        if (cGameMgr.Instance.StopTrainSound || (org_no < this.LideOnPlayTime.Length && this.LideOnPlayTime[org_no] > 0f))
        {
            return;
        }
        if (org_no == 0 && !cGameMgr.Instance.IsOutCamFlg(this.TrainNo) && this.mTrainSound != null)
        {
            this.mTrainSound.PlayLideOn();
        }
        else if (this.BodyList[org_no].pTrack(0).BodySound != null && this.BodyList[org_no].pTrack(0).BodySound.gameObject.activeInHierarchy)
        {
            this.BodyList[org_no].pTrack(0).BodySound.PlayOneShot(cGameMgr.Instance.SoundMgr.LideOn);
        }
        if (org_no < this.LideOnPlayTime.Length)
        {
            this.LideOnPlayTime[org_no] = 0.1f;
        }
    }

    public void PlayOneLideOn(int org_no)
    {
        if (cGameMgr.Instance.StopTrainSound)
        {
            return;
        }
        if (org_no == 0 && !cGameMgr.Instance.IsOutCamFlg(this.TrainNo) && this.mTrainSound != null)
        {
            this.mTrainSound.PlayOneLideOn();
            return;
        }
        if (this.BodyList[org_no].pTrack(0).BodySound != null && this.BodyList[org_no].pTrack(0).BodySound.gameObject.activeInHierarchy)
        {
            this.BodyList[org_no].pTrack(0).BodySound.PlayOneShot(cGameMgr.Instance.SoundMgr.OneLideOn);
        }
    }

    /// <summary>
    /// The front target is proportional to speed: speed 80 gives -8. The 0.3 timer lets Breake and
    /// BreakeSP refresh it. SetBackSuspention uses half that, -4 at speed 80.
    /// </summary>
    public void SetFrontSuspention()
    {
        this.FTrack_Suspention.Set(cInter.eInter.eSub, -this.GetSpeed() * 0.1f, 0.3f);
        this.FrontSuspentionTime = 0.3f;
    }

    public void SetBackSuspention()
    {
        this.BTrack_Suspention.Set(cInter.eInter.eSub, -this.GetSpeed() * 0.05f, 0.3f);
        this.BackSuspentionTime = 0.3f;
    }

    /// <summary>
    /// H4050 formations only, and at least five cars are needed. Cars 1 and 2 are shown, and cars 3
    /// and 4 are hidden and marked NoBody so UpdateTrainBody skips them. Ret4050 reverses this.
    /// </summary>
    public void To920()
    {
        if (this.mBtlTrain.OrgInfo != null && this.mBtlTrain.OrgInfo.Org == Define.eOrg.H4050)
        {
            this.mBtlTrain.GasTarbin(1.2f);
            this.BodyList[1].SetDraw(true);
            this.BodyList[2].SetDraw(true);
            this.BodyList[3].NoBody = true;
            this.BodyList[3].SetDraw(false);
            this.BodyList[4].NoBody = true;
            this.BodyList[4].SetDraw(false);
        }
    }

    public void Ret4050()
    {
        if (this.mBtlTrain.OrgInfo != null && this.mBtlTrain.OrgInfo.Org == Define.eOrg.H4050)
        {
            this.mBtlTrain.GasTarbin(1.2f);
            this.BodyList[1].SetDraw(false);
            this.BodyList[2].SetDraw(false);
            this.BodyList[3].NoBody = false;
            this.BodyList[3].SetDraw(true);
            this.BodyList[4].NoBody = false;
            this.BodyList[4].SetDraw(true);
        }
    }

    [Header("車体カラー情報")]
    public BodyColor mBodyColor;

    /// <summary>
    /// Index into the colour set's texture lists. SetBodyColor wraps it into range.
    /// </summary>
    public int BodyColorIndex;

    /// <summary>
    /// While false, StartUpdate and both late updates return without work.
    /// </summary>
    public bool IsCreateComp;

    public BtlTrain mBtlTrain;

    public TrainSound mTrainSound;

    /// <summary>
    /// Per-formation copies of the body materials, matched to mesh slots by name.
    /// </summary>
    public List<Material> mOrgMat = new List<Material>();

    /// <summary>
    /// Brake steps set by Init: 8/9 for E233, 4/5 otherwise. BreakeCnt is also a multiplier in
    /// Breake's force.
    /// </summary>
    private int BreakeCnt;

    private int SPBreakeCnt;

    public float FitPer = 1f;

    public bool IsPosUpdate;

    public int TrainNo;

    public bool IsBlockCheker;

    /// <summary>
    /// Cars in order from the front. Most methods assume at least one entry, InitPos and the
    /// lightning sound need track index 1, and To920 needs five cars.
    /// </summary>
    public TrainBody[] BodyList;

    /// <summary>
    /// Per-car countdown for PlayLideOn. Its length may differ from BodyList's.
    /// </summary>
    public float[] LideOnPlayTime;

    /// <summary>
    /// Start rail and position along it that InitPos turns into a RailPos.
    /// </summary>
    public RailLine SetTopRail;

    public float SetRailPos;

    public TrainCamPos mTrainCamPos;

    public MusiumCamera mMusiumCamera;

    public int OldCamTrainNo;

    /// <summary>
    /// Car the museum camera is attached to. OldCamTrainNo lets CallCamUpdate detect a change.
    /// </summary>
    public int CamTrainNo;

    private Vector3 change_cam_pos;

    /// <summary>
    /// -1 means not yet measured. CallCamUpdate fills it on first use.
    /// </summary>
    private float CamTrainLength = -1f;

    /// <summary>
    /// Per-call shift of the camera anchor, reset at the start of CallCamUpdate.
    /// </summary>
    private float addz;

    public int CamTargetBodyIndex;

    public bool IsScriptSet;

    /// <summary>
    /// Inspector button that calls _setdir.
    /// </summary>
    [Button("_setdir", "反転", new object[]
    {

    })]
    public int _dir;

    /// <summary>
    /// Travel direction, -1 or 1 after SetDir. InitPos uses it to put cars behind the front one.
    /// </summary>
    public int Dir = 1;

    /// <summary>
    /// Replaced by the average car length in Init.
    /// </summary>
    public float mOneOrgLength = 20f;

    private int m_TopTrain;

    private int m_BtmTrain;

    private int m_TopTrack;

    private cListInter CamShake = new cListInter();

    /// <summary>
    /// Index of the last running car, rebuilt each frame by ChkLastTrainNo.
    /// </summary>
    private int mLastTrain;

    /// <summary>
    /// Automatic-notch reference from SpeedAdd: table weight minus a speed term.
    /// </summary>
    public float Tlk;

    public float NotchMaxSpeed;

    /// <summary>
    /// Acceleration factor from SpeedAdd, 1 at standstill and 0 at the notch maximum.
    /// </summary>
    public float NotchPer;

    /// <summary>
    /// Speed before the out-run losses, used for the OutRun_Speed floor.
    /// </summary>
    private float OldAdd;

    public float NormMaxSpeed;

    public float NowOutRun;

    /// <summary>
    /// Coasting drag per frame, reset each frame by UpdateInit.
    /// </summary>
    public float SpeedDownParam;

    /// <summary>
    /// Two flag words copied from the last car in UpdateTrainBody.
    /// </summary>
    private cBit32Array m_OldTrainBtlFlg = new cBit32Array(2);

    /// <summary>
    /// Dosan windows in update steps. Dosan_R and Dosan_L set them to 180, and UpdateInit counts
    /// them down.
    /// </summary>
    private float m_Dosan_R_Frame;

    private float m_Dosan_L_Frame;

    /// <summary>
    /// Main drift multiplier. 1 is neutral, and the drift setters animate it.
    /// </summary>
    public cInter m_DriftAddPer = new cInter();

    /// <summary>
    /// When set and not sleeping, this train takes its drift multipliers from that formation.
    /// </summary>
    public TrainOrg PlayerOrg;

    /// <summary>
    /// Accumulated drift time, grown and decayed in UpdateInit, and clamped by each drift setter
    /// before use.
    /// </summary>
    private float m_DriftAddFrame;

    public cInter m_Drift2Per = new cInter();

    /// <summary>
    /// Lightning full-notch bonus added to now_speed_per.
    /// </summary>
    public cInter LightningFullPer = new cInter();

    public cInter OneWheelPer = new cInter();

    public float FrontSuspentionTime;

    /// <summary>
    /// Front and rear suspension interpolators, stepped in StartUpdate until they stop.
    /// </summary>
    public cInter FTrack_Suspention = new cInter();

    public float BackSuspentionTime;

    public cInter BTrack_Suspention = new cInter();

    public float RainHitSoundTime;

    public bool IsBlind;

    /// <summary>
    /// Divisors for CPU acceleration and braking, eased toward targets set by distance.
    /// </summary>
    private cInter CPUAddPer = new cInter();

    private cInter CPUBreakePer = new cInter();

    private bool is_engine_start;

    /// <summary>
    /// Speed × step sum and step sum for the first car, reset by FrameStart.
    /// </summary>
    public float FrameAdd;

    public float FramePer;

    private bool is_drift;

    /// <summary>
    /// Grade term: train level times the uphill or downhill factor.
    /// </summary>
    private float lv;

    /// <summary>
    /// Cached speed that GetSpeed returns. Only UpdateNowSpeed writes it.
    /// </summary>
    private float now_speed;

    private float now_speed_per;

    /// <summary>
    /// Grade multiplier (1 - lv × 0.01) × notch factor, also returned by GetNowLv.
    /// </summary>
    private float lv_per;

    private float spd_sub;

    private float breake_add;

    private RailPos to_rail_pos;

    /// <summary>
    /// Jump scale for EventJump. A positive value bypasses the speed check.
    /// </summary>
    public float LvJumpPer;

    /// <summary>
    /// Camera position index cycled by InqCamPos or set by CamModeChange.
    /// </summary>
    private Define.eCamPos CamPosIndex;
}
#pragma warning restore CS0108 // メンバーは継承されたメンバーを非表示にします。new キーワードがない
