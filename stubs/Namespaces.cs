// Stands in for add-on namespaces that src only imports (DOTween, Utage, ixvelio, drametro_sound).
namespace DG.Tweening
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace DG.Tweening.Core
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace DG.Tweening.Plugins.Options
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Utage
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace ixvelio
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace drametro_sound
{
	internal static class NamespacePlaceholder
	{
	}
}
