// Stand-in for Unity's uGUI: UIBehaviour, Graphic, MaskableGraphic, RawImage, Text, Mask, LayoutGroup,
// GridLayoutGroup. They keep state and draw nothing.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;
		[SerializeField] protected Material m_Material;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
		public virtual Texture mainTexture { get { return null; } }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
		public override Texture mainTexture { get { return m_Texture; } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";
		[SerializeField] int m_FontSize = 14;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public float lineSpacing { get; set; } = 1f;
		public bool supportRichText { get; set; } = true;
	}

	public class Mask : UIBehaviour
	{
		[SerializeField] bool m_ShowMaskGraphic = true;
		public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; } }
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

		[SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_Spacing = Vector2.zero;

		public Corner startCorner { get; set; }
		public Axis startAxis { get; set; }
		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public Constraint constraint { get; set; }
		public int constraintCount { get; set; } = 2;
	}
}
