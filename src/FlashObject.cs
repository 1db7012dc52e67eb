/*
 * Drives a light point in the scene: its screen position sets the texture coordinates of a set of
 * flash sprites and of a line-renderer beam, and a light power value fades them. Awake readies the
 * beam and the power curve, SetUp stores the light camera and in battle mode builds second-player
 * copies, and UpdateLightTex, called with a camera position, hides or updates everything from view
 * angle, distance and power. ShowLight and HideLight restart the power curve, which UpdateLightTex
 * then steps. Each is_2p argument selects the second-player flash list and beam instead of the
 * first.
 */
using UnityEngine;

/// <summary>
/// 光源オブジェクト.
/// </summary>
public class FlashObject : MonoBehaviour
{
	public Color ObjectColor;
	
	/// <summary>
	/// Read by UpdateLightTex; a z at or below 0, or infinite, skips the update.
	/// </summary>
	public Vector3 ScreenPos;

	public FlashObjectData[] FlashList;
	public FlashObjectData[] FlashList2P;
	
	public int PixelSizeX = 2;
	public int PixelSizeY = 2;
	public float RenderSubLength = 100f;
	public float SizeLength = 100f;
	public float AnglePer = 3f;

	public Vector3 Sub = Vector3.zero;
    public Vector3 TexUV;
    public Vector3 CamEye = new Vector3(0, -3, 0);
	
	public Color RefColor;
	public LineRenderer Ref;
	public LineRenderer Ref2P;

	public float DrawDisTance = 500f;
	public float distance = 500f;

	public float WaitTime; //生存時間.

    public VolLight mVolLight; //アウトフォーカス.

    cListInter LightPow = new cListInter();
	public FlashObjectData[] GetFlashList( bool is_2p )
	{
		if( is_2p ){
			return FlashList2P;
		}
		return FlashList;
	}
	
	public LineRenderer GetRef( bool is_2p )
	{
		if( is_2p ){
			return Ref2P;
		}
		return Ref;
	}

	/// <summary>
	/// Only lowers WaitTime; a larger value is ignored.
	/// </summary>
	public void SetWait( float t )
	{
		if( t < WaitTime ){
			WaitTime = t;
		}
	}
	
	//Flahs任せの管理はオフになってるので必要な時にその手動で管理する.

	public void SetActive( bool flg )
	{
		// Toggles every flash of both player lists, both beams when present, and this object.
		for( int i=0;i<FlashList.Length;i++ ){
			FlashList[i].gameObject.SetActive( flg );
		}
		for( int i=0;i<FlashList2P.Length;i++ ){
			FlashList2P[i].gameObject.SetActive( flg );
		}
		if( Ref != null ){
			Ref.gameObject.SetActive( flg );
		}
		if( Ref2P != null ){
			Ref2P.gameObject.SetActive( flg );
		}
		gameObject.SetActive( flg );
	}

    /// <summary>
    /// Awake. 
    /// </summary>
	void Awake()
	{
		// The beam starts fully transparent with both ends on this object, so nothing shows until
		// UpdateLightTex sets its colour and ends.
		if( Ref != null ){		
			Color set_color = RefColor;
			set_color.a = 0;
			Ref.material.SetColor( Define.Shader_TintColor , set_color ); 
			Ref.SetPosition( 0, transform.position );
			Ref.SetPosition( 1, transform.position );
		}

		// Power starts as two entries, both at 1.
		LightPow.Create( 2 );
		LightPow.Set( 0, 1f );
		LightPow.Set( 1, 1f );
		LightPow.SetEnd();

		// When both limits are zero or less the view cone defaults to 90 degrees on each axis.
		if( AngleXY.x <= 0 && AngleXY.y <= 0 ){
			AngleXY.x = 90;
			AngleXY.y = 90;
		}
	}
	
	LightCamera	RenderCam; //レンダー済みのカメラ.
    /// <summary>
    /// レンダー済みのカメラを登録します. 
    /// </summary>
    /// <param name="p"></param>
	public void SetUp( LightCamera p )
	{
		RenderCam = p;
		if( Ref != null ){
			Ref.material.SetTexture( Define.Shader_RenderTex, RenderCam.m_LightCamColorTex );
		}
		
		{
			//2Pフラッシュ（inspectolで初期化してる場合は休止）.
			if( SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode() )
			{
				// Copies are made only in battle mode and only when no second-player list was
				// given. Each copy gets the first-player flash's parent, local position and scale,
				// and the child transforms returned by GetChild move to the LightFlash2D2P layer.
				if( FlashList2P == null || FlashList2P.Length == 0 ){
					FlashList2P = new FlashObjectData[FlashList.Length];
					for( int i=0;i<FlashList.Length;i++ ){
						FlashList2P[i] = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<FlashObjectData>(FlashList[i]);
						SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform( FlashList[i].transform.parent , FlashList2P[i].transform ); //FlashオブジェクトからFlashDataの親を参照.
						SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalPos ( FlashList2P[i].transform, FlashList[i].transform.localPosition ); //同レベルにしないといけないので.
						SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalScale ( FlashList2P[i].transform, FlashList[i].transform ); 
					}
					//2P用のレイヤ設定.
					int set_layer = LayerMask.NameToLayer("LightFlash2D2P");
					for( int i=0;i<FlashList2P.Length;i++ ){
						foreach( Transform set_t in SingletonMonoBehaviour<cGameMgr>.Instance.GetChild( FlashList2P[i].transform ) ){
							set_t.gameObject.layer = set_layer;//2P用のレイヤに.
						}
					}
				}
				
				// A second-player beam is cloned only when a first-player beam exists and none was
				// assigned; it goes to the RailRef2P layer with both ends collapsed on this
				// object.
				if( Ref != null && Ref2P == null ){
					Ref2P = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<LineRenderer>( Ref );
					Ref2P.gameObject.layer = LayerMask.NameToLayer("RailRef2P");//2P用のレイヤに.
					SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform( Ref.transform.parent , Ref2P.transform ); //FlashオブジェクトからFlashDataの親を参照.
					SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalPos ( Ref2P.transform, Ref.transform.localPosition ); //同レベルにしないといけないので.
					Ref2P.SetPosition( 0, transform.position );
					Ref2P.SetPosition( 1, transform.position );
				}
			}
		}
	}

    /// <summary>
    /// The attribute names the methods below; each runs a 0.5 change for the first player.
    /// </summary>
    [Button("show_light", "点灯", new object[] { })]
    public int show_l;
    [Button("hide_light", "消灯", new object[] { })]
    public int hide_l;

    void show_light()
    {
        ShowLight(0.5f,false );
    }
    void hide_light()
    {
        HideLight(0.5f,false );
    }

	public void ShowLight( float t , bool is_2p )
	{
		// Power moves in two halves of t: from its current value up to 1.1, then down to 1; t of
		// 0.5 gives 0.25 for each half. Nothing happens when the last entry is already at least 1.
		if( LightPow.GetLast() >= 1 ){
			return;
		}
		float p = LightPow.Get();
		LightPow.Set(0,cInter.eInter.eAdd,p,1.1f,t/2);
		LightPow.Set(1,cInter.eInter.eSub,1.1f,1,t/2);
		LightPow.ReStart();
		UpdateLightPow( is_2p );
	}
	public void HideLight( float t , bool is_2p )
	{
		// Same rise to 1.1, then down to 0; skipped when the last entry is already 0 or less.
		if( LightPow.GetLast() <= 0 ){
			return;
		}
		float p = LightPow.Get();
		LightPow.Set(0,cInter.eInter.eAdd,p,1.1f,t/2);
		LightPow.Set(1,cInter.eInter.eSub,1.1f,0,t/2);
		LightPow.ReStart();
		UpdateLightPow( is_2p );
	}


    /// <summary>
    /// ライトテクスチャの更新. 
    /// </summary>
    /// <param name="cam_pos"></param>
    /// <param name="is_2p"></param>
	public void UpdateLightTex( Vector3 cam_pos ,bool is_2p )
	{
        //画面内に表示されてるときのみ更新.
		if( gameObject.activeInHierarchy == false ){
			return;
		}

        // A position behind the camera or at infinity clears Sub and leaves everything else as it
        // was.
        if (float.IsInfinity(ScreenPos.z) || ScreenPos.z <= 0)
        {
            this.Sub = Vector3.zero;
            return;
        }

		//ライトの方向とカメラの方向が一定の角度まで来たら表示.
		if( tCamDir != null ){
			tCamDir.LookAt( cam_pos );
			angle_x = tCamDir.localRotation.eulerAngles.x;
			angle_y = tCamDir.localRotation.eulerAngles.y;
			if( angle_x > 180){
				angle_x -= 360;
			}
			if( angle_y > 180){
				angle_y -= 360;
			}
			if( angle_x <= -AngleXY.x || angle_x >= AngleXY.x || angle_y <= -AngleXY.y || angle_y >= AngleXY.y ){
				if( GetRef( is_2p ) != null ){
					GetRef( is_2p ).gameObject.SetActive(false );
				}
				for( int i=0;i<GetFlashList( is_2p ).Length;i++ ){
					GetFlashList( is_2p )[i].gameObject.SetActive( false );
				}
				return;
			} else {
				if( GetRef( is_2p ) != null ){
					GetRef( is_2p ).gameObject.SetActive(true );
				}
				for( int i=0;i<GetFlashList( is_2p ).Length;i++ ){
					GetFlashList( is_2p )[i].gameObject.SetActive( true );
				}
			}
		}

		// Power advances by the game manager's MgrUpdate step until the curve ends, and each step
		// is pushed to the flashes.
		if( LightPow.IsEnd() == false ){
			LightPow.UpDate( SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate );
			UpdateLightPow( is_2p );
		}
		// Pixel position becomes a 0..1 fraction, e.g. x 960 on a 1920 wide screen gives 0.5.
		TexUV.x = ((float)ScreenPos.x / (float)Screen.width);
		TexUV.y = ((float)ScreenPos.y / (float)Screen.height);
		for( int i=0;i<GetFlashList( is_2p ).Length;i++ )
		{
			if( GetFlashList( is_2p )[i].IsLengthRot == true ){
				// Rotation around z grows with depth: z of 10 with AnglePer 3 gives 30 degrees.
				GetFlashList( is_2p )[i].Rot.localRotation = Quaternion.Euler( 0 , 0 , (float)ScreenPos.z * AnglePer );
			}
			base_col = GetFlashList( is_2p )[i].BaseColor;
			GetFlashList( is_2p )[i].BaseColor = base_col; //再代入（Inspectorで弄った値に対応）
			GetFlashList( is_2p )[i].ScreenUV = TexUV;
			GetFlashList( is_2p )[i].UpdateFlash();
		}

		if( GetRef( is_2p ) != null )
		{
			// Beam opacity falls linearly with distance, scales with power and is capped at 0.5:
			// distance 250 of 500 at power 1 gives 0.25; beyond DrawDisTance it is 0.
			distance = Vector3.Distance( cam_pos , transform.position );
			if( distance > DrawDisTance ){
				RefColor.a = 0; //アロハポイント描画しないようにして対応.
			} else {
				RefColor.a = Mathf.Clamp( (1f - ( distance / DrawDisTance )) * LightPow.Get() * 0.5f , 0 , 0.5f );
			}
			//描画位置.
			GetRef( is_2p ).material.SetVector( Define.Shader_TexPos , TexUV );
			GetRef( is_2p ).material.SetColor( Define.Shader_TintColor , RefColor ); 
			//光表示部分の描画.
			if( RefColor.a > 0 )
			{
				// The beam start drops to the camera's height but stays at least 1 unit below the
				// light: a light 5 above the camera gives -5, and a light below it gives -1. The
				// end sits at the camera plus CamEye.
				Sub.y = -(transform.position.y - cam_pos.y );
				if( Sub.y > -1d ){
					Sub.y = -1f;
				}
				GetRef( is_2p ).SetPosition( 0, transform.position + Sub );
				GetRef( is_2p ).SetPosition( 1, cam_pos + CamEye );
			}
		}
	}

    Color base_col = Color.white;
    /// <summary>
    /// Sends the current power to each flash of the chosen list and to mVolLight when set.
    /// </summary>
    private void UpdateLightPow(bool is_2p)
    {
        for ( int i = 0; i < GetFlashList(is_2p).Length; i++)
        {
            GetFlashList(is_2p)[i].SetLightPow(LightPow.Get());
        }
        if (mVolLight != null)
        {
            mVolLight.SetLightPow(LightPow.Get());
        }
    }


    public Transform tCamDir;
    public Vector2 AngleXY;
    private float angle_x, angle_y;

}
