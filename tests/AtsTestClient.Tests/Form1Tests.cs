/*
 * Tests Form1 from outside, finding controls by name and reaching its private arrayItem field and
 * timer1_Tick handler through reflection, so a tick runs without waiting for the timer. Tests that
 * need tools, a board file, serial ports or the web service build them in a Stand; PlaceTools
 * copies the logging Tool program under the names the form starts, and the log's lines then show
 * which tools ran.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ats;
using Xunit;

namespace AtsTestClient.Tests
{
    public class Form1Tests
    {
        /// <summary>
        /// Searches the whole control tree and takes the first match; an unknown name throws at the
        /// indexer.
        /// </summary>
        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Reflection ties these tests to Form1's private member names, so renaming them breaks the
        /// tests at run time, not at compile time.
        /// </summary>
        static object Field(Form1 form, string name)
        {
            return typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static void Tick(Form1 form)
        {
            typeof(Form1).GetMethod("timer1_Tick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { form, EventArgs.Empty });
        }

        // Puts the tool stand-in where the program looks for AtsSetup.exe and HdmiOut.exe.
        static string PlaceTools(Stand stand)
        {
            string log = Path.Combine(stand.Dir, "tools.log");
            string etc = Path.Combine(Path.GetDirectoryName(typeof(Form1).Assembly.Location), "Etc");
            Directory.CreateDirectory(etc);
            Directory.CreateDirectory("/Tools");
            File.Copy(Stand.Stubs + "/bin/Tool.exe", Path.Combine(etc, "AtsSetup.exe"), true);
            File.Copy(Stand.Stubs + "/bin/Tool.exe", "/Tools/HdmiOut.exe", true);
            // Processes the form starts inherit this process's environment, so every tool they run
            // appends to this log.
            Environment.SetEnvironmentVariable("ATS_TOOL_LOG", log);
            return log;
        }

        static string[] Lines(string log)
        {
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        [Fact]
        public void LoadBuildsTenRowsCentredAndCloseReleasesTheChecks()
        {
            Form1 form = new Form1();
            form.Show();
            ListView list = Find<ListView>(form, "listView1");
            Rectangle area = Screen.PrimaryScreen.WorkingArea;

            Assert.Equal(new[] { "COM1", "COM2", "COM3", "COM4", "COM5", "COM6", "UDP/IP", "SD Card", "USB Memory", "GPIO" },
                list.Items.Cast<ListViewItem>().Select(item => item.Text));
            // Integer division centres the form in the working area: a 1024-wide area at X 0 and
            // an 800-wide form give X = 512 - 400 = 112.
            Assert.Equal(new Point(area.X + area.Width / 2 - form.Width / 2, area.Y + area.Height / 2 - form.Height / 2), form.Location);

            form.Close();
            uint value;
            // Close must release what the checks hold: the GPIO read fails with the handle back at
            // -1, and binding UDP port 4999 would throw if a check still held it.
            Assert.False(IOControl.GetAi(0, out value));
            new UdpClient(4999).Close();
        }

        [Fact]
        public void SwitchPanelAndAnalogLabelsFollowTheBoard()
        {
            using (Stand stand = new Stand())
            {
                stand.Board("switch=0x2\nai=1 22 333 4444\n");
                Form1 form = new Form1();
                form.Show();
                Panel panel = Find<Panel>(form, "panelSwitch");
                // White at the centre of each quarter: switch 0 top, switch 0 bottom, switch 1 top, switch 1 bottom.
                Func<bool[]> blocks = () =>
                {
                    using (Bitmap bitmap = new Bitmap(panel.Width, panel.Height))
                    {
                        panel.DrawToBitmap(bitmap, new Rectangle(0, 0, panel.Width, panel.Height));
                        // x and y are 1 or 3 quarters, so each sample sits at a quarter's centre;
                        // a 100 by 60 panel samples (25,15), (25,45), (75,15), (75,45).
                        return new[] { 1, 3 }.SelectMany(x => new[] { 1, 3 }.Select(y =>
                            bitmap.GetPixel(x * panel.Width / 4, y * panel.Height / 4).ToArgb() == Color.White.ToArgb())).ToArray();
                    }
                };
                Tick(form);

                Assert.Equal(new[] { "AI0=1", "AI1=22", "AI2=333", "AI3=4444" },
                    new[] { "label1", "label2", "label3", "label4" }.Select(name => Find<Label>(form, name).Text));
                // With switch=0x2 switch 0 shows white at the bottom and switch 1 at the top;
                // switch=0x1 below flips both.
                Assert.Equal(new[] { false, true, true, false }, blocks());

                stand.Board("switch=0x1\n");
                Tick(form);
                Assert.Equal(new[] { true, false, false, true }, blocks());
                form.Close();
            }
        }

        [Fact]
        public void SetupHdmiAndSoundButtonsStartTheirToolsAndPlay()
        {
            using (Stand stand = new Stand())
            {
                string log = PlaceTools(stand);
                string sound = Path.Combine(stand.Dir, "sound.raw");
                Environment.SetEnvironmentVariable("ATS_SOUND", sound);
                Form1 form = new Form1();
                form.Show();
                Find<Button>(form, "buttonAtsSetup").PerformClick();
                Find<Button>(form, "buttonHdmi").PerformClick();
                Find<Button>(form, "buttonSound").PerformClick();
                // Mono leaves the sound device open after playing, and ALSA writes the file when the
                // device's finalizer closes it. A pool thread may still hold a stale pointer to the
                // player until it runs other work, so the wait keeps the pool busy and collects.
                Stand.Until(() =>
                {
                    Task.WaitAll(Enumerable.Range(0, 8).Select(_ => Task.Run(() => Thread.Sleep(5))).ToArray());
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    // The wait ends once both tools have logged and the sound file is non-empty,
                    // or after 10 seconds, leaving the asserts below to report what is missing.
                    return Lines(log).Length == 2 && File.Exists(sound) && new FileInfo(sound).Length > 0;
                }, 10);
                Environment.SetEnvironmentVariable("ATS_SOUND", null);
                form.Close();

                // The tools run as separate processes and may log in either order, so the lines
                // are sorted first.
                Assert.Equal(new[] { "AtsSetup.exe Auto", "HdmiOut.exe Mode=0" }, Lines(log).OrderBy(line => line));
                Assert.True(new FileInfo(sound).Length > 0);
            }
        }

        [Fact]
        public void ReCheckRestartsEveryCheck()
        {
            Form1 form = new Form1();
            form.Show();
            List<CheckItemPublic> items = (List<CheckItemPublic>)Field(form, "arrayItem");
            for (int i = 0; i < 3; i++)
                Tick(form);
            Assert.Equal(EnumTestOrder.Success, items[9].eTestOrder);

            // Re Check must reset every item to Start with the same message, and the next tick
            // must move all of them off Start.
            Find<Button>(form, "buttonReCheck").PerformClick();
            Assert.All(items, item => Assert.Equal("Re Check", item.sMessage));
            Assert.All(items, item => Assert.Equal(EnumTestOrder.Start, item.eTestOrder));
            Tick(form);
            form.Close();

            Assert.All(items, item => Assert.NotEqual(EnumTestOrder.Start, item.eTestOrder));
        }

        // The program runs as its own process: in the test host's AppDomain, Mono's web service
        // client replaces the configuration, so the proxy would find no ServiceAtsUrl.
        [Theory]
        [InlineData("127.", true)]
        [InlineData("10.", false)]
        public async Task FullPassStartsSetupOnlyWhenTheServiceAllows(string zone, bool allowed)
        {
            // Only media folders that do not exist yet are created, so the finally block deletes
            // just those.
            string[] media = new[] { "/Storage Card 0", "/Hard Disk" }.Where(path => !Directory.Exists(path)).ToArray();
            using (Stand stand = new Stand())
            {
                try
                {
                    foreach (string path in media)
                        Directory.CreateDirectory(path);
                    string log = PlaceTools(stand);
                    for (int i = 1; i <= 6; i++)
                        stand.Serial("COM" + i, i == 6 ? "echo" : "");
                    stand.Start("bash", string.Format("{0}/jig.sh udp {1}", Stand.Stubs,
                        ConfigurationManager.AppSettings["AtsServerPort"]));
                    Uri url = new Uri(ConfigurationManager.AppSettings["ServiceAtsUrl"]);
                    // The service's output is redirected so its answer can be awaited; the prefix
                    // is the scheme, host and port of ServiceAtsUrl plus the trailing slash
                    // HttpListener prefixes need.
                    Process service = stand.Start("mono", string.Format("{0}/bin/AtsService.exe {1}/ {2}",
                        Stand.Stubs, url.GetLeftPart(UriPartial.Authority), zone), true);
                    stand.Start("mono", typeof(Form1).Assembly.Location);

                    // The service's first line is its answer to the form's call; racing it against
                    // a 30-second delay turns a missing call into a failed Assert.Same instead of
                    // a hang.
                    Task<string> answer = service.StandardOutput.ReadLineAsync();
                    Assert.Same(answer, await Task.WhenAny(answer, Task.Delay(30000)));
                    Assert.EndsWith(allowed ? "true" : "false", await answer);
                    // When the service refuses, this waits the full 3 seconds and the log must
                    // still be empty.
                    Stand.Until(() => Lines(log).Length > 0, 3);
                    Assert.Equal(Enumerable.Repeat("AtsSetup.exe Auto", allowed ? 1 : 0), Lines(log));
                }
                finally
                {
                    foreach (string path in media)
                        Directory.Delete(path, true);
                }
            }
        }
    }
}
