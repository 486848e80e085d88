/*
 * Builds the menu in code. The sound manager and the init object start at once, while the UI is
 * put together under an inactive UIRoot and switched on only after every dialog and the garage are
 * attached. Each dialog helper places its widgets under MainUI or Popup and points the buttons'
 * UIButtonMessage at the dialog's own component, so clicks arrive there as OnClick or OnBtnClick.
 * The UI camera is found again by name and handed to the rank list's scroll panel.
 */
using System.Collections.Generic;
using UnityEngine;
using B = Player.Build;

namespace Player
{
    // Menu: the NGUI root (UI camera, MainUI with the main menu and its dialogs, the popups with
    // Background), the sound manager and the ad SDK's init; the garage comes from Garage.Build.
    public static class MenuScene
    {
        public static void Build()
        {
            // The sound manager is its own root and Sound activates it, so it is live before any
            // UI component wakes.
            Sound(Global.AU_MENU);
            // Root leaves the object inactive, so SetActive here starts TaltetixInit at once
            // rather than with the UI tree.
            B.Root("TaltetixInit", typeof(TaltetixInit)).SetActive(true);

            GameObject root = B.Root("UIRoot");
            GameObject anchor = UIRoot(root);
            GameObject mainUI = B.Go("MainUI", anchor);
            GameObject popups = B.Go("Popup", anchor);
            B.Sprite("Background", popups);

            MainMenu(mainUI);
            Help(mainUI);
            Option(mainUI);
            // UIRoot created the camera as a direct child named Camera, so this Find resolves.
            Rank(mainUI, root.transform.Find("Camera").camera);
            Achievements(mainUI);
            Hand(B.Go("Hand", anchor));
            Confirm<QuitDlg>("QuitDlg", popups, "noBtn", "yesBtn", "confirmBtn", "moreBtn");
            Confirm<RateDlg>("RateDlg", popups, "confirmBtn", "cancelBtn");
            // The garage is added while root is still inactive, so it joins the same single
            // activation.
            Garage.Build(mainUI, popups);
            // Switching the root on last wakes the whole tree together, after every field the
            // helpers set is in place.
            root.SetActive(true);
        }

        // UIRoot scales pixels to the orthographic UI camera (size 1: the screen is 854 pixels high),
        // so a widget at pixel p from the centre is seen at screen point p + (240, 427).
        public static GameObject UIRoot(GameObject root)
        {
            // Example: with Screen.height 1024 each pixel unit is 2/1024 world units, so 1024
            // units fill the 2-unit-tall view of a size-1 camera.
            root.transform.localScale = Vector3.one * (2f / Screen.height);
            GameObject camera = B.Go("Camera", root, typeof(Camera), typeof(UICamera));
            camera.tag = "UICamera";
            Camera cam = camera.camera;
            cam.orthographic = true;
            cam.orthographicSize = 1f;
            cam.nearClipPlane = -10f;
            cam.farClipPlane = 10f;
            return B.Go("Anchor", camera);
        }

        // The sound manager: channels Music (playing the given music) and Sound.
        public static IceSoundManager Sound(string music)
        {
            GameObject go = B.Root("SoundManager", typeof(AudioListener), typeof(IceSoundManager));
            IceSoundManager manager = go.GetComponent<IceSoundManager>();
            // Each entry in channels gets one IceAudio child below, named after its channel.
            manager.channels = new List<string> { "Music", "Sound" };
            foreach (string channel in manager.channels)
            {
                IceAudio player = B.Go("[AudioPlayer:" + channel + "]", go, typeof(IceAudio)).GetComponent<IceAudio>();
                // Only the Music player gets a playlist, holding just the given track; the Sound
                // player starts with an empty one.
                player.autoPlayList = channel == "Music" ? new List<string> { music } : new List<string>();
            }
            // The root is activated only after both players exist, so the manager wakes with its
            // channels present.
            go.SetActive(true);
            return manager;
        }

        static void MainMenu(GameObject mainUI)
        {
            // Every button below sends OnClick to the MainMenu object, so one component handles
            // all of them.
            GameObject menu = B.Go("MainMenu", mainUI, typeof(MainMenu));
            B.At(B.Sprite("title", menu).gameObject, 0, 300);
            // Play is the only enlarged button, at 200 by 80 against the default 100 by 40.
            B.At(B.Button("play", menu, menu, "OnClick", 200, 80), 0, 120);
            B.At(B.Button("help", menu, menu), -150, -40);
            B.At(B.Button("rank", menu, menu), 0, -40);
            B.At(B.Button("option", menu, menu), 150, -40);
            B.At(B.Button("more", menu, menu), -150, -180);
            GameObject achievement = B.At(B.Button("achievement", menu, menu), 150, -300);
            GameObject sign = B.At(B.Sprite("sign", achievement).gameObject, 40, 20);
            B.Label("Number", sign, "0");

            GameObject sound = B.At(B.Go("Sound", menu, typeof(SoundButton)), 0, -180);
            // SoundButton gets both toggles in order, On then Off, and both report to the Sound
            // object.
            sound.GetComponent<SoundButton>().btns = new List<GameObject>
            {
                B.Button("SoundOn", sound, sound), B.Button("SoundOff", sound, sound)
            };
        }

        static void Help(GameObject mainUI)
        {
            GameObject help = B.Go("HelpDlg", mainUI, typeof(HelpDlg));
            BackAndRate(help);
        }

        static void BackAndRate(GameObject dlg)
        {
            // Both buttons sit on the bottom row and message the dialog that owns them.
            B.At(B.Button("backBtn", dlg, dlg), -150, -360);
            B.At(B.Button("rate", dlg, dlg), 150, -360);
        }

        static void Option(GameObject mainUI)
        {
            GameObject dlg = B.Go("OptionDlg", mainUI, typeof(OptionDlg));
            GameObject panel = B.Go("DragPanel", dlg);
            GameObject items = B.Go("ItemLayer", panel);
            GameObject gravity = B.At(B.Slider("GravitySensor", items, dlg, "OnSliderChangeGravitySensor").gameObject, 0, 200);
            // This checkbox is a child of the gravity slider, so its -160 offset is relative to
            // that slider at y 200.
            B.At(B.Checkbox("Checkbox", gravity, dlg, "OnActivateGravitySensor").gameObject, -160, 0);
            B.At(B.Slider("MusicVolume", items, dlg, "OnSliderChangeMusicVolume").gameObject, 0, 100);
            B.At(B.Slider("SoundVolume", items, dlg, "OnSliderChangeSoundVolume").gameObject, 0, 0);
            // This checkbox hangs on DragPanel rather than ItemLayer.
            B.At(B.Checkbox("Button", panel, dlg, "OnActivateButton").gameObject, -160, -100);
            BackAndRate(dlg);
        }

        static void Rank(GameObject mainUI, Camera uiCamera)
        {
            GameObject dlg = B.Go("RankDlg", mainUI, typeof(RankDlg));
            // The collider, the clip range and the scroll active area all use the same 400 by 300
            // box.
            GameObject panel = B.Go("DragPanel", dlg, typeof(BoxCollider), typeof(UIPanel));
            ((BoxCollider)panel.collider).size = new Vector3(400f, 300f, 1f);
            panel.GetComponent<UIPanel>().clipRange = new Vector4(0f, 0f, 400f, 300f);
            GameObject layer = B.At(B.Go("ItemLayer", panel, typeof(IceItemContainer)), 0, 120);
            // There is one row per Global.MAX_RANK_SIZE, each at the layer's origin, and its
            // labels split the row into index, name and score columns.
            for (int i = 0; i < Global.MAX_RANK_SIZE; i++)
            {
                GameObject item = B.Go("item" + i, layer);
                B.At(B.Label("idx", item).gameObject, -170, 0);
                B.At(B.Label("namefield", item).gameObject, -60, 0);
                B.At(B.Label("score", item).gameObject, 130, 0);
            }
            IceScrollPanel scroll = panel.AddComponent<IceScrollPanel>();
            scroll.ScrollContent = layer.transform;
            scroll.mouseEnabled = true;
            scroll.viewCamera = uiCamera;
            scroll.activeArea = new Vector2(400f, 300f);
            BackAndRate(dlg);
        }

        static void Achievements(GameObject mainUI)
        {
            GameObject dlg = B.Go("AchievementDlg", mainUI);
            GameObject num = B.At(B.Go("Num", dlg), 0, 330);
            B.Label("FinishedNum", num, "0");
            B.At(B.Label("TotalityNum", num, "0").gameObject, 60, 0);
            GameObject list = B.Go("Items", dlg);
            List<GameObject> items = new List<GameObject>();
            // The row count is read from LocalDB when the scene is built; an empty list gives a
            // dialog with no rows.
            for (int i = 0; i < LocalDB.achievementsStatusList.Count; i++)
            {
                // Rows step down by 30: row 0 sits at y 260, row 3 at 170.
                GameObject item = B.At(B.Go("item" + i, list), 0, 260 - i * 30);
                B.At(B.Label("index", item).gameObject, -200, 0);
                B.At(B.Label("name", item).gameObject, -140, 0);
                B.Label("introduction", item);
                B.At(B.Sprite("new", item).gameObject, -220, 0);
                GameObject receive = B.At(B.Button("receiveBtn", item, dlg, "OnClick", 80, 28), 180, 0);
                UISprite background = B.Sprite("Background", receive);
                background.atlasSprites = new List<string> { "receive_0", "receive_1" };
                // The animation's prefix matches both sprite names, receive_0 and receive_1.
                background.gameObject.AddComponent<UISpriteAnimation>().namePrefix = "receive_";
                B.Label("Label", receive, "0");
                B.Sprite("Coin", receive);
                items.Add(item);
            }
            // AchievementDlg is added while the tree is inactive, so its items list is filled
            // before its Awake runs at activation.
            dlg.AddComponent<AchievementDlg>().items = items;
            BackAndRate(dlg);
        }

        static void Hand(GameObject folder)
        {
            // The hand guide has its own Hand folder beside MainUI and Popup.
            GameObject hand = B.Go("HandDlg", folder);
            B.Sprite("pointer", B.Go("pointerContainer", hand));
            B.Label("content", hand);
            hand.AddComponent<HandDlg>().enabledBackground = false;
        }

        static void Confirm<T>(string name, GameObject popups, params string[] buttons) where T : ConfirmDlg
        {
            // Confirm dialogs sit at z -1, in front of the other popup widgets at z 0.
            GameObject dlg = B.At(B.Go(name, popups, typeof(T)), 0, 0, -1);
            for (int i = 0; i < buttons.Length; i++)
            {
                // Buttons fill two columns with rows 80 apart. For QuitDlg, noBtn goes to
                // (-150,-60), yesBtn to (150,-60), confirmBtn to (-150,-140) and moreBtn to
                // (150,-140).
                B.At(B.Button(buttons[i], dlg, dlg, "OnBtnClick"), -150 + 300 * (i % 2), -60 - 80 * (i / 2));
            }
        }
    }
}
