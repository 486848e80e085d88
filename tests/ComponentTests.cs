/*
 * Drives components that no scene holds. Each test attaches one to a fresh GameObject, steps the
 * host frame by frame, then asserts on positions, facing, logged output or private state. The
 * class inherits the host reset and temporary save folder from HostTests, whose Dispose fails the
 * test if any "[exception]" line was logged. Attach keeps the object inactive while setup writes
 * fields, so the component wakes with the configured values. Near and LooksAt compare vectors
 * within a tolerance, and movement checks step enough frames for smoothing to settle first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The helper components no scene holds, attached to GameObjects as a scene would.
    public class ComponentTests : HostTests
    {
        /// <summary>
        /// "comp" is the prefix of the temporary folder HostTests creates and installs as
        /// persistentDataPath.
        /// </summary>
        public ComponentTests()
            : base("comp")
        {
        }

        // A component attached to an inactive object, its inspector fields set, then woken as a scene load does.
        static T Attach<T>(string name, Action<T> setup = null) where T : Component
        {
            GameObject go = new GameObject(name);
            // Deactivating before AddComponent holds back the component's wake-up until setup has
            // written its fields; reactivating below then wakes it with those values already in
            // place.
            go.SetActive(false);
            T c = go.AddComponent<T>();
            if (setup != null)
            {
                setup(c);
            }
            go.SetActive(true);
            return c;
        }

        /// <summary>
        /// Equality by distance: passes when the points are closer than eps (0.01 by default), and
        /// the message prints both vectors so a failure shows the gap.
        /// </summary>
        static void Near(Vector3 want, Vector3 got, float eps = 0.01f)
        {
            Assert.True(Vector3.Distance(want, got) < eps, "want " + want + " got " + got);
        }

        /// <summary>
        /// Compares the unit direction to the point with t.forward; under Near's 0.01 tolerance two
        /// unit vectors may differ by about 0.57 degrees.
        /// </summary>
        static void LooksAt(Transform t, Vector3 point)
        {
            Near((point - t.position).normalized, t.forward);
        }

        [Fact]
        public void SmoothFollowClosesInBehindAndAboveTarget()
        {
            Transform target = new GameObject("Moto").transform;
            // Distance 10 and height 5 mean the settled camera should sit 10 units behind the
            // target and 5 above it.
            SmoothFollow cam = Attach<SmoothFollow>("Camera", f => { f.target = target; f.distance = 10f; f.height = 5f; });
            // 240 frames of 0.1 each carry the target 24 units along z while the camera chases it,
            // so the position check below loosens the tolerance to 0.1.
            for (int i = 0; i < 240; i++)
            {
                target.position += new Vector3(0f, 0f, 0.1f);
                Host.Step();
            }
            // With no rotation the target's forward is +z, so "behind and above" is the offset (0,
            // 5, -10).
            Near(target.position + new Vector3(0f, 5f, -10f), cam.transform.position, 0.1f);
            LooksAt(cam.transform, target.position);
            // A 90 degree yaw turns the target's forward to +x; after 240 still frames the camera
            // must swing round to the offset (-10, 5, 0).
            target.eulerAngles = new Vector3(0f, 90f, 0f);
            Host.Step(240);
            Near(target.position + new Vector3(-10f, 5f, 0f), cam.transform.position, 0.1f);
        }

        [Fact]
        public void SmoothFollow3DLocksAxisAndSnapsWithinThreshold()
        {
            Transform target = new GameObject("Target").transform;
            target.position = new Vector3(5f, 1f, 10f);
            SmoothFollow3D cam = Attach<SmoothFollow3D>("Camera", f =>
            {
                f.followTarget = target;
                f.lookAtTarget = new GameObject("Look").transform;
                f.lockAxis = new Vector3(1f, 0f, 0f);
                f.threshold = new Vector3(0f, 2f, 0f);
            });
            // After one frame x already equals the target's 5 and y its 1, while z has left 0 but
            // not reached 10. The locked x axis and the y gap of 1 (inside the threshold of 2)
            // snap, and the free z axis eases in.
            Host.Step();
            Vector3 p = cam.transform.position;
            Assert.Equal(5f, p.x);
            Assert.Equal(1f, p.y);
            Assert.InRange(p.z, 0.001f, 9f);
            // 180 more frames let z settle, so the camera reaches the target's position.
            Host.Step(180);
            Near(target.position, cam.transform.position);
            // The look-at object was created at the origin and never moved, so the camera must
            // face Vector3.zero.
            LooksAt(cam.transform, Vector3.zero);
            // With lookAtTarget cleared, the next frame must still leave the camera facing the
            // origin; Dispose would also fail the test on any logged exception.
            cam.lookAtTarget = null;
            Host.Step();
            LooksAt(cam.transform, Vector3.zero);
        }

        [Fact]
        public void RotateAroundTargetMovesAlongItsCurve()
        {
            Transform target = new GameObject("Moto").transform;
            RotateAroundTarget r = Attach<RotateAroundTarget>("Camera", f =>
            {
                f.target = target;
                f.startPosition = new Vector3(10f, 2f, 0f);
                f.endPosition = new Vector3(0f, 2f, 10f);
            });
            // With 0 and true the camera lands on startPosition straight away.
            r.setPosition(0f, true);
            Near(new Vector3(10f, 2f, 0f), r.transform.position);
            // At 0.5 the camera is at (5, 2, 7.5), not the straight midpoint (5, 2, 5): z is
            // pulled toward the end point, so the path is a curve rather than a lerp.
            r.curPosition = 0.5f;
            Near(new Vector3(5f, 2f, 7.5f), r.transform.position);
            LooksAt(r.transform, target.position);
            // 3 is clamped: position reads back 1 and the camera sits on endPosition.
            r.setPosition(3f);
            Assert.Equal(1f, r.position);
            Near(new Vector3(0f, 2f, 10f), r.transform.position);
            // Moving the target and both end points by (100, 0, 100) shifts the whole curve.
            // setEndPosition alone moves the camera onto the new end, since position is still 1,
            // and 0.5 gives (105, 2, 107.5), the earlier point plus the offset.
            target.position = new Vector3(100f, 0f, 100f);
            r.setStartPosition(new Vector3(110f, 2f, 100f));
            r.setEndPosition(new Vector3(100f, 2f, 110f));
            Near(new Vector3(100f, 2f, 110f), r.transform.position);
            r.curPosition = 0.5f;
            Near(new Vector3(105f, 2f, 107.5f), r.transform.position);
        }

        [Fact]
        public void AutoRotateAroundPointRunsItsItemsRoundTheSquare()
        {
            // Both items get a BoxCollider; only the first is shrunk to 0.2, the size the lap
            // extent below allows for.
            Transform one = new GameObject("One", typeof(BoxCollider)).transform;
            Transform two = new GameObject("Two", typeof(BoxCollider)).transform;
            ((BoxCollider)one.collider).size = new Vector3(0.2f, 0.2f, 0.2f);
            Attach<AutoRotateAroundPoint>("Rotator", f => { f.itemOne = one; f.itemTwo = two; });
            // For the first 30 frames min and max are reset to the current position each frame, so
            // the extents only gather from frame 30 on.
            Vector3 min = Vector3.zero, max = min, prev = one.position, twoStart = two.position;
            string path = "";
            for (int i = 0; i < 600; i++)
            {
                Host.Step();
                Vector3 d = one.position - prev;
                prev = one.position;
                min = i < 30 ? prev : Vector3.Min(min, prev);
                max = i < 30 ? prev : Vector3.Max(max, prev);
                // Only steps about 1/60 long count, a speed of 1 unit per second at 60 frames per
                // second. Frames of any other length, such as turns at the corners, are left out
                // of the path.
                if (Mathf.Abs(d.magnitude - 1f / 60f) < 0.001f)
                {
                    // A horizontal move above 0.01 gives R or L; otherwise the sign of y picks U
                    // or D.
                    char c = d.x > 0.01f ? 'R' : d.x < -0.01f ? 'L' : d.y > 0f ? 'U' : 'D';
                    // Repeats collapse, so path records each change of direction once; 600 frames
                    // cover more than two laps of about 260, enough for the ten-letter prefix.
                    path += path.EndsWith(c) ? "" : c.ToString();
                }
            }
            // a lap (~260 frames): up the first corner, right, down, left, up; the side (1) plus the item (0.2) at corners
            Assert.StartsWith("URDLURDLUR", path);
            // The range from 1 to 1.3 admits the side of 1 plus the item's 0.2.
            Assert.InRange(max.x - min.x, 1f, 1.3f);
            Assert.InRange(max.y - min.y, 1f, 1.3f);
            // The second item must also move, though its path is not traced.
            Assert.NotEqual(twoStart, two.position);
        }

        /// <summary>
        /// Builds a parent with four child items and an IceSlot: item height 200, the given
        /// per-item rates, a two-second duration. One step starts the component before any roll.
        /// </summary>
        static (IceSlot, Transform[]) Slot(float[] rates)
        {
            Transform parent = new GameObject("Slot").transform;
            Transform[] items = new Transform[4];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = new GameObject("Item" + i).transform;
                items[i].parent = parent;
            }
            IceSlot slot = parent.gameObject.AddComponent<IceSlot>();
            slot.Items = items;
            slot.ItemHeight = 200f;
            slot.Rates = rates;
            slot.Duration = 2f;
            Host.Step();
            return (slot, items);
        }

        static int RollUntilStopped(IceSlot slot, int idx)
        {
            int calls = 0;
            // StartRoll returns the index it will stop on; the callback only counts completions.
            int stop = slot.StartRoll(30f, () => calls++, idx);
            // Steps until the callback fires, capped at 1000 frames; a count of zero means the
            // roll never finished within the cap.
            for (int i = 0; i < 1000 && calls == 0; i++)
            {
                Host.Step();
            }
            Assert.Equal(1, calls);
            return stop;
        }

        [Fact]
        public void IceSlotStopsOnGivenOrDrawnItemAndCallsBack()
        {
            // All the weight goes to item 2, so a drawn roll (index -1) must land there.
            var (slot, items) = Slot(new float[] { 0f, 0f, 1f, 0f });
            // Index 1 requested: it is returned, item 1 rests at local zero and item 2 one
            // ItemHeight (200) above it.
            Assert.Equal(1, RollUntilStopped(slot, 1));
            Assert.Equal(Vector3.zero, items[1].localPosition);
            Assert.Equal(new Vector3(0f, 200f, 0f), items[2].localPosition);
            Assert.Equal(2, RollUntilStopped(slot, -1));
            Assert.Equal(Vector3.zero, items[2].localPosition);
            // Item 3 keeps its position over 10 more frames, so the reel stays still once stopped.
            Vector3 at = items[3].localPosition;
            Host.Step(10);
            Assert.Equal(at, items[3].localPosition);
            // With the duration cut to one second the roll still stops on the requested item.
            slot.Duration = 1f;
            Assert.Equal(3, RollUntilStopped(slot, 3));
            Assert.Equal(Vector3.zero, items[3].localPosition);
        }

        [Fact]
        public void DrawLineDrawsSegmentsFromThePrefabAndClearsThem()
        {
            // The segment prefab carries a LineRenderer and is registered at
            // "TouchLine/LineSegObj", where DrawLine looks it up.
            GameObject seg = Host.MakeTemplate("LineSegObj");
            seg.AddComponent<LineRenderer>();
            Host.RegisterAsset("TouchLine/LineSegObj", seg);
            DrawLine line = Attach<DrawLine>("Line");
            Host.Step();
            // After one frame GetInstance returns the attached component.
            Assert.Same(line, DrawLine.GetInstance());
            line.SetLineWidth(3f);
            // Each Draw adds one child; the second segment is found as LineSeg1.
            line.Draw(Vector3.zero, Vector3.one);
            line.Draw(Vector3.one, new Vector3(2f, 0f, 0f));
            Assert.Equal(2, line.transform.childCount);
            LineRenderer r = line.transform.Find("LineSeg1").GetComponent<LineRenderer>();
            // Segments draw in local space with the width set earlier, and the end of the second
            // call is stored as position 1.
            Assert.False(r.useWorldSpace);
            Assert.True(r.startWidth == 3f && r.endWidth == 3f);
            Assert.Equal(new Vector3(2f, 0f, 0f), r.GetPosition(1));
            // The child count is checked only after a step, once the removal has taken effect.
            line.DestroyLineObjs();
            Host.Step();
            Assert.Equal(0, line.transform.childCount);
        }

        [Fact]
        public void FpsShowsFramesPerSecond()
        {
            // Sixty stepped frames make the counter report 60 with two decimals. The field is
            // private, so it is read by reflection, and nothing may be logged.
            FPS fps = Attach<FPS>("FPS");
            Host.Step(60);
            // the text OnGUI hands to GUI.TextField (the stand-in keeps none of it)
            Assert.Equal("60.00 FPS", typeof(FPS).GetField("fpsText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fps));
            Assert.Empty(Host.Output);
        }

        [Fact]
        public void KeyTestButtonsMoveMyMoto()
        {
            // KeyTest acts on the object named MyMoto. A click at (50, 30) moves it to -1 on x,
            // two clicks at (50, 80) bring it to +1, and a frame with no click leaves it there.
            Transform moto = new GameObject("MyMoto").transform;
            Attach<KeyTest>("KeyTest");
            Host.GUIClick(new Vector2(50f, 30f));
            Host.Step();
            Assert.Equal(-1f, moto.position.x);
            Host.GUIClick(new Vector2(50f, 80f));
            Host.Step();
            Host.GUIClick(new Vector2(50f, 80f));
            Host.Step();
            Assert.Equal(1f, moto.position.x);
            Host.Step();
            Assert.Equal(1f, moto.position.x);
        }

        [Fact]
        public void TestLogsOnItsKeys()
        {
            // Escape logs "12" once in its frame; after Menu nothing new appears in the same
            // frame, and "1" shows up one frame later.
            Attach<Test>("Test");
            Host.KeyPress(KeyCode.Escape);
            Host.Step();
            Assert.Equal(new[] { "[error] 12" }, Host.Output);
            Host.KeyPress(KeyCode.Menu);
            Host.Step();
            Assert.Single(Host.Output);
            Host.Step();
            Assert.Equal(new[] { "[error] 12", "[error] 1" }, Host.Output);
        }

        [Fact]
        public void TestJsonRoundTripsWithBothLibraries()
        {
            // One frame yields eight log lines alternating result and timing. Even entries are
            // JSON text, the type name TestObj, JSON again and a line ending in JObject; odd
            // entries are FastJson or LitJson timings.
            Attach<TestJson>("TestJson");
            Host.Step();
            List<string> log = Host.Output.ToList();
            Assert.Equal(8, log.Count);
            Assert.Contains("\"name\":\"test_player\",\"score\":1000,\"flag\":true}", log[0]);
            Assert.Equal("[log] TestObj", log[2]);
            Assert.Equal("[log] {\"name\":\"test_player\",\"score\":1000,\"flag\":true}", log[4]);
            Assert.EndsWith("JObject", log[6]);
            foreach (int i in new[] { 1, 3, 5, 7 })
            {
                Assert.Matches(@"(Fast|Lit)Json (de)?serialize time : [0-9.E-]+$", log[i]);
                // The text after the last space must parse as a float above zero.
                Assert.True(float.Parse(log[i].Substring(log[i].LastIndexOf(' ') + 1)) > 0f);
            }
        }

        [Fact]
        public void IceSoundManagerPlaysPausesMutesAndSetsVolumePerChannel()
        {
            Host.RegisterAsset("Audio/bgm", new AudioClip("bgm", 100f));
            Host.RegisterAsset("Audio/click", new AudioClip("click", 0.5f));
            // Each of the two channels gets a child "[AudioPlayer:Name]" holding an IceAudio.
            IceSoundManager sm = Attach<IceSoundManager>("SoundManager", m => m.channels = new List<string> { "Music", "Sound" });
            Assert.NotNull(sm.transform.Find("[AudioPlayer:Music]").GetComponent<IceAudio>());
            // Play returns null until the channel is switched on by SetChannelSoundOff(...,
            // false).
            Assert.Null(sm.Play("Music", "bgm", true));
            sm.SetChannelSoundOff("Music", false);
            sm.SetChannelSoundOff("Sound", false);
            // The returned AudioSource takes its loop flag and volume from the arguments.
            AudioSource bgm = sm.Play("Music", "bgm", true, 0.8f);
            Assert.True(bgm.isPlaying && bgm.loop);
            Assert.Equal(0.8f, sm.GetVolume("bgm", "Music"));
            AudioSource click = sm.Play("Sound", "click", false, 1f);
            Assert.Same(click, sm.GetAudioSource("click", "Sound"));
            // 60 frames, one second, outlast the 0.5-second click but not the 100-second bgm.
            Host.Step(60);
            Assert.False(click.isPlaying);
            Assert.True(bgm.isPlaying);

            sm.Pause("Music", "bgm");
            Assert.False(bgm.isPlaying);
            // With bgm in the Music player's autoPlayList, ResumeAll must restart it at the passed
            // volume of 0.5.
            sm.GetAudioPlayer("Music").autoPlayList = new List<string> { "bgm" };
            sm.ResumeAll("Music", 0.5f);
            Assert.True(bgm.isPlaying);
            Assert.Equal(0.5f, bgm.volume);
            sm.Mute("Music", "bgm", true);
            Assert.True(bgm.mute);
            sm.MuteAll("Sound");
            Assert.True(click.mute);
            sm.SetChannelVolume("Sound", 0.3f);
            Assert.Equal(0.3f, click.volume);
            Assert.Equal(0.3f, sm.GetChannelVolume("Sound"));
            // A volume of -1 comes out as 0.
            sm.SetVolume("Music", "bgm", -1f);
            Assert.Equal(0f, bgm.volume);
            sm.Stop("Music", "bgm");
            Assert.False(bgm.isPlaying);
            // Switching the channel off stops bgm; switching it back on restarts it at
            // LocalDB.musicVolume (0.4), not the last volume set.
            sm.SetChannelSoundOff("Music", true);
            Assert.True(sm.GetChannelSoundOff("Music"));
            Assert.False(bgm.isPlaying);
            LocalDB.musicVolume = 0.4f;
            sm.SetChannelSoundOff("Music", false);
            Assert.True(bgm.isPlaying);
            Assert.Equal(0.4f, bgm.volume);
            IceAudio sound = sm.GetAudioPlayer("Sound");
            // With true a source is made for the clip even on the Sound channel, and a later call
            // without the flag returns that same source.
            AudioSource made = sound.GetAudioSource("bgm", true);
            Assert.Same(made, sound.GetAudioSource("bgm"));
            Assert.Equal("bgm", made.clip.name);

            // A clip absent from the assets throws, naming the path "Audio/" plus the clip name.
            Exception e = Assert.Throws<Exception>(() => sm.Play("Sound", "nope"));
            Assert.Equal("The AudioClip nope doesn't exist in the path Audio/nope!", e.Message);
        }
    }
}
