/*
 * Shows one face portrait as a cropped region of a texture: it slides and fades the portrait in
 * and out, can play a voice clip, and can jitter it. Create sets the size, the crop and the base
 * position once. StartFVT then starts the display, either animating from the current position and
 * opacity or, when given a previous instance, taking over that instance's crop and position while
 * ending it at once. UpdateFVT must be called each frame with a time step to advance crop, opacity
 * and position, and it hides the object once a fade-out ends. State between calls is kept in the
 * bit flags of m_FTV_Flg.
 */
using UnityEngine;

/// <summary>
/// フェイスビジュアル.
/// </summary>
public class FVT : MonoBehaviour
{
	public Transform ShakeTree;
    public UITexture	FaceTex;
	public AudioClip    Voise;
	public AudioSource  VoPlayer;
	public int			FvtNo;
	public int			FaceNo;
	public Vector2		FaceSize;
	public Vector2		CenterPos;
	/// <summary>
	/// Resting position of the face, derived from FaceSize in Create and, in battle mode,
	/// recomputed by MathBasePos on each StartFVT.
	/// </summary>
	Vector3				BasePos;
	/// <summary>
	/// Reused each update to jitter ShakeTree while the effect is Shake.
	/// </summary>
	Vector2				ShakeOffset = new Vector2();
	
	public Vector2 GetDrawPos()
	{
		return DrawPos.Get();
	}
	
	public Vector2 GetSpriteOffset()
	{
		return sprite_offset.Get();
	}
	
	public Vector2 GetSpriteScale()
	{
		return sprite_scale.Get();
	}

	public string		Msg;

    /// <summary>
    /// 生成.
    /// </summary>
    /// <param name="fvt_data"></param>
    /// <param name="sp"></param>
    /// <param name="vo"></param>
	public void Create( FVTData fvt_data , Sprite sp , AudioClip vo )
	{
		// The object name pads the number to four digits, so number 12 gives "FVT0012".
		name = "FVT" + (fvt_data.FVTNo).ToString("D4");
		// The rect width and height become the face size and its x and y become CenterPos; a
		// negative width or height asks for the full texture size below.
		Create( fvt_data.FVTNo , fvt_data.FaceNo , fvt_data.r.width , fvt_data.r.height , fvt_data.r.x , fvt_data.r.y , sp , vo );
		Msg = fvt_data.Str;

		// Only an Effect value of 4 sets Shake here; any other value leaves mEffet as it already
		// was.
		if( fvt_data.Effect == 4 ){ //揺れるなら.
			mEffet = FVT_Mgr._eFVT.Shake;
		}
	}

    /// <summary>
    /// 生成. 
    /// </summary>
	void Create( int fvt_no , int face_no , float x , float y , float center_x , float center_y , Sprite sp , AudioClip vo )
	{
		FvtNo = fvt_no;
		FaceNo = face_no;
		FaceSize.x = x;
		FaceSize.y = y;
		CenterPos.x = center_x;
        CenterPos.y = center_y; 
		if (sp != null)
		{
		    FaceTex.mainTexture = sp.texture;
		}
		Voise = vo;

		//サイズが無いものはサイズを最大化.
		if( sp != null )
		{
			// Example: a 512 by 256 texture with both sizes negative gives FaceSize 512 by 256 and
			// CenterPos 256 by 128.
			if( FaceSize.x < 0 ){
				FaceSize.x = FaceTex.mainTexture.width;
				CenterPos.x = FaceSize.x*0.5f;
			}
			if( FaceSize.y < 0 ){
				FaceSize.y = FaceTex.mainTexture.height;
				CenterPos.y = FaceSize.y*0.5f;
			}
			// With a 256 by 256 face BasePos becomes (-822, -212); when no sprite is given BasePos
			// is left unchanged.
			BasePos.x = (-960) + (FaceSize.x*0.5f) + 10; //10:余白.
			BasePos.y = (-540) + (FaceSize.y*0.5f) + 200; //200:FVTを始める際に200開始しているので.
		}
		//おおもとの設定.
		InitSprite();
		UpdateSprite();
		DrawPos.Set( BasePos );
	}

    /// <summary>
    /// 表示位置の調整. 
    /// </summary>
    /// <param name="msg_wnd_index"></param>
	void MathBasePos( int msg_wnd_index )
	{
		// Only battle mode moves the base; elsewhere the value from Create stays. Window index 0
		// puts the face's bottom edge at 170, any other index at -370; e.g. height 256 gives y 298
		// or -242.
		if( SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode() ){
			if( msg_wnd_index == 0 ){
                BasePos.x = (-960) + (FaceSize.x*0.5f) + 10; //10:余白.
				BasePos.y = ( FaceSize.y*0.5f ) +170;
			} else {
				BasePos.x = (-960) + (FaceSize.x*0.5f) + 10; //10:余白.
				BasePos.y = (-540) + (FaceSize.y*0.5f) +170;
			}
			DrawPos.Set(BasePos);
		}
	}

	public void Remove()
	{
	}

    /// <summary>
    /// FVT開始. 
    /// </summary>
    /// <param name="cutin_speed"></param>
    /// <param name="prev"></param>
    /// <param name="msg_wnd_index"></param>
	public void StartFVT( float cutin_speed , FVT prev , int msg_wnd_index=0 )
	{
		// All flags are cleared so a reused instance starts fresh before flag 1 is set below.
		m_FTV_Flg = 0;
		MsgWndIndex = msg_wnd_index;
		MathBasePos( MsgWndIndex );
		gameObject.SetActive( true );
		// A previous instance is expected to have been ended with is_inherit (flag 8) and to show
		// the same FaceNo; a mismatch is only logged. It then gets flag 16 and is ended at once,
		// while this one animates from its crop and position and shows at full opacity without a
		// fade.
		if( prev != null ){
			if( prev.ChkFlg( 8 ) == false ){
				Debug.LogError( prev.FvtNo +" FTV_FLG_INHERIT_WAIT !!");
			}
			if( prev.FaceNo != FaceNo ){
				Debug.LogError( "FaceNo !!"+ prev.FaceNo +" "+FaceNo );
			}
			prev.SetFlg( 16 , true );
			prev.EndFVT( false , 0 );
			//スプライト.
			if( FaceNo >= 0 ){
				MathSprite( prev , cutin_speed );
				InitDrawPos( prev , cutin_speed );
			}
			Alpha.Set( 1 );
		} else {
			// Without a previous instance the face slides from one face width left of its current
			// position to BasePos while fading from 0 to 1 over cutin_speed; for other effects
			// only the fade runs.
			if( (int)mEffet == 0 || mEffet == FVT_Mgr._eFVT.Shake ) {
				DrawPos.Set( cInter.eInter.eSub, GetDrawPos() - new Vector2( FaceSize.x , 0 ) , BasePos , cutin_speed );
			}
			Alpha.Set( cInter.eInter.eFlat , 0 , 1 , cutin_speed );
		}
		
		SetFlg( 1 , true );

		// VoPlayer stays null when there is no clip; mVoTime records the real start time that
		// IsPlayVoice compares with the clip length.
		VoPlayer = null;
		if( Voise != null ){
			VoPlayer = SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.PlayVoice(Voise);
		}
		mVoTime = Time.realtimeSinceStartup;
		
		// Opacity is applied immediately so the first frame already shows the starting alpha.
		UpdateAlpha();
	}

    public float mVoTime = 0;
	/// <summary>
    /// FVT終了. 
    /// </summary>
    /// <param name="is_inherit"></param>
    /// <param name="t"></param>
	public void EndFVT( bool is_inherit , float t )
	{
		// is_inherit only sets flag 8 and leaves the face visible for a following StartFVT to take
		// over. Otherwise flag 4 is set: t of 0 hides the object at once, while a positive t
		// slides it one face width left and fades it to 0, after which UpdateFVT calls End. Either
		// way a playing voice is stopped.
		if( is_inherit ){
			SetFlg( 8 , true );
		} else {
			SetFlg( 4 , true );
			if( t == 0 ){
				End();
			} else {
				if( (int)mEffet == 0 || mEffet == FVT_Mgr._eFVT.Shake ) {
					DrawPos.Set( cInter.eInter.eSub,GetDrawPos() - new Vector2( FaceSize.x , 0 ), t );
					Alpha.Set(cInter.eInter.eFlat, 0, t );
				} else {
					Debug.LogError("!?");
				}
			}
		}
		if( Voise != null ){
			if( VoPlayer != null ){
				VoPlayer.Stop();
				VoPlayer = null;
			}
		}
	}

    /// <summary>
    /// タイムスケールを反映しない. 
    /// </summary>
	public void SetNoTimeScale()
	{
		// Flag 64 makes UpdateFVT ignore its argument and use the game manager's DeltaTime
		// instead.
		SetFlg( 64 , true );
	}

	cInter2D sprite_offset = new cInter2D();
	cInter2D sprite_scale = new cInter2D();

    /// <summary>
    /// スプライトデータ初期化. 
    /// </summary>
	void InitSprite()
	{
		// The crop size is the face size as a fraction of the texture, and the crop sits at the
		// far end of it. Example: a 256 by 256 face on a 1024 by 512 texture gives scale (0.25,
		// 0.5) and offset (0.75, 0.5). Without a texture the raw size is kept.
		Vector2 load_pos = FaceSize;
		if( FaceTex.mainTexture != null )
        {
			load_pos.x /= (float)FaceTex.mainTexture.width;
			load_pos.y /= (float)FaceTex.mainTexture.height;
        }
		InitScale( load_pos );
		load_pos.x = 1f-load_pos.x;
		load_pos.y = 1f-load_pos.y;
		InitOffset( load_pos );
	}

	
	//前データから引き継ぎ.
    /// <summary>
    /// 前のスプライトデータから引き継ぐ.
    /// </summary>
    /// <param name="prev"></param>
    /// <param name="t"></param>
	void MathSprite( FVT prev , float t )
	{
		// Same crop as InitSprite, but interpolated over t from the previous instance's current
		// scale and offset.
		Vector2 load_pos = FaceSize;
		if( FaceTex.mainTexture != null )
        {
			load_pos.x /= (float)FaceTex.mainTexture.width;
			load_pos.y /= (float)FaceTex.mainTexture.height;
        }
			
		SetScale( prev.GetSpriteScale() , load_pos , t );
		
		load_pos.x = 1f-load_pos.x;
		load_pos.y = 1f-load_pos.y;
		SetOffset( prev.GetSpriteOffset() , load_pos , t );
	}

    /// <summary>
    /// スプライトのオフセットいち初期化. 
    /// </summary>
    /// <param name="offset"></param>
	void InitOffset( Vector2 offset )
	{
		sprite_offset.Set( offset );
	}
    /// <summary>
    /// スプライトのサイズを初期化. 
    /// </summary>
    /// <param name="scale"></param>
	void InitScale( Vector2 scale )
	{
		sprite_scale.Set( scale );
	}
	
	void SetOffset( Vector2 old_offset , Vector2 load_pos , float t )
	{
		sprite_offset.Set( cInter.eInter.eSub , old_offset , load_pos , t );
	}
	void SetScale(  Vector2 old_scale , Vector2 scale , float t )
	{
		sprite_scale.Set( cInter.eInter.eSub , old_scale , scale , t );
	}
	void InitDrawPos( FVT prev , float t )
	{
		if( prev != null){
			// Position moves from the previous instance's current position to BasePos over t.
			DrawPos.Set( cInter.eInter.eSub , prev.GetDrawPos() , BasePos , t );
		} else {
			DrawPos.Set( BasePos );
		}
	}
	

	cInter2D DrawPos = new cInter2D();
	/// <summary>
	/// Reused to push offset and scale into FaceTex.uvRect.
	/// </summary>
	Rect uv_rect;
	cInter	Alpha = new cInter();

    /// <summary>
    /// FVT更新. 
    /// </summary>
    /// <param name="t"></param>
	public void UpdateFVT( float t )
	{
		if( ChkFlg( 64 ) ){
            t = SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime;
        }
		//スプライト.
		if( !sprite_offset.IsStop() || !sprite_scale.IsStop() )
		{
			sprite_offset.UpDate(t);
			sprite_scale.UpDate(t);
			UpdateSprite();
		}
		//アルファ.
		if( !Alpha.IsStop() )
		{
			Alpha.UpDate(t);
			UpdateAlpha();
			// A finished fade ends the object only after EndFVT set flag 4; a finished fade-in
			// leaves it shown.
			if( Alpha.IsStop() && ChkFlg( 4 ) ){
				End();
			}
		}
		if( !DrawPos.IsStop() )
		{
			DrawPos.UpDate(t);
			// The position is written to localPosition only while it moves; afterwards the
			// transform keeps its last value.
			transform.localPosition = DrawPos.Get();
		}
		//shake
		if( mEffet == FVT_Mgr._eFVT.Shake )
		{
			// Random.Range with integers excludes the upper bound, so each axis jitters by -3 to 2
			// on every update.
			ShakeOffset.x = Random.Range(-3, 3);
			ShakeOffset.y = Random.Range(-3, 3);
			ShakeTree.localPosition = ShakeOffset;
		}
	}
    /// <summary>
    /// 終了. 
    /// </summary>
	void End()
	{
		// Flag 2 marks the instance as finished before it is hidden.
		SetFlg( 2 , true );
		gameObject.SetActive( false );
	}
	
	
	
	void UpdateSprite()
	{
        uv_rect.x = sprite_offset.Get().x;
		uv_rect.y = sprite_offset.Get().y;
		uv_rect.width = sprite_scale.Get().x;
		uv_rect.height = sprite_scale.Get().y;

		FaceTex.uvRect = uv_rect;
        FaceTex.MakePixelPerfect();
		
		// Pixel size is texture size times UV width.
		Texture tex = FaceTex.mainTexture;
		// E.g. a 1024 wide texture with crop width 0.25 gives 256; without a texture the crop
		// holds the raw face size, so 1 times it gives that size.
		FaceTex.width = ((int)((tex != null ? tex.width : 1f)*uv_rect.width));
		FaceTex.height = ((int)((tex != null ? tex.height : 1f)*uv_rect.height));
		

	}
	void UpdateAlpha()
	{
		FaceTex.alpha = Alpha.Get();
	}
	
	
	
	
	
	
    /// <summary>
    /// フラグチェック.
    /// </summary>
    /// <param name="flg"></param>
    /// <returns></returns>
	public bool ChkFlg( ulong flg )
	{
		// True when any bit of flg is set, so passing several bits tests for any of them, not all.
		if( ( m_FTV_Flg & flg ) > 0 ){
			return true;	
		} 
		return false;
	}
	
    /// <summary>
    /// フラグセット. 
    /// </summary>
    /// <param name="flg"></param>
    /// <param name="set"></param>
	void SetFlg( ulong flg , bool set = true )
	{
		// Passing false clears the given bits; other bits are kept.
		if( set ){
			m_FTV_Flg |= flg;	
		} else {
			m_FTV_Flg &= ~flg;
		}
	}
	
	/// <summary>
    /// ボイスプレイヤーの状態をチェック. 
    /// </summary>
	public bool IsPlayVoice()
	{
		if(VoPlayer == null ||  Voise == null){
			return false;
		}
		try
		{
			// Until the clip length has passed in real time since StartFVT the voice counts as
			// playing whatever the source reports; after that isPlaying decides. Any exception is
			// logged and reported as not playing.
			if( Time.realtimeSinceStartup - mVoTime < Voise.length )
			{
				return true;
			}
			return VoPlayer.isPlaying;
		}
		catch( System.Exception e )
		{
			Debug.LogError( e );
		}
		return false;
	}
	


	public int		MsgWndIndex;
    public ulong	m_FTV_Flg;

	/// <summary>
	/// Read by StartFVT, EndFVT and UpdateFVT; only the value 0 and Shake get slide animations, and
	/// other values log an error in EndFVT with a positive time.
	/// </summary>
	public FVT_Mgr._eFVT mEffet;
    /// <summary>
    /// 震えるか.
    /// </summary>
    /// <param name="flg"></param>
	public void Shake( bool flg )
	{
		if( flg ){
			mEffet = FVT_Mgr._eFVT.Shake;
		} else {
			mEffet = FVT_Mgr._eFVT.Norm;		
		}
	}
}
