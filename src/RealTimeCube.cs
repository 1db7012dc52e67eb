/*
 * Renders one face of CubeTex from cam each frame and cycles through all six faces every six
 * frames; a 128-pixel cubemap is created when none is assigned.
 */
using UnityEngine;

public class RealTimeCube : MonoBehaviour
{
	int old = -1;
	public Camera cam;
	public Cubemap CubeTex;
	public int t;

	void Awake()
	{
		if( CubeTex == null)
		{
			CubeTex = new Cubemap(128, TextureFormat.ARGB32, true);
		}
	}

	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}

	void LateUpdate()
	{
		t = Time.frameCount % 6;

		if(t != old)
		{
			cam.RenderToCubemap(  CubeTex,1 << t );
			old = t;
		}
	}
}
