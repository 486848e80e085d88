/*
 * Plays the race end to end through a Harness. The harness runs scripted commands (click, tap,
 * hold, wait, tilt, key, type, slide) and shows the screen as text through Show. ToGame brings a
 * fresh harness from the menu to the camera sweep, and ToRace carries it on into a running race.
 * Each test then checks game state, animation clips, HUD labels and LocalDB values. Await steps
 * frames until the game's own spawner produces a matching car or item, moving anything about to
 * hit the rider 300 units ahead, so a test reaches the object it needs without crashing first.
 * Private statics of Car and NpcCar are reached by reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The race, through the player's scenes and commands.
    public class RaceTests
    {
        /// <summary>
        /// Binding flags for the private static fields that these tests read and reset.
        /// </summary>
        const BindingFlags Statics = BindingFlags.Static | BindingFlags.NonPublic;

        // From the menu through the garage's play into the Game scene (the camera starts its sweep).
        // The road's statics outlive the host's reset (a Unity run never resets them): clear them first.
        static Harness ToGame(Harness h)
        {
            // Empties the live active-car list and zeroes NpcCar's last generate time, so cars and
            // spawn timing from an earlier test do not carry over.
            Cars().Clear();
            typeof(NpcCar).GetField("_lastGenerateTime", Statics).SetValue(null, 0f);
            // The seed is set before the garage's play, so each test starts its race from the same
            // seed.
            return h.ToMenu().Run("seed 3", "click MainUI/MainMenu/play", "wait 30", "click SelectCarDlg/play", "wait 30");
        }

        // On to the running race: the sweep, a tap, the ride-on and ready-to-go clips.
        static Harness ToRace(Harness h)
        {
            // In RaceStart the state is READYTORIDE after 50 + 180 frames of the sweep, so 230
            // frames covers it. The 100 frames after the tap cover rideOn and readyToGo (65 + 35),
            // ending in ST_RUN.
            return ToGame(h).Run("wait 230", "tap", "wait 100");
        }

        static Game G { get { return Game.Instance; } }

        static Vector3 MotoPosition { get { return Game.mycar_transform.position; } }

        static List<Car> Cars()
        {
            // Returns the list object held in Car's private static field, so clearing or scanning
            // it acts on the cars the game is updating.
            return (List<Car>)typeof(Car).GetField("activeCars", Statics).GetValue(null);
        }

        static string Text(Harness h, string name)
        {
            return h.Get<UILabel>(name).text;
        }

        // Runs frames until the game's own generator has spawned a car (or item) that matches;
        // meanwhile cars and obstacles about to hit the rider are put back ahead, out of the way.
        static T Await<T>(Harness h, System.Func<T, bool> match, IEnumerable<T> source, int frames = 3000) where T : class
        {
            // The source is checked before each frame, so a match already present returns without
            // stepping. After the given number of frames with no match, the method returns null.
            for (int i = 0; i < frames; i++)
            {
                foreach (T t in source)
                {
                    if (match(t))
                    {
                        return t;
                    }
                }
                List<DeObject> road = new List<DeObject>(Cars());
                // Only items typed ITEM_OBSTACLEV and above are added to the moved set. Lower item
                // types stay where they are so they can still be picked up.
                road.AddRange(GameScene.Instance.list_items.FindAll(o => o.Type >= Global.ITEM_OBSTACLEV));
                foreach (DeObject o in road)
                {
                    // Inactive objects get dz 99, outside the window, so they are never moved. The
                    // window is under 4 units sideways and from 10 behind to 40 ahead. For
                    // example, a car 2 across and 30 ahead is moved to 300 ahead.
                    float dz = o.active ? o.GetZ(false) - MotoPosition.z : 99f;
                    // Police cars are never moved, so the Police test can place the police car
                    // itself.
                    if (!(o is PoliceCar) && Mathf.Abs(o.GetX(false) - MotoPosition.x) < 4 && dz < 40 && dz > -10)
                    {
                        o.SetZ(MotoPosition.z + 300, false);
                    }
                }
                // One frame per pass, so frames counts game frames.
                h.Run("wait 1");
            }
            return null;
        }

        // Rides on for the frames, out of the way of what comes.
        static void Ride(Harness h, int frames)
        {
            // With a match that is never true, Await only steps frames and keeps clearing the
            // path.
            Await(h, c => false, Cars(), frames);
        }

        // The far end of the road's pieces in place.
        static float RoadEnd()
        {
            float end = 0f;
            foreach (SceneObject piece in GameScene.Instance.GetComponentsInChildren<SceneObject>())
            {
                // Each piece reaches half its Width past its centre on z. The largest of these
                // ends is where the built road stops, starting from 0.
                end = Mathf.Max(end, piece.transform.position.z + piece.Width / 2f);
            }
            return end;
        }

        // Places a spawned car or item on the rider's line, dz ahead.
        static void Ahead(DeObject o, float dz)
        {
            // Keeps the object's own height and sets its x and z from the rider, so it lies dz
            // ahead on the same line.
            o.transform.position = new Vector3(MotoPosition.x, o.transform.position.y, MotoPosition.z + dz);
        }

        [Fact]
        public void RaceStart()
        {
            Harness h = ToGame(new Harness());
            // ToGame ends during the camera sweep, so 50 more frames must have moved the camera.
            Assert.Equal(Game.ST_ROTATE_CAMERA, G.state);
            Vector3 from = Camera.main.transform.position;
            h.Run("wait 50");
            Assert.NotEqual(from, Camera.main.transform.position);
            h.Run("wait 180");
            Assert.Equal(Game.ST_READYTORIDE, G.state);
            Assert.Contains("TouchToGo/Hint  \"TOUCH TO GO\"", h.Show());
            Animation clips = Game.mycar_transform.animation;
            // The tap removes the touch hint and starts rideOn. readyToGo is playing 65 frames
            // later, and running once the state reaches ST_RUN.
            h.Run("tap");
            Assert.True(clips.IsPlaying("rideOn"));
            Assert.DoesNotContain("TouchToGo/Hint", h.Show());
            h.Run("wait 65");
            Assert.True(clips.IsPlaying("readyToGo"));
            h.Run("wait 35");
            Assert.Equal(Game.ST_RUN, G.state);
            Assert.True(clips.IsPlaying("running"));
            Assert.Contains((AudioSource[])Object.FindObjectsOfType(typeof(AudioSource)), a => a.isPlaying && a.clip.name.StartsWith("gamebg"));
        }

        [Fact]
        public void Riding()
        {
            Harness h = new Harness();
            // runDistance is set high and saved before the race. Once racing, achievement 2 is
            // expected to be complete and its cue moved into view (y below 1000).
            LocalDB.runDistance = 99999f;
            LocalDB.save();
            ToRace(h).Run("hold leftButton", "wait 10", "release");
            // Noted now so the end of the test can check that riding built more road.
            float road = RoadEnd();
            Assert.Equal(1, LocalDB.getAchievementStatus(2));
            Assert.True(h.Find("AchievementCue").transform.localPosition.y < 1000f);
            float x = MotoPosition.x;
            // Holding left for 10 frames must take the rider past x = -1.
            Assert.True(x < -1f);
            h.Run("hold rightButton", "wait 5", "release");
            Assert.True(MotoPosition.x > x);
            // Pause, then Option: ticking the checkbox turns on gravity sensing. Back in the race,
            // the left button is gone and tilting steers instead.
            h.Run("key Escape", "wait 30", "click Option", "check Checkbox", "click backBtn", "wait 30", "click Resume", "wait 40");
            Assert.True(LocalDB.isGravitySensor);
            Assert.DoesNotContain("leftButton", h.Show());
            x = MotoPosition.x;
            // A tilt of -0.6 held for 10 frames must move the rider more than 0.5 toward larger x.
            h.Run("tilt -0.6", "wait 10", "tilt 0");
            Assert.True(MotoPosition.x > x + 0.5f);
            float nitrogen = G.nitrogenTime;
            // A held touch spends nitrogen. Within 60 frames speed must reach at least 85 without
            // passing maxSpeed, nitrogen time must drop, and the speed lines must show.
            h.Run("touch 240 500", "wait 60");
            Assert.InRange(Game.moveSpeed.z, 85f, Game.maxSpeed);
            Assert.True(G.nitrogenTime < nitrogen);
            Assert.True(Camera.main.transform.Find("SpeedLine/SpeedLine").gameObject.activeInHierarchy);
            // The speed readout is three digit labels. Joined as hundreds, tens and units they
            // must equal the integer speed: "1", "2" and "7" read as 127.
            Assert.Equal((int)GameUI.instance.speed, int.Parse(Text(h, "SpeedTxtHundred") + Text(h, "SpeedTxtTens") + Text(h, "SpeedTxtUnits")));
            h.Run("release");
            Assert.True(int.Parse(Text(h, "ScoreTxt")) > 0);
            Assert.NotEqual("", Text(h, "TimeTxt"));
            Assert.Equal(LocalDB.gold.ToString(), Text(h, "CoinNumTxt"));
            // An NpcCar more than 200 ahead shows that traffic is generated well before the rider.
            Assert.Contains(Cars(), c => c is NpcCar && c.GetZ(false) > MotoPosition.z + 200);

            // Waits up to 12000 frames for an ITEM_UNKNOWN item more than 30 ahead, then sets it 3
            // ahead so the next frames ride into it.
            Item box = Await(h, i => i.Type == Global.ITEM_UNKNOWN && i.GetZ(false) > MotoPosition.z + 30, GameScene.Instance.list_items, 12000);
            int gold = G.goldThisTime;
            // Zeroed so that any nitrogen gained from the pickup shows as an increase.
            nitrogen = G.nitrogenTime = 0f;
            Ahead(box, 3);
            h.Run("wait 3");
            Assert.DoesNotContain(box, GameScene.Instance.list_items);
            // The item's effect may differ from run to run, so more gold, a held prop or more
            // nitrogen all pass.
            Assert.True(G.goldThisTime > gold || Global.propsType > 0 || G.nitrogenTime > nitrogen);
            Item bottle = Await(h, i => i.Type == Global.ITEM_NITROGEN && i.GetZ(false) > MotoPosition.z + 30, GameScene.Instance.list_items);
            nitrogen = G.nitrogenTime = 0f;
            Ahead(bottle, 3);
            h.Run("wait 3");
            Assert.True(G.nitrogenTime > nitrogen);
            Ride(h, 300);
            // After 300 more frames the road must reach over 300 past its earlier end.
            Assert.True(RoadEnd() > road + 300f);
        }

        [Fact]
        public void Attack()
        {
            Harness h = ToRace(new Harness());
            // Prop types run from ITEM_KNIFE to ITEM_STICK.
            Item prop = Await(h, i => i.Type >= Global.ITEM_KNIFE && i.Type <= Global.ITEM_STICK && i.transform.position.z > MotoPosition.z + 30, GameScene.Instance.list_items);
            int type = prop.Type;
            // Every bike on the road is pushed past the attack search range, so none is targeted
            // before the test places its own.
            foreach (Car c in Cars())
            {
                if (c.Type >= Global.MOTO_MIN && c.Type <= Global.MOTO_MAX)
                {
                    c.SetZ(MotoPosition.z + Sight.MAX_TO_SEARCH_ATTACK + 40, false);
                }
            }
            Ahead(prop, 3);
            h.Run("wait 3");
            Assert.Equal(type, Global.propsType);
            // The held prop shows as the child at index type - 1 under PropsJunction.
            Assert.True(Game.mycar_transform.Find("PropsJunction").GetChild(type - 1).gameObject.activeSelf);
            Assert.True(Game.mycar_transform.animation.IsPlaying("readyToAttacking"));
            Assert.Equal(Game.RACER_STATE.HADPROPS, G.racerStateInRun);
            // A bike not yet hit (not IsCollider, state 0) is set 60 ahead and 4 to the side. That
            // gives SIGHTING, with the bike as the sight's target and the throw hint shown. Moving
            // it onto the rider's line then turns this into ATTACKING.
            Car bike = Await(h, c => c.Type >= Global.MOTO_MIN && c.Type <= Global.MOTO_MAX && !c.IsCollider && c.state == 0, Cars());
            Ahead(bike, 60);
            bike.SetX(MotoPosition.x + 4, false);
            h.Run("wait 5");
            Assert.Equal(Game.RACER_STATE.SIGHTING, G.racerStateInRun);
            Assert.Same(bike, Game.sight.MoveTargetCar);
            Assert.Contains("HandDlg/content  \"Throw to the NPCMoto in a line\"", h.Show());
            int gold = LocalDB.gold, score = (int)Global.m_score, combo = G.CombosTimes;
            bike.SetX(MotoPosition.x, false);
            h.Run("wait 2");
            Assert.Equal(Game.RACER_STATE.ATTACKING, G.racerStateInRun);
            Assert.Equal(combo + 1, G.CombosTimes);
            // The combo digit's frame counts down as 10 - CombosTimes, so a first combo shows
            // frame 9.
            Assert.Equal(10 - G.CombosTimes, h.Get<UISpriteAnimation>("CombosTimesUnits").currentFrame);
            // Read right after the hit, these caps are the least score and gold the test expects
            // the kill to add.
            int cap = G.ScoreCap, coins = G.CoinCap;
            Assert.True(Game.mycar_transform.animation.IsPlaying("attacking"));
            Assert.Equal(1, LocalDB.destroyMotoNum);
            h.Run("wait 50");
            Assert.True(bike.transform.animation.IsPlaying("slipdown"));
            h.Run("wait 30");
            // Once the slipdown has played, the bike is a stopped wreck and the rider is back to
            // NOPROPS.
            Assert.True(bike.IsCollider);
            Assert.Equal(0f, bike.Speed);
            Assert.Equal(Game.RACER_STATE.NOPROPS, G.racerStateInRun);
            Assert.True(Global.m_score >= score + cap);
            Ride(h, 120);
            Assert.True(LocalDB.gold >= gold + coins);
            Assert.DoesNotContain("HandDlg/content", h.Show());
            // a combo of 9 back to 1 (as the combo timer sets it): the digit shows 1 again
            G.CombosTimes = 9;
            G.CombosTimes = 1;
            Assert.Equal(9, h.Get<UISpriteAnimation>("CombosTimesUnits").currentFrame);
        }

        [Fact]
        public void Police()
        {
            Harness h = ToRace(new Harness());
            PoliceCar police = G.police;
            // The police car must still be inactive after 540 race frames, and active and more
            // than 400 ahead by 600.
            Ride(h, 540);
            Assert.False(police.active);
            Ride(h, 60);
            Assert.True(police.active);
            Assert.True(police.GetZ(false) > MotoPosition.z + 400);
            // Set 15 behind and 5 to the side. Within 30 frames it must reach state 3 and hold
            // within 20 behind the rider.
            police.SetZ(MotoPosition.z - 15, false);
            police.SetX(MotoPosition.x + 5, false);
            Ride(h, 30);
            Assert.Equal(3, police.state);
            Assert.InRange(MotoPosition.z - police.GetZ(false), 0f, 20f);
            Car car = Await(h, c => c.Type < Global.MOTO_MIN && !c.IsCollider, Cars());
            // A normal car (Type below MOTO_MIN, not wrecked) is dropped onto the police car's
            // position. Two frames later both must be wrecks, with the police kill counted and the
            // collision sound playing.
            car.transform.position = police.transform.position;
            int gold = LocalDB.gold, coins = G.CoinCap;
            h.Run("wait 2");
            Assert.True(police.IsCollider);
            Assert.True(car.IsCollider);
            Assert.Equal(1, LocalDB.destroyPoliceCarNum);
            Assert.True(GameObject.Find("Audio:car-collision").audio.isPlaying);
            // the wreck kept ahead on the road: it stays until its slow-down ends, once
            police.SetZ(MotoPosition.z + 300, false);
            Ride(h, 120);
            Assert.True(LocalDB.gold >= gold + coins);
            Assert.Equal(1, LocalDB.getAchievementStatus(1));
            Ride(h, 100);
            Assert.False(police.active);
            // The car's game object is destroyed, so its transform compares equal to null.
            Assert.Null(car.transform);
            // An unchanged LastDeactiveTime over 200 more frames shows the police car was
            // deactivated only once. It must then return within 800 frames.
            float gone = police.LastDeactiveTime;
            Ride(h, 200);
            Assert.Equal(gone, police.LastDeactiveTime);
            Assert.NotNull(Await(h, p => p.active, new[] { police }, 800));
        }

        [Fact]
        public void CrashAndGameOver()
        {
            // Holding left into a crash: the blood overlay's alpha is sampled, then must grow by
            // at least 0.01 over the next 3 frames.
            Harness h = ToRace(new Harness()).Run("hold leftButton", "wait 33");
            UISprite blood = h.Get<UISprite>("BloodEffect/Left");
            float alpha = blood.alpha;
            h.Run("wait 3");
            Assert.InRange(alpha, 0.01f, blood.alpha - 0.01f);
            h.Run("wait 10", "release");
            Assert.Equal(Game.ST_AFTER_COLLIDE, G.state);
            Assert.True(Game.mycar_transform.animation.IsPlaying("death"));
            h.Run("wait 150");
            Assert.Equal(Game.ST_OVER, G.state);
            int score = GameUI.instance.score;
            string screen = h.Show();
            // With no earlier run, the high score reads 0 next to this run's score and the record
            // marker.
            Assert.Contains("HighScore/HighScore  \"0\"", screen);
            Assert.Contains("HighScore/Score  \"" + score + "\"", screen);
            Assert.Contains("HighScore/Record", screen);
            h.Run("type SubmitText Bob", "click Submit", "wait 20");
            Assert.Equal("Bob", LocalDB.rankList[0].name);
            Assert.Equal(score, LocalDB.rankList[0].score);
            Assert.Equal(0f, h.Find("SubmitScore").transform.position.x);
            // Restart leads to the countdown with the score at 0 and goes idle into the demo state
            // after 120 frames. A tap then starts the count from 3, and the state reaches ST_RUN.
            h.Run("click Restart", "wait 5");
            Assert.Equal(Game.ST_COUNTDOWN, G.state);
            Assert.Equal(0f, Global.m_score);
            Assert.Contains("CountDown/Hint", h.Show());
            h.Run("wait 120");
            Assert.Equal(Game.ST_DEMO, G.state);
            h.Run("tap", "wait 60");
            Assert.Contains("CountDown/Num3", h.Show());
            h.Run("wait 200");
            Assert.Equal(Game.ST_RUN, G.state);
            // A normal NpcCar placed 3 ahead causes the second crash. After it, the high score
            // shows the first run's score.
            Ahead(Await(h, c => c is NpcCar && c.Type < Global.MOTO_MIN && c.state == 0, Cars()), 3);
            h.Run("wait 10");
            Assert.Equal(Game.ST_AFTER_COLLIDE, G.state);
            h.Run("wait 150");
            Assert.Contains("HighScore/HighScore  \"" + score + "\"", h.Show());
            // Submitting with no name typed stores the rank entry as Player1.
            h.Run("click Submit", "wait 20");
            Assert.Contains(LocalDB.rankList, r => r.name == "Player1");
            h.Run("click Menu", "wait 90");
            Assert.Contains("MainMenu/play  [button]", h.Show());
            // The first submitted name must sit in one of the first two PlayerPrefs rank slots,
            // depending on where the second score ranked.
            Assert.Contains("Bob", new[] { PlayerPrefs.GetString("rankName0"), PlayerPrefs.GetString("rankName1") });
        }

        [Fact]
        public void Pause()
        {
            // Escape pauses the game and shows five buttons, each labelled with its name in upper
            // case. The rider's z must not change while paused.
            Harness h = ToRace(new Harness()).Run("key Escape", "wait 30");
            Assert.True(Global.m_gamePause);
            string screen = h.Show();
            foreach (string b in new[] { "Resume", "Menu", "Restart", "Option", "More" })
            {
                Assert.Contains("DlgPause/" + b + "  \"" + b.ToUpperInvariant() + "\" [button]", screen);
            }
            float z = MotoPosition.z;
            h.Run("wait 30");
            Assert.Equal(z, MotoPosition.z);
            h.Run("click Resume", "wait 40");
            Assert.False(Global.m_gamePause);
            Assert.True(MotoPosition.z > z);
            Assert.DoesNotContain("DlgPause", h.Show());
            // PauseLabel reopens the pause dialog. More only writes an ad line to the harness
            // output.
            h.Run("click PauseLabel", "wait 30", "click More");
            Assert.Contains("[ad] more games", h.Output);
            h.Run("click Option", "wait 40", "slide SoundVolume 0.3");
            // The sound volume slider is expected to set the police car's audio source volume,
            // compared to 3 decimals.
            Assert.Equal(0.3f, G.policeCar.GetComponent<AudioSource>().volume, 3);
            h.Run("click backBtn", "wait 30");
            Assert.Contains("DlgPause/Resume", h.Show());
            Assert.DoesNotContain("OptionDlg", h.Show());
            h.Run("click Restart", "wait 5");
            Assert.Equal(Game.ST_COUNTDOWN, G.state);
            Assert.Contains("CountDown/Hint", h.Show());
            // From the countdown, Escape then Menu returns to the main menu.
            h.Run("wait 100", "key Escape", "wait 30", "click Menu", "wait 90");
            Assert.Contains("MainMenu/play  [button]", h.Show());
        }

        [Fact]
        public void SavedProgress()
        {
            // Values saved before the race, plus options and a rank entry made during it, must all
            // come back in a new Harness on the same data path.
            Harness h = new Harness();
            LocalDB.gold = 4321;
            LocalDB.unlockCar = 3;
            LocalDB.selectCar = 1;
            LocalDB.addReinforcedNitrogen(1);
            LocalDB.runDistance = 99999f;
            LocalDB.save();
            ToRace(h);
            // With car 1 selected, maxSpeed is that car's entry in MAX_CAR_SPEED.
            Assert.Equal(Global.MAX_CAR_SPEED[1], Game.maxSpeed);
            // One script: crash, name the score, change music volume and gravity sensing through
            // Option, then return to the menu.
            h.Run("hold leftButton", "wait 45", "release", "wait 150", "type SubmitText Ann", "click Submit", "wait 20",
                "click Option", "wait 20", "slide MusicVolume 0.25", "check Checkbox", "click backBtn", "wait 40", "click Menu", "wait 90");
            // A new Harness on the old data path reads what the previous run saved.
            h = new Harness(h.dataPath);
            Assert.Equal(4321, LocalDB.gold);
            Assert.Equal(3, LocalDB.unlockCar);
            Assert.Equal(1, LocalDB.selectCar);
            Assert.Equal(1, LocalDB.getReinforcedNitrogenRank(1));
            Assert.Equal(0.25f, LocalDB.musicVolume);
            Assert.True(LocalDB.isGravitySensor);
            Assert.Equal(1, LocalDB.getAchievementStatus(2));
            Assert.Equal("Ann", LocalDB.rankList[0].name);
            // The rank dialog must list the submitted name.
            Assert.Contains("\"Ann\"", h.ToMenu().Run("click rank", "wait 30").Show());
        }
    }
}
