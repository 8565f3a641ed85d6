/*
 * Drives each check item through its steps against jig processes that a Stand starts, then asserts
 * the final message and state. Serial and UDP checks talk to the jig script, the SD check to
 * folders under the stand's directory, and the GPIO check to a board file whose wiring mask
 * decides which outputs come back.
 */
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Ats;
using Xunit;

namespace AtsTestClient.Tests
{
    public class CheckItemTests
    {
        /// <summary>
        /// The same default jig passes without echo mode but fails with it, its reply 31 to 3A not
        /// matching; an echoing jig passes in echo mode, a silent one times out.
        /// </summary>
        [Theory]
        [InlineData("", false, "Test O.K")]
        [InlineData("echo", true, "Test O.K")]
        [InlineData("", true, "Error:Recv Data ( 31 32 33 34 35 36 37 38 39 3A )")]
        [InlineData("mute", false, "Error:Recv Timeout.")]
        public void SerialCheckJudgesTheJigReply(string jig, bool echoMode, string expected)
        {
            using (Stand stand = new Stand())
            {
                CheckItemSerial item = new CheckItemSerial();
                item.bEchoMode = echoMode;
                item.Init(stand.Serial("COM1", jig));
                Stand.RunToEnd(item);
                item.UnInit();

                Assert.Equal(expected, item.sMessage);
                Assert.Equal(expected == "Test O.K" ? EnumTestOrder.Success : EnumTestOrder.Fail, item.eTestOrder);
            }
        }

        [Fact]
        public void SerialPortThatCannotOpenFails()
        {
            CheckItemSerial item = new CheckItemSerial();
            // Init sets the open failure message itself, and the next OnTimer must keep that
            // message rather than overwrite it.
            item.Init("/nonexistent/COM1");
            string openError = item.sMessage;
            item.OnTimer();

            Assert.False(string.IsNullOrEmpty(openError));
            Assert.Equal(openError, item.sMessage);
            Assert.Equal(EnumTestOrder.Fail, item.eTestOrder);
        }

        [Fact]
        public void UdpCheckPassesOnPlusOneServer()
        {
            using (Stand stand = new Stand())
            {
                stand.Start("bash", string.Format("{0}/jig.sh udp {1}", Stand.Stubs,
                    ConfigurationManager.AppSettings["AtsServerPort"]));
                CheckItemUdp item = new CheckItemUdp();
                item.Init();
                Stand.RunToEnd(item);
                item.UnInit();

                Assert.Equal("Test O.K", item.sMessage);
            }
        }

        [Fact]
        public void UdpCheckFailsOnOtherReply()
        {
            int serverPort = int.Parse(ConfigurationManager.AppSettings["AtsServerPort"]);
            // Binding the server port here instead of starting the jig lets the test choose the
            // reply.
            using (UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, serverPort)))
            {
                CheckItemUdp item = new CheckItemUdp();
                item.Init();
                // Two ticks come before the blocking Receive, which then waits for the item's
                // frame.
                item.OnTimer();
                item.OnTimer();
                IPEndPoint sender = null;
                byte[] frame = server.Receive(ref sender);
                // Adding 2 to each byte gives a wrong reply: a frame of 30 to 39 comes back as 32
                // to 3B, the bytes the failure message lists.
                for (int i = 0; i < frame.Length; i++)
                    frame[i] += 2;
                server.Send(frame, frame.Length, sender);
                Stand.RunToEnd(item);
                item.UnInit();

                Assert.Equal("Error:Recv Data ( 32 33 34 35 36 37 38 39 3A 3B )", item.sMessage);
                Assert.Equal(EnumTestOrder.Fail, item.eTestOrder);
            }
        }

        [Fact]
        public void SdCheckPassesOnMedium()
        {
            using (Stand stand = new Stand())
            {
                CheckItemSD item = new CheckItemSD();
                item.sDeviceRootName = stand.Dir;
                Stand.RunToEnd(item);

                Assert.Equal("Test O.K", item.sMessage);
                Assert.Equal(EnumTestOrder.Success, item.eTestOrder);
            }
        }

        [Fact]
        public void SdCheckWaitsForMediumThenFailsOnLostFile()
        {
            using (Stand stand = new Stand())
            {
                CheckItemSD item = new CheckItemSD();
                item.sDeviceRootName = Path.Combine(stand.Dir, "card");
                // While the card folder is missing, the item keeps its waiting message over both
                // ticks.
                item.OnTimer();
                item.OnTimer();
                Assert.Equal(item.sDeviceRootName + " 장착을 기다림...", item.sMessage);

                Directory.CreateDirectory(item.sDeviceRootName);
                item.OnTimer();
                item.OnTimer();
                Assert.Equal(EnumTestOrder.Order3, item.eTestOrder);
                string file = Directory.GetFiles(Path.Combine(item.sDeviceRootName, "FileTest"))[0];
                // Removing the written file before the next tick makes the read-back fail; the
                // message builds the path with backslashes.
                File.Delete(file);
                item.OnTimer();

                Assert.Equal(item.sDeviceRootName + "\\FileTest\\" + Path.GetFileName(file) + " file not found.",
                    item.sMessage);
                Assert.Equal(EnumTestOrder.Fail, item.eTestOrder);
            }
        }

        [Fact]
        public void GpioCheckReadsOutputsBackThroughTheWiring()
        {
            using (Stand stand = new Stand())
            {
                // A wiring mask of 0xFF loops every output back to its input.
                stand.Board("wiring=0xFF\n");
                IOControl.Open();
                CheckItemGPIO item = new CheckItemGPIO();
                item.Init();
                Stand.RunToEnd(item);
                Assert.Equal("Test O.K", item.sMessage);

                stand.Board("wiring=0xFE\n");
                item.Retry();
                Stand.RunToEnd(item);
                // Close puts the shared static handle back to -1, so later tests find the driver
                // closed.
                IOControl.Close();

                Assert.Equal("Error:GPIO Read (0x54, expected 0x55)", item.sMessage);
                Assert.Equal(EnumTestOrder.Fail, item.eTestOrder);
            }
        }
    }
}
