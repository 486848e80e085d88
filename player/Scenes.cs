using UnityEngine;

namespace Player
{
    // The scenes the code loads, registered with the host by name, and the Resources assets.
    public static class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene("Splash", SplashScene.Build);
            Host.RegisterScene("Menu", MenuScene.Build);
            Host.RegisterScene("Game", RaceScene.Build);
            Prefabs.Register();
        }
    }
}
