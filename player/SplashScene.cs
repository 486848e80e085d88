using UnityEngine;

namespace Player
{
    // Splash: SplashScript with its AsyncLoader and the sprites it fades before it destroys its root.
    public static class SplashScene
    {
        public static void Build()
        {
            GameObject splash = Player.Build.Root("Splash", typeof(AsyncLoader), typeof(SplashScript));
            splash.GetComponent<SplashScript>().EntrySceneName = "Menu";
            Player.Build.Sprite("logo", splash);
            Player.Build.Sprite("label", splash);
            splash.SetActive(true);
        }
    }
}
