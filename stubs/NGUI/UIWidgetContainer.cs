// Stands in for NGUI's UIWidgetContainer: base of layout components.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
