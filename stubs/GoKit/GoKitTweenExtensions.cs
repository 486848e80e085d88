// Stand-in for GoKit's GoKitTweenExtensions: shortcut tweens on a Transform.
using UnityEngine;

public static class GoKitTweenExtensions
{
    public static GoTween eulerAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().eulers(endValue, isRelative, false));
    }
}
