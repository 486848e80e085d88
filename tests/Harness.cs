using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using NorvaDex.Core;
using NorvaDex.Patterns;
using Player;
using UnityEngine;
using Xunit;

// One host runs one game at a time: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // A bare host for the parts no scene holds: saves in a new folder, and no script exception logged.
    public abstract class HostTests : IDisposable
    {
        protected readonly string dir;

        protected HostTests(string prefix)
        {
            // The host is reset before the folder is set, so every test starts from the same state
            // with its own save folder.
            Host.Reset();
            dir = Directory.CreateTempSubdirectory(prefix).FullName;
            Host.persistentDataPath = dir;
        }

        public void Dispose()
        {
            // Checked before the reset below, while this test's log is still there to read.
            Assert.DoesNotContain(Host.Output, l => l.StartsWith("[exception]"));
            Host.Reset();
            Directory.Delete(dir, true);
        }
    }

    // A fresh game for a test: the host reset, saves in a new folder (or a given one), the splash loaded.
    public class Harness
    {
        public readonly string dataPath;

        static readonly List<string> folders = new List<string>();

        static Harness()
        {
            // Folders are kept until the process ends, since a test may reopen one through a new
            // Harness(dataPath). An IOException is swallowed so one folder that can't be removed
            // doesn't stop the rest.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => folders.ForEach(f => { try { Directory.Delete(f, true); } catch (IOException) { } });
        }

        public Harness(string dataPath = null)
        {
            Host.Reset();
            // A folder passed in is not listed here: it belongs to the caller, or is already
            // listed.
            if (dataPath == null)
            {
                // The "N" format gives 32 hex digits without hyphens, so each harness gets its own
                // folder.
                dataPath = Path.Combine(Path.GetTempPath(), "moto-test-" + Guid.NewGuid().ToString("N"));
                folders.Add(dataPath);
            }
            this.dataPath = dataPath;
            Directory.CreateDirectory(this.dataPath);
            Host.persistentDataPath = this.dataPath;
            Host.pingAddress = "127.0.0.1";
            // statics that outlive a Unity run: the facade's mediators and the coroutine runner
            Clear(typeof(Facade), "_instance");
            Clear(typeof(NorvaDexCore), "_main");
            // LocalDB reads its saves only after the folder is set, and the scenes are registered
            // before the splash loads.
            LocalDB.Init();
            Scenes.Register();
            Application.LoadLevel("Splash");
        }

        static void Clear(Type type, string field)
        {
            // Both visibilities are searched. A field that isn't found is skipped without error.
            FieldInfo f = type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null)
            {
                f.SetValue(null, null);
            }
        }

        // Runs the commands as typed in the player.
        public Harness Run(params string[] commands)
        {
            foreach (string command in commands)
            {
                Commands.Run(command);
            }
            return this;
        }

        // From the start to the main menu, its buttons in place.
        public Harness ToMenu()
        {
            // Three hundred frames covers the splash, which is still up at frame 60 and gone by
            // frame 300.
            return Run("wait 300");
        }

        public string Show()
        {
            return Commands.Show();
        }

        public List<string> Output
        {
            get { return Host.Output; }
        }

        // Script exceptions and errors logged so far.
        public List<string> Errors
        {
            get { return Host.Output.FindAll(l => l.StartsWith("[exception]") || l.StartsWith("[error]")); }
        }

        public GameObject Find(string name)
        {
            return Commands.Find(name, null);
        }

        public T Get<T>(string name) where T : Component
        {
            return Commands.Find(name, typeof(T)).GetComponent<T>();
        }
    }
}
