/*
 * Applies a box-shaped dissolve mask to every material of the listed mesh renderers. Start
 * switches dissolve on and assigns the dissolve and edge textures. Update then pushes the
 * collider's scaled bounds, its inverse placement and the edge, noise and tiling settings each
 * frame, so the mask follows the box as it moves. With no meshes listed, the object deactivates
 * itself in Start and Update never runs.
 */
using UnityEngine;

public class RectDissolve : MonoBehaviour
{
	public MeshRenderer[] mMeshList;

	public BoxCollider box;

	public Bounds bounds;
	public bool invert;
	public Texture texture1;
	public Vector2 texture1Offset;
	public Vector3 texture1Scroll;
	public Texture EdgeTexture;

	public Vector2 texture1Tiling = Vector2.one;

	public Material[] mat_list;

	public float ColorIntensity = 1;

	public float EdgeWidth = 0.1f;

	public float Noise = 0.1f;

	public Color EdgeColor = Color.white;

	private Vector3 boundMin;

	private Vector3 boundMax;

	void Start()
	{
		if(mMeshList == null || mMeshList.Length == 0)
		{
			gameObject.SetActive(false);
			return;
		}

		// The bounds come once from the collider's local center and size, so later size edits are
		// not picked up, while its transform is read every frame.
		bounds = new Bounds(box.center,box.size);

		for(int i=0;i<mMeshList.Length;i++)
		{
			// Renderer.materials returns per-renderer instances, so these settings touch only
			// these meshes; mat_list just holds each renderer's array in turn.
			mat_list = mMeshList[i].materials;

			for(int j=0;j<mat_list.Length;j++)
			{
				mat_list[j].SetFloat("_UseDissolve",1);				// ディゾルブオンオフ
				mat_list[j].SetTexture("_DissolveMap1",texture1);	// ディゾルブテクスチャ

				// The _ST vector packs tiling into x and y and offset into z and w, Unity's
				// scale-offset convention.
				mat_list[j].SetVector("_DissolveMap1_ST",new Vector4(texture1Tiling.x,texture1Tiling.y,texture1Offset.x,texture1Offset.y));
				mat_list[j].SetTextureOffset("_DissolveMap1",texture1Offset);				// ディゾルブオフセット

				mat_list[j].SetVector("_DissolveMap1_Scroll",texture1Scroll);		// ディゾルブテクスチャスクロール（未使用）

				mat_list[j].SetTexture("_DissolveEdgeTexture",EdgeTexture);	// グラデーションテクスチャ
			}
		}
	}

	void Update()
	{
		// ボックスコライダーの大きさを求める
		boundMin = Vector3.Scale(bounds.min,box.transform.lossyScale);
		boundMax = Vector3.Scale(bounds.max,box.transform.lossyScale);

		// ボックスコライダーの姿勢変換
		Matrix4x4 inverse_matrix = Matrix4x4.TRS(box.transform.position,box.transform.rotation,Vector3.one).inverse;



		for(int i=0;i<mMeshList.Length;i++)
		{
			mat_list = mMeshList[i].materials;

			for(int j=0;j<mat_list.Length;j++)
			{
				// Invert is sent as +1 or −1, not 0 or 1.
				mat_list[j].SetFloat("_DissolveMaskInvert",(invert?1:-1));				// ディゾルブの逆

				mat_list[j].SetVector("_DissolveMaskBoundsMin",boundMin);		// ディゾルブ始点
				mat_list[j].SetVector("_DissolveMaskBoundsMax",boundMax);		// ディゾルブ終点

				mat_list[j].SetMatrix("_DissolveMaskTRS",inverse_matrix);						// ディゾルブの姿勢

				mat_list[j].SetFloat("_DissolveEdgeColorIntensity", ColorIntensity);	// グラデーションカラー強度
				mat_list[j].SetVector("_DissolveEdgeColor",EdgeColor);					// グラデーションカラー

				mat_list[j].SetFloat("_DissolveEdgeWidth", EdgeWidth);					// グラデーション幅
				mat_list[j].SetFloat("_DissolveNoiseStrength", Noise);					// グラデーションノイズ

				mat_list[j].SetVector("_DissolveMap1_ST",new Vector4(texture1Tiling.x,texture1Tiling.y,texture1Offset.x,texture1Offset.y));
				mat_list[j].SetTextureOffset("_DissolveMap1",texture1Offset);				// ディゾルブオフセット

				mat_list[j].SetVector("_DissolveMap1_Scroll",texture1Scroll);		// ディゾルブテクスチャスクロール（未使用）

				mat_list[j].SetTexture("_DissolveEdgeTexture",EdgeTexture);	// グラデーションテクスチャ
			}
		}
	}
}
