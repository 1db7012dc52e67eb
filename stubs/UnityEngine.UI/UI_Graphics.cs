// Stand-in for Unity's uGUI: UIBehaviour, Graphic, MaskableGraphic, RawImage, Text, Mask, LayoutGroup,
// GridLayoutGroup. They keep state and draw nothing.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Mask : UIBehaviour
	{
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
	}
}
