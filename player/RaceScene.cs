/*
 * Builds the race scene in code from placeholder objects, with each top-level part made under an
 * inactive root. The road pool, sound manager, main camera and UI are filled in first. Their
 * components are wired to one another through fields: Game gets the police car and
 * RotateAroundTarget gets the moto. The four roots are then switched on in a fixed order. Dialog
 * buttons pass their clicks through UIButtonMessage to the component of the dialog they belong to.
 */
using System.Collections.Generic;
using UnityEngine;
using B = Player.Build;

namespace Player
{
    // Game: the race. The main camera (Game, Sight, sky boxes, speed line), the road's ten scene
    // pieces (two of each kind: the pool takes one while the other is on the road), the sound
    // manager, the police car, and the UI root with the HUD (GameUI) and the popups of GameDlg.
    public static class RaceScene
    {
        public static void Build()
        {
            // The road: GameScene and its pieces, each 200 long (the renderer's size gives the width).
            GameObject road = B.Root("GameScene", typeof(GameScene));
            List<SceneObject> pieces = new List<SceneObject>();
            // With N = Global.MAX_SCENE_NUM, pieces i and i + N share a name and an idx. For N 5,
            // i 2 and i 7 both become scene3 with idx 2.
            for (int i = 0; i < 2 * Global.MAX_SCENE_NUM; i++)
            {
                // Every piece starts at the same place, z 80 under the road root.
                GameObject piece = B.At(B.Go("scene" + (i % Global.MAX_SCENE_NUM + 1), road, typeof(SceneObject)), 0f, 0f, 80f);
                piece.GetComponent<SceneObject>().idx = i % Global.MAX_SCENE_NUM;
                Prefabs.Mesh(B.Go("Road", piece), "Object", new Vector3(16f, 0.1f, 200f), "iPhone/SolidTexture");
                pieces.Add(piece.GetComponent<SceneObject>());
            }
            // The array keeps build order, so its first N entries hold one piece of each kind and
            // the next N the second copies.
            road.GetComponent<GameScene>().scenes = pieces.ToArray();

            // Unlike in the menu, the sound manager is built inline and stays inactive until the
            // end of Build.
            GameObject sound = B.Root("SoundManager", typeof(AudioListener), typeof(IceSoundManager));
            sound.GetComponent<IceSoundManager>().channels = new List<string> { "Music", "Sound" };
            IceAudio music = B.Go("[AudioPlayer:Music]", sound, typeof(IceAudio)).GetComponent<IceAudio>();
            // The Music player gets every game track as its playlist, and both players are set
            // with _SoundOff false.
            music.autoPlayList = new List<string>(Global.GAME_MUSIC_NAME);
            music._SoundOff = false;
            B.Go("[AudioPlayer:Sound]", sound, typeof(IceAudio)).GetComponent<IceAudio>()._SoundOff = false;

            // The car is instantiated from the template that Prefabs.Register put under
            // Global.POLICE_CAR, and it starts 100 units behind the origin.
            GameObject police = (GameObject)Object.Instantiate(Resources.Load(Global.POLICE_CAR));
            police.name = "PoliceCar";
            police.transform.position = new Vector3(0f, 0f, -100f);

            // The moto model the camera sweeps round (the game hides Moto0-4 and loads its own).
            GameObject moto0 = new GameObject("Moto0");

            // Game, the camera motion and the blur share one camera root, which stays inactive
            // until the activations below.
            GameObject cam = B.Root("MainCamera", typeof(Camera), typeof(MotionBlurEx), typeof(RotateAroundTarget), typeof(Game));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(12f, 3f, 8f);
            RotateAroundTarget around = cam.GetComponent<RotateAroundTarget>();
            around.target = moto0.transform;
            // The sweep starts where the camera was just placed, (12, 3, 8), and ends at (0, 6,
            // -20).
            around.startPosition = cam.transform.position;
            around.endPosition = new Vector3(0f, 6f, -20f);
            cam.GetComponent<Game>().policeCar = police.transform;
            // The particle emitter sits on an inner SpeedLine that is a child of an outer
            // SpeedLine.
            B.Go("SpeedLine", B.Go("SpeedLine", cam), typeof(ParticleEmitter));
            GameObject sight = B.Go("Sight", cam, typeof(Sight));
            Prefabs.Mesh(sight, "SightGreen", new Vector3(2f, 0.1f, 2f), "iPhone/AlphaBlend");
            Prefabs.Mesh(sight, "SightRed", new Vector3(2f, 0.1f, 2f), "iPhone/AlphaBlend");
            // The sky box meshes are children of the camera, so they move with it.
            Prefabs.Mesh(cam, "SkyBoxUp", new Vector3(1000f, 1f, 1000f), "iPhone/AlphaBlend_Color");
            Prefabs.Mesh(cam, "SkyBoxDown", new Vector3(1000f, 1f, 1000f), "iPhone/AlphaBlend_Color");

            // The UI: an orthographic camera whose world units are screen pixels, centre at 0,0.
            GameObject uiRoot = B.Root("UIRoot");
            GameObject uiCam = B.Go("Camera", uiRoot, typeof(Camera), typeof(UICamera));
            uiCam.tag = "UICamera";
            Camera c = uiCam.GetComponent<Camera>();
            c.orthographic = true;
            // UIRoot is not scaled here, unlike in the menu, so the view is 2 × HALF_SRC_HEIGHT
            // units tall.
            c.orthographicSize = Global.HALF_SRC_HEIGHT;
            GameObject anchor = B.Go("Anchor", uiCam);
            Hud(anchor);
            // This Score label sits directly under Anchor and is separate from the HUD's ScoreTxt.
            B.Label("Number", B.Go("Score", anchor));
            Popups(B.Go("GameDlg", anchor));

            // The roots go on in order: road, sound, camera, then UI. Each SetActive runs that
            // tree's Awake and OnEnable at once, so the camera's components wake after the road
            // and sound manager are already live.
            road.SetActive(true);
            sound.SetActive(true);
            cam.SetActive(true);
            uiRoot.SetActive(true);
        }

        // GameUI and the HUD objects it looks up under itself.
        private static void Hud(GameObject anchor)
        {
            // The HUD widgets are direct children of GameUI, and the Find on CombosTimesTens below
            // relies on that.
            GameObject hud = B.Go("GameUI", anchor, typeof(GameUI));
            GameObject blood = B.Go("BloodEffect", hud);
            B.Sprite("Left", blood);
            B.Sprite("Right", blood);
            // The top row sits at y 400, with score on the left, coins on the right and time in
            // the centre.
            B.At(B.Label("ScoreTxt", hud, "0").gameObject, -160f, 400f);
            B.At(B.Label("CoinNumTxt", hud, "0").gameObject, 160f, 400f);
            B.At(B.Label("TimeTxt", hud).gameObject, 0f, 400f);
            // Speed is shown as three separate digit labels.
            B.Label("SpeedTxtHundred", hud, "0");
            B.Label("SpeedTxtTens", hud, "0");
            B.Label("SpeedTxtUnits", hud, "0");
            B.Label("meter", B.At(B.Go("AchievementCue", hud, typeof(UISprite)), 0f, 1000f), "0");
            Digits(hud, "ScoreTimes");
            Digits(hud, "CombosTimesUnits");
            Digits(hud, "CombosTimesTens");
            // The combo tens digit is built like the other digit sprites, then hidden.
            hud.transform.Find("CombosTimesTens").gameObject.SetActive(false);
            B.Go("RightAcc", hud, typeof(UISlider));
            B.Go("LeftAcc", hud, typeof(UISlider));
            B.Go("Pointer", hud, typeof(UISprite));
            B.Go("NitrogenIconSlider", hud, typeof(UISlider));
            B.Go("NitrogenSlider", hud, typeof(UISlider));
            // The two steering buttons are 120 square in the bottom corners and have no message
            // target.
            B.At(B.Button("leftButton", hud, null, "OnClick", 120f, 120f), -170f, -330f);
            B.At(B.Button("rightButton", hud, null, "OnClick", 120f, 120f), 170f, -330f);
            // The pause button sends OnClick to GameUI and carries its own label.
            GameObject pause = B.At(B.Button("PauseLabel", hud, hud), 190f, 350f);
            pause.AddComponent<UILabel>().text = "PAUSE";
        }

        // A sprite animation over ten digit sprites (the HUD counts its frames down from the end).
        private static void Digits(GameObject hud, string name)
        {
            // The sprite names are name plus digit, such as ScoreTimes0 to ScoreTimes9, matching
            // the prefix set below.
            GameObject go = B.Go(name, hud, typeof(UISprite), typeof(UISpriteAnimation));
            for (int d = 0; d < 10; d++)
            {
                go.GetComponent<UISprite>().atlasSprites.Add(name + d);
            }
            go.GetComponent<UISpriteAnimation>().namePrefix = name;
        }

        // The popups share GameDlg, which also holds Background.
        private static void Popups(GameObject dlg)
        {
            B.Sprite("Background", dlg);
            GameObject loading = B.Go("Loading", dlg, typeof(Loading));
            B.Label("Num", loading, "0");

            GameObject count = B.Go("CountDown", dlg, typeof(CountDownShow));
            B.At(B.Label("Hint", count, "TOUCH TO START").gameObject, 0f, 100f);
            CountDownShow countDown = count.GetComponent<CountDownShow>();
            countDown.nums = new List<GameObject>();
            // The nums list holds 3, 2, 1 and GO in that order, and each sprite carries a label of
            // its own text.
            foreach (string n in new[] { "3", "2", "1", "GO" })
            {
                GameObject num = B.Sprite("Num" + n, count).gameObject;
                num.AddComponent<UILabel>().text = n;
                countDown.nums.Add(num);
            }
            GameObject touch = B.Go("TouchToGo", dlg, typeof(TouchToGoShow));
            B.At(B.Label("Hint", touch, "TOUCH TO GO").gameObject, 0f, -100f);
            // TouchToGo starts hidden, unlike CountDown and Loading.
            touch.SetActive(false);

            GameObject over = B.Go("DlgOver", dlg, typeof(OverDlg));
            // The result panel is a 400 by 500 button with no target, and the score labels sit
            // under it.
            GameObject panel = B.At(B.Button("Panel", over, null, "OnClick", 400f, 500f), 0f, 100f);
            GameObject high = B.Go("HighScore", panel);
            B.At(B.Label("HighScore", high, "0").gameObject, 0f, 150f);
            B.At(B.Label("Score", high, "0").gameObject, 0f, 100f);
            B.At(B.Label("Gold", high, "0").gameObject, 0f, 50f);
            B.At(B.Label("Record", high, "NEW RECORD").gameObject, 0f, 200f);
            B.At(B.Go("SubmitText", over, typeof(UIInput)), -60f, -180f).GetComponent<UIInput>().text = "ENTER_NAME";
            B.At(B.Button("Submit", over, over), 150f, -180f);
            // SubmitScore is placed at x 1400 and holds its own EnterName input.
            GameObject submit = B.At(B.Go("SubmitScore", over), 1400f, -240f);
            B.Go("EnterName", submit, typeof(UIInput));
            // The buttons stack downward from y -300: Menu at -300, Restart at -360, Option at
            // -420 and Box at -480.
            over.GetComponent<OverDlg>().btns = Buttons(over, -300f, "Menu", "Restart", "Option", "Box");

            GameObject pause = B.Go("DlgPause", dlg, typeof(PauseDlg));
            // The pause buttons run from y 150 down to -90 in steps of 60.
            pause.GetComponent<PauseDlg>().btns = Buttons(pause, 150f, "Resume", "Menu", "Restart", "Option", "More");

            GameObject option = B.Go("OptionDlg", dlg);
            GameObject layer = B.Go("ItemLayer", B.Go("DragPanel", option));
            // These sliders start at 0.5 for gravity and 1 for both volumes; the menu's sliders
            // start at 0.
            B.At(B.Slider("GravitySensor", layer, option, "OnSliderChangeGravitySensor", 0.5f).gameObject, 0f, 150f);
            // The checkbox hangs under the gravity slider, found by name under the layer.
            B.At(B.Checkbox("Checkbox", layer.transform.Find("GravitySensor").gameObject, option, "OnActivateGravitySensor").gameObject, -150f, 0f);
            B.At(B.Slider("MusicVolume", layer, option, "OnSliderChangeMusicVolume", 1f).gameObject, 0f, 50f);
            B.At(B.Slider("SoundVolume", layer, option, "OnSliderChangeSoundVolume", 1f).gameObject, 0f, -50f);
            // This checkbox goes under DragPanel, the layer's parent, and starts checked.
            B.At(B.Checkbox("Button", layer.transform.parent.gameObject, option, "OnActivateButton", true).gameObject, -150f, 250f);
            B.At(B.Button("backBtn", option, option), 0f, -300f);
            // OptionDlg is added after its widgets exist. The dialog is then deactivated, so its
            // Awake waits until it is first shown.
            option.AddComponent<OptionDlg>();
            option.SetActive(false);

            // The race HandDlg names its pointer sprite Hand, where the menu uses pointer.
            GameObject hand = B.Go("HandDlg", dlg, typeof(HandDlg));
            B.Sprite("Hand", B.Go("pointerContainer", hand));
            B.Label("content", hand);
        }

        // Buttons under dlg, one under another from y, each telling dlg of its click.
        private static List<Transform> Buttons(GameObject dlg, float y, params string[] names)
        {
            List<Transform> list = new List<Transform>();
            foreach (string n in names)
            {
                GameObject b = B.At(B.Button(n, dlg, dlg), 0f, y);
                // Each button gets a label of its name in upper case, so Restart shows RESTART.
                b.AddComponent<UILabel>().text = n.ToUpperInvariant();
                list.Add(b.transform);
                y -= 60f;
            }
            return list;
        }
    }
}
