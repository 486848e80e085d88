/*
 * Calls the NorvaDex.Utils helpers as a caller would. The base HostTests constructor takes "utils"
 * and supplies dir, the folder the file tests check. The areas covered are encoding and hashing,
 * random numbers, math, time formatting, both object pools, camera picking, benchmarking, HTTP, IP
 * and ping lookups, package files and level loading. Network tests start a loopback HttpListener
 * from Serve and point the helpers at it through Host fields, then clear those fields. StepUntil
 * advances host frames with short sleeps so background requests and their callbacks can finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NorvaDex.Utils;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The NorvaDex.Utils calls, made as a caller would.
    public class UtilsTests : HostTests
    {
        public UtilsTests()
            : base("utils")
        {
        }

        // Runs frames (real time passing too, for background requests) until done or about 10 s.
        static void StepUntil(Func<bool> done)
        {
            // done is checked before each step, so a condition already true costs no frame. If it
            // is still false at the limit, the final assert fails the test.
            for (int i = 0; i < 2000 && !done(); i++)
            {
                Host.Step();
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        [Fact]
        public void Base64AndMd5GiveKnownValues()
        {
            // Encode and Decode round-trip plain ASCII and also non-ASCII text.
            Assert.Equal("aGVsbG8=", Base64Util.Encode("hello"));
            Assert.Equal("hello", Base64Util.Decode("aGVsbG8="));
            Assert.Equal("摩托", Base64Util.Decode(Base64Util.Encode("摩托")));
            // Md5 returns 32 upper-case hex digits.
            Assert.Equal("5D41402ABC4B2A76B9719D911017C592", MCryptUtil.Md5("hello"));
            Assert.Equal("D41D8CD98F00B204E9800998ECF8427E", MCryptUtil.Md5(""));
        }

        [Fact]
        public void RandUtilStaysInBounds()
        {
            for (int i = 0; i < 1000; i++)
            {
                // InRange includes both ends, so these checks allow the upper bound itself.
                Assert.InRange(RandUtil.Next(), 0, int.MaxValue);
                Assert.InRange(RandUtil.Next(5), 0, 5);
                Assert.InRange(RandUtil.Next(10, 20), 10, 20);
            }
        }

        [Fact]
        public void MathUtilComparesAndWrapsRounds()
        {
            // The default tolerance accepts a gap of 0.5 but not 1.5. A tolerance of 2 accepts
            // 1.5.
            Assert.True(MathUtil.Approximately(1f, 1.5f));
            Assert.False(MathUtil.Approximately(1f, 2.5f));
            Assert.True(MathUtil.Approximately(1f, 2.5f, 2f));
            // Values past one round wrap into it, keeping their sign: 370 gives 10 and -370 gives
            // -10, while 90 stays 90.
            Assert.Equal(10f, MathUtil.RoundBetween(370f, 360f));
            Assert.Equal(-10f, MathUtil.RoundBetween(-370f, -360f));
            Assert.Equal(90f, MathUtil.RoundBetween(90f, 360f));
        }

        [Fact]
        public void TimeUtilFormatsAsTheHudAndRankShow()
        {
            // 65432 ms is 1 min, 5 s and 432 ms. With 2 fraction digits it reads 01:05:43, with 1
            // digit 01:05:4, and 50 ms reads as 5 hundredths. With 3 digits, 7 ms reads 007.
            Assert.Equal("01:05:43", TimeUtil.FormatMilliSecondsToString(65432, 2, false));
            Assert.Equal("00:00:05", TimeUtil.FormatMilliSecondsToString(50, 2, false));
            Assert.Equal("01:05:4", TimeUtil.FormatMilliSecondsToString(65432, 1));
            Assert.Equal("00:00:007", TimeUtil.FormatMilliSecondsToString(7, 3));
            // 3599 s is 59:59. 3725 s shows hours as 1:02:05, or folds them into minutes as 62:05
            // when false is passed; the ms format with false does the same (62:05:43).
            Assert.Equal("59:59", TimeUtil.FormatSecondToString(3599));
            Assert.Equal("1:02:05", TimeUtil.FormatSecondToString(3725));
            Assert.Equal("62:05", TimeUtil.FormatSecondToString(3725, false));
            Assert.Equal("62:05:43", TimeUtil.FormatMilliSecondsToString(3725432, 2, false));
        }

        /// <summary>
        /// A disposable that records Dispose, to see which pooled objects a pool disposed.
        /// </summary>
        class Thing : IDisposable
        {
            public bool disposed;

            public void Dispose()
            {
                disposed = true;
            }
        }

        [Fact]
        public void ObjPoolGetsAddsAndCollectsDownToSize()
        {
            Thing[] t = { new Thing(), new Thing(), new Thing() };
            // Pool 7 has size 1. Get on an empty pool returns null. Adding t[0] a second time
            // still leaves three entries, so a duplicate is not stored again.
            Assert.True(ObjPool.Init(7, 1));
            Assert.Null(ObjPool.Get(7));
            foreach (Thing x in t)
            {
                ObjPool.Add(7, x);
            }
            ObjPool.Add(7, t[0]);
            Assert.Equal(3, ObjPool.GetPool(7).Count);
            // Get hands back the most recently added object, t[2].
            Assert.Same(t[2], ObjPool.Get(7));
            ObjPool.Add(7, t[2]);
            // After t[2] is added back, GC trims to the size of 1 and disposes t[2] and t[1],
            // keeping t[0]. Clear with true then disposes that last one.
            ObjPool.GC();
            Assert.Equal(1, ObjPool.GetPool(7).Count);
            Assert.True(t[2].disposed && t[1].disposed && !t[0].disposed);
            ObjPool.Clear(7, true);
            Assert.True(t[0].disposed);
            // An id never initialised reports int.MaxValue as its size.
            Assert.Equal(int.MaxValue, ObjPool.GetSize(8));
            ObjPool.Clear();
            // Clear with no id drops every pool, so GetPool on 7 returns null.
            Assert.Null(ObjPool.GetPool(7));
        }

        [Fact]
        public void SafeObjPoolGetsAddsAndCollectsDownToSize()
        {
            GameObject[] gos = { new GameObject("A"), new GameObject("B"), new GameObject("C") };
            // Size 2, three objects: GC on pool 9 destroys the last one added (C), which shows as
            // null after a frame since Unity destroys at frame end. Get then returns B.
            SafeObjPool<GameObject>.Init(9, 2);
            foreach (GameObject go in gos)
            {
                SafeObjPool<GameObject>.Add(9, go);
            }
            SafeObjPool<GameObject>.GC(9);
            Host.Step();
            Assert.True(gos[2] == null);
            Assert.Same(gos[1], SafeObjPool<GameObject>.Get(9));
            // Calling Init again on an existing id destroys what remains (A) and leaves the pool
            // empty.
            SafeObjPool<GameObject>.Init(9, 2);
            Host.Step();
            Assert.True(gos[0] == null);
            Assert.Empty(SafeObjPool<GameObject>.GetPool(9));
            Thing thing = new Thing();
            // For plain disposables, Clear(true) disposes every pool's objects, after which Get
            // returns null.
            SafeObjPool<Thing>.Add(1, thing);
            SafeObjPool<Thing>.Clear(true);
            Assert.True(thing.disposed);
            Assert.Null(SafeObjPool<Thing>.Get(1));
        }

        [Fact]
        public void PhysicsUtilPicksThroughMainCameraAndTestsBounds()
        {
            // The main camera sits at z = -10 facing +z, with the mouse at screen centre.
            GameObject cam = new GameObject("Main Camera", typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0f, 0f, -10f);
            Host.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            Host.Step();
            // With no collider in the scene, the pick returns Vector3.zero.
            Assert.Equal(Vector3.zero, PhysicsUtil.GetPhyWorldPoint());
            BoxCollider box = new GameObject("Box", typeof(BoxCollider)).GetComponent<BoxCollider>();
            box.size = new Vector3(4f, 4f, 4f);
            // A 4-unit box at the origin has its front face at z = -2, which is where the centre
            // ray must hit.
            Vector3 hit = PhysicsUtil.GetPhyWorldPoint();
            Assert.True(Vector3.Distance(new Vector3(0f, 0f, -2f), hit) < 0.01f, hit.ToString());
            // The point at y = 100 must count as inside while x = 3 must not, so the test expects
            // the y extent to play no part.
            Assert.True(PhysicsUtil.IsPointInBounds(box.bounds, new Vector3(1f, 100f, -1f)));
            Assert.False(PhysicsUtil.IsPointInBounds(box.bounds, new Vector3(3f, 0f, 0f)));
        }

        [Fact]
        public void BenchMarkRunsCountTimesAndLogs()
        {
            int n = 0;
            // The one log line carries the VOID_NON_PARAMS_FUNC label and the elapsed
            // milliseconds.
            BenchMark.Test(5, () => n++);
            Assert.Equal(5, n);
            Assert.Matches(@"VOID_NON_PARAMS_FUNC cost : \d+ ms\.$", Assert.Single(Host.Output));
        }

        // A local HTTP server on 127.0.0.1: /hello answers hi, /echo the posted body, the rest 404 (or the page given).
        static HttpListener Serve(out string url, string page = null)
        {
            // Binding to port 0 makes the system pick a free port, which is read and released so
            // HttpListener can listen on it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = "http://127.0.0.1:" + port + "/";
            HttpListener http = new HttpListener();
            http.Prefixes.Add(url);
            http.Start();
            // A background thread, so it does not keep the test process running. An exception from
            // one request, such as GetContext failing once the listener stops, is dropped, and the
            // loop exits when IsListening turns false.
            new Thread(() =>
            {
                while (http.IsListening)
                {
                    try
                    {
                        HttpListenerContext c = http.GetContext();
                        string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                        string path = c.Request.Url.AbsolutePath;
                        // With a page given, every path gets 200 and that page. Otherwise /hello
                        // gets "hi", /echo gets the method and the body, and any other path gets
                        // 404 with "hi" as its body.
                        c.Response.StatusCode = path == "/hello" || path == "/echo" || page != null ? 200 : 404;
                        byte[] b = Encoding.UTF8.GetBytes(path == "/echo" ? c.Request.HttpMethod + " " + body : page ?? "hi");
                        c.Response.OutputStream.Write(b, 0, b.Length);
                        c.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
            return http;
        }

        [Fact]
        public void HttpUtilGetsAndPostsToLocalServer()
        {
            string url;
            using (HttpListener http = Serve(out url))
            {
                string ok = null, err = null;
                HttpUtil.GET(url + "hello", s => ok = s, e => err = e);
                StepUntil(() => ok != null);
                Assert.Equal("hi", ok);
                Assert.Null(err);
                // The dictionary is sent as a form body in insertion order, and the server echoes
                // it back behind the method.
                HttpUtil.POST(url + "echo", new Dictionary<string, string> { { "name", "moto" }, { "score", "9" } }, s => ok = s);
                // ok still holds "hi" until the POST callback replaces it.
                StepUntil(() => ok != "hi");
                Assert.Equal("POST name=moto&score=9", ok);
                HttpUtil.GET(url + "missing", s => ok = s, e => err = e);
                StepUntil(() => err != null);
                // A 404 goes to the error callback, with the status in its text.
                Assert.Contains("404", err);
                // HttpUtil sends through one HttpHelper object in the scene. A call through it
                // after the server stops must still reach the error callback.
                HttpHelper helper = HttpUtil.http;
                Assert.Same(helper, UnityEngine.Object.FindObjectOfType(typeof(HttpHelper)));
                err = null;
                http.Stop();
                helper.GET(url + "hello", null, e => err = e);
                StepUntil(() => err != null);
            }
        }

        [Fact]
        public void IPUtilParsesItsPageFromThePointedServer()
        {
            string url;
            // The page carries the IP in a span, followed by cells for country code, country,
            // state and city, which the final assert expects in that order.
            string page = "<html><td id=\"ipinfo\" style=\"padding-right:10px;vertical-align:top;width:380px\"><table>"
                + "<tr><th>My IP address [<a href=\"/host/\" target=\"_self\">host</a>]:</th><td><span class=\"ip\">10.1.2.3</span></td></tr>"
                + "<tr><th>My IP country code:</th><td>NL</td></tr>"
                + "<tr><th>My IP address country:</th><td><img src=\"nl.png\">Netherlands</td></tr>"
                + "<tr><th>My IP address state:</th><td>Utrecht</td></tr>"
                + "<tr><th>My IP address city:</th><td>Houten</td></tr></table></html>";
            using (HttpListener http = Serve(out url, page))
            {
                // Points IPUtil at the local server. It is cleared in finally so that later tests
                // do not use it.
                Host.webAddress = url;
                try
                {
                    // IP_Address is still null before any frame runs. The private static city
                    // field is then polled until it is set.
                    Assert.Null(IPUtil.IP_Address);
                    System.Reflection.FieldInfo city = typeof(IPUtil).GetField("city", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                    StepUntil(() => city.GetValue(null) != null);
                }
                finally
                {
                    Host.webAddress = null;
                }
                Assert.Equal(new[] { "10.1.2.3", "NL", "Netherlands", "Utrecht", "Houten" },
                    new[] { IPUtil.IP_Address, IPUtil.CountryCode, IPUtil.Country, IPUtil.State, IPUtil.City });
            }
        }

        [Fact]
        public void NetUtilPingsThePointedAddress()
        {
            // Points the check at loopback. Both the callback result and isConnectOk must be true.
            Host.pingAddress = "127.0.0.1";
            bool? ok = null;
            NetUtil.checkConnection(r => ok = r);
            StepUntil(() => ok != null);
            Assert.True(ok.Value);
            Assert.True(NetUtil.isConnectOk);
        }

        // The app package: a zip with assets/ inside, at Application.dataPath (fixed once: FileUtil keeps it).
        static readonly string Apk = Path.Combine(Path.GetTempPath(), "app-" + Guid.NewGuid().ToString("N") + ".apk");

        [Fact]
        public void FileUtilUnpacksAndReadsFromThePackage()
        {
            using (ZipArchive zip = ZipFile.Open(Apk, ZipArchiveMode.Create))
            {
                foreach (string name in new[] { "data.txt", "more.txt" })
                {
                    using (StreamWriter w = new StreamWriter(zip.CreateEntry("assets/" + name).Open()))
                    {
                        w.Write("packed " + name);
                    }
                }
            }
            Host.dataPath = Apk;
            try
            {
                // With a package path, DEFAULT_PATH is the jar:file URL of assets/ inside the zip.
                Assert.Equal("jar:file://" + Apk + "!/assets/", FileUtil.DEFAULT_PATH);
                // CreateFile with null content copies the packed file into dir. With content, it
                // writes that text instead.
                FileUtil.CreateFile("data.txt", null);
                Assert.Equal("packed data.txt", File.ReadAllText(Path.Combine(dir, "data.txt")));
                FileUtil.CreateFile("saved.txt", "mine");
                Assert.Equal("mine", FileUtil.ReadFile("saved.txt"));
                // ReadFile returns a packed file straight from the zip, without creating a copy of
                // it in dir.
                Assert.Equal("packed more.txt", FileUtil.ReadFile("more.txt"));
                Assert.False(File.Exists(Path.Combine(dir, "more.txt")));
                FileUtil.DeleteFile("data.txt");
                Assert.False(File.Exists(Path.Combine(dir, "data.txt")));
            }
            finally
            {
                File.Delete(Apk);
            }
        }

        [Fact]
        public void AsyncUtilLoadsLevelAndReportsProgress()
        {
            // The registered scene builds LevelRoot. The additive load keeps Old, while the plain
            // load must destroy it.
            Host.RegisterScene("Level", () => new GameObject("LevelRoot"));
            GameObject old = new GameObject("Old");
            AsyncUtil.AsyncLoadLevelAdditive("Level");
            StepUntil(() => AsyncUtil.async != null && AsyncUtil.async.isDone);
            Assert.NotNull(GameObject.Find("LevelRoot"));
            Assert.True(old != null);

            List<float> progress = new List<float>();
            AsyncUtil.AsyncLoadLevel("Level");
            // Progress is sampled once per frame, up to 600 samples. Each sample must rise by at
            // least 0.01 and stay at or below 0.9 until the load is done, when progress reads 1.
            while (!AsyncUtil.async.isDone && progress.Count < 600)
            {
                progress.Add(AsyncUtil.async.progress);
                Host.Step();
            }
            Assert.True(progress.Count > 1);
            for (int i = 1; i < progress.Count; i++)
            {
                Assert.InRange(progress[i], progress[i - 1] + 0.01f, 0.9f);
            }
            Assert.Equal(1f, AsyncUtil.async.progress);
            Assert.True(old == null);
            Assert.NotNull(GameObject.Find("LevelRoot"));
        }
    }
}
