// Stand-in for HOTween: only its namespaces, which the scripts import but don't use (a type in each keeps them in the assembly).
namespace Holoville.HOTween
{
    internal static class Namespace { }
}

namespace Holoville.HOTween.Core.Easing
{
    internal static class Namespace { }
}
