using System.Collections.Generic;

/// <summary>
/// One recolourable material of a train and its texture for each colour.
/// </summary>
public class BodyMatTbl
{
	public class BodyTex
	{
		public string tex;
	}

	public string name;
	public List<BodyTex> mBodyTexList = new List<BodyTex>();
}
