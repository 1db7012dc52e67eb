/*
 * Draws a train's status icon each time UpdateIcon is called. It picks a tint from the TrainBody's
 * speed and battle flags and submits up to two meshes through Graphics.DrawMesh with a shared
 * MaterialPropertyBlock. UpdateIcon resets fill and offset and chooses one colour by a fixed
 * priority. DrawIcon then adds an up or bottom mesh, depending on the sign of the wheel bank,
 * before drawing the front mesh. Awake must run first so that the property block exists.
 */
using UnityEngine;

public class TrainIcon : MonoBehaviour{

	public TrainBody Body;
	public Transform LTrans;
	public Transform RTrans;
	public Transform trans;

	public Mesh FrontMesh;
	public Mesh UpMesh;
	public Mesh BtmMesh;

	public Material mMat;
	public MaterialPropertyBlock mMatBlock;

	Color OutRunColor = new Color( 1.0f, 0.25f, 0f, 1 );
	Color	SkyColor = new Color( 0.25f, 0.75f, 1.0f, 1 );
	Color OneWheelDosan = new Color( 1.0f, 1.0f, 0f, 1 );
	Color OneWheel = new Color(   1.0f, 0.75f, 0f, 1 );
	Color OneWheelRet = new Color(1.0f, 1.0f, 0f, 1);
	Color DriftDosan = new Color( 0, 0.5f, 1.0f, 1 );
	Color Drift = new Color( 0, 1.0f, 1.0f, 1 );
	Color OneDriftDosan = new Color( 0.125f, 0.5f, 1.0f, 1 );
	Color OneDrift = new Color( 0.25f, 1.0f, 1.0f, 1 );

	Color Dosan = new Color(   0, 0.5f, 1.0f, 1 );
	Color Norm = new Color(   0, 1.0f, 0f, 1 );

	Color buff_col;
	Vector3 __pos;
	Vector3 pos;

	public void Awake() {
		if( mMatBlock == null ) {
			mMatBlock = new MaterialPropertyBlock();
		}
		SetColor( Norm );
		SetPos( 0, 0 );
		SetFill( 0 );
		// buff_col starts black and only its red and alpha are set later, so the low-speed colour
		// keeps green and blue at zero.
		buff_col = Color.black;
    }

	public void UpdateIcon() {
		SetFill( 0 );	
		SetPos( 0, 0 );
		// Low speed outranks every flag. Example: a speed ratio of 0.5 gives red 0.625 and alpha
		// 0.75, and a ratio near 0 gives red 0.25 and alpha 0.5.
		if( Body.GetPrivateSpeedPer() < 1.0f ) {
			buff_col.r = 0.25f + 0.75f * Body.GetPrivateSpeedPer();
			buff_col.a = 0.5f + 0.5f * Body.GetPrivateSpeedPer();
			SetColor( buff_col );
		}
		else if( Body.ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_R_OUT, 
								TrainBody.eTrailBtlFlg.eTBF_L_OUT, 
								TrainBody.eTrailBtlFlg.eTBF_CLASH ) ||
					Body.ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY )
		) {
				SetColor( OutRunColor );
				// Out-of-rail, crash and crash-fly states shake the icon by up to 0.01 on x and y
				// on each call.
				SetPos( Random.Range( -0.01f, 0.01f ), Random.Range( -0.01f, 0.01f) );
		}
		else if( Body.ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_DRIFT ) ) {
			if( Body.ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_DOSAN_AREA ) ) {
				SetColor( DriftDosan );
			}
			else {
				SetColor( Drift );
			}
		}
		else if( Body.ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R,
								TrainBody.eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L )
		) {
			if( Body.ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_DOSAN_AREA ) ) {
				SetColor( OneDriftDosan );
			}
			else {
				SetColor( OneDrift );
			}
		}
		else if( Body.ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_DOSAN_SKY) ) {
			SetColor( SkyColor );
		}
		else if( Body.ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_R_WHEEL,
				TrainBody.eTrailBtlFlg.eTBF_L_WHEEL )) {
			if( Body.ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_DOSAN_AREA ) ) {
				SetColor( OneWheelDosan );
			}
			else if( Body.ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_FIRE_BREAKE ) ) {
				SetColor(OneWheelRet);
			}
			else {
				SetColor( OneWheel );
			}
			// Only the wheel states set fill, from the magnitude of m_OutPer; every other branch
			// keeps the 0 set at the top.
			SetFill( Mathf.Abs(Body.m_OutPer) );

		}
		else if( Body.ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_DOSAN_AREA) ) {
			SetColor( Dosan );
		}
		else {
			SetColor( Norm );
		}

		DrawIcon();
	}


	void SetPos( Vector3 _pos )
	{
		pos = trans.position + _pos;
	}
	void SetPos( float x = 0, float y = 0 )
	{
		__pos.x = x;
		__pos.y = y;
		pos = trans.position + __pos;
	}
	void SetFill( float per )
	{
		// Fill reaches the shader through the property id held in Define.Shader_Cull.
		mMatBlock.SetFloat( Define.Shader_Cull, per );
	}
	void SetColor( Color col )
	{
		mMatBlock.SetColor( Define.Shader_Color, col );
	}

	public void SetIcon( Texture tex )
	{
		mMatBlock.SetTexture( Define.Shader_MainTex, tex );
	}


	Matrix4x4 mat44;
	float bank;
	void DrawIcon()
	{
		// Both side transforms are reset first so that the side not in use returns to level.
		LTrans.localRotation = Quaternion.identity;
		RTrans.localRotation = Quaternion.identity;

		// The wheel bank is doubled for the icon. A positive bank rotates RTrans and draws UpMesh,
		// a negative bank rotates LTrans and draws BtmMesh, both at tint 0.5, and zero draws
		// neither.
		bank = Body.m_WheelBank.Get() * 2;
		if( bank > 0 ) {
			RTrans.localRotation = Quaternion.Euler( -bank, 0, 0 );
			mMatBlock.SetFloat( Define.Shader_TintColor, 0.5f );
			mat44.SetTRS(pos, trans.rotation, trans.lossyScale);
			Graphics.DrawMesh( UpMesh, mat44, mMat, gameObject.layer , null, 0, mMatBlock );
		}
		else if( bank < 0 ) {
			LTrans.localRotation = Quaternion.Euler( -bank, 0, 0 );
			mMatBlock.SetFloat( Define.Shader_TintColor, 0.5f );
			mat44.SetTRS(pos, trans.rotation, trans.lossyScale);
			Graphics.DrawMesh( BtmMesh, mat44, mMat, gameObject.layer , null, 0, mMatBlock );
		}

		// The front mesh is always drawn last at tint 1, using the same position and the
		// transform's rotation and scale.
		mMatBlock.SetFloat( Define.Shader_TintColor, 1.0f );
		mat44.SetTRS( pos, trans.rotation, trans.lossyScale);
		Graphics.DrawMesh( FrontMesh, mat44, mMat , gameObject.layer , null, 0, mMatBlock );

	}

}
