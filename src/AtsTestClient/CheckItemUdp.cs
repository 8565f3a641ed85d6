/*
 * Runs a UDP round-trip test driven by OnTimer: a ten-byte frame of ASCII digits goes to the
 * server address and port from the app settings, and a reply whose bytes are each one higher
 * counts as success. Order1 sends and Order2 waits; after 3 counted seconds without data it goes
 * back to Order1 to resend, up to 15 sends before failing.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using Ats;

namespace AtsTestClient
{
    class CheckItemUdp : CheckItemPublic
    {
        private UdpClient port = null;
        private byte[] send_buffer = new byte[1000];
        private byte[] recv_buffer = new byte[1000];
        private int nRecvCount = 0;
        /// <summary>
        /// Counts sends since Start; compared against 15 in Order2.
        /// </summary>
        private int nTryCount = 0;
        private TimeOutClass timeout = new TimeOutClass();

        public void Init()
        {
            // Bound to port 4999, where the ATS server answers; when the AtsServerPort setting is
            // 4999 too, the device also receives its own frame.
            port = new UdpClient(4999);
        }
        public override void UnInit()
        {
            port.Close();
        }

        bool IsSameBuf(byte[] buf1, byte[] buf2, int size)
        {
            for (int i = 0; i < size; i++)
            {
                if (buf1[i] != buf2[i])
                    return false;
            }
            return true;
        }

        public override void OnTimer()
        {
            if (eTestOrder == EnumTestOrder.Start)
            {
                // Retry returns here, so the try count starts over.
                nTryCount = 0;
                eTestOrder += 1;
            }
            else if (eTestOrder == EnumTestOrder.Order1)
            {
                eTestOrder += 1;

                nTryCount++;

                timeout.Reset();

                Int32 i;

                for (i = 0; i < 10; i++)
                {
                    send_buffer[i] = (byte)(48 + i);
                }
                try
                {
                    // A missing or non-numeric AtsServerPort setting throws inside this try, so it
                    // only shows in the message and the state still moves on to Order2 to wait.
                    port.Send(send_buffer, 10, ConfigurationManager.AppSettings["AtsServerAddress"],
                        int.Parse(ConfigurationManager.AppSettings["AtsServerPort"]));
                    sMessage = string.Format("Send Try Count={0}", nTryCount);
                }
                catch (Exception ex)
                {
                   sMessage = string.Format("Send Try Count={0}, Error={1}", nTryCount, ex.Message);
                }
                nRecvCount = 0;
            }
            else if (eTestOrder == EnumTestOrder.Order2)
            {
                // Available is the byte count waiting on the socket; at 3 seconds per try, 15
                // tries give roughly 45 seconds before Fail.
                if (port.Client.Available == 0)
                {
                    if (timeout.IsTimeOut(3))
                    {
                        if (nTryCount >= 15)
                        {
                            sMessage = "Error:Recv Timeout";
                            eTestOrder = EnumTestOrder.Fail;
                        }
                        else
                            eTestOrder = EnumTestOrder.Order1;
                    }
                    return;
                }
 

                // Receive overwrites EndPoint with the sender's address; the broadcast value is
                // only its starting value.
                IPEndPoint EndPoint = new IPEndPoint(IPAddress.Broadcast, 4999);
                recv_buffer = port.Receive(ref EndPoint);
                nRecvCount = recv_buffer.Length;

                // Datagrams of any other length are dropped and waiting continues, without
                // restarting the timeout.
                if (nRecvCount != 10)
                {
                    return;
                }

                // Our own frame echoed back is skipped; only a peer reply counts.
                if (IsSameBuf(recv_buffer, send_buffer, nRecvCount))
                    return;

                for (int j = 0; j < nRecvCount; j++)
                {
                    // The expected reply is each sent byte plus one, i.e. 0x31 through 0x3A.
                    if (recv_buffer[j] != send_buffer[j] + 1)
                    {
                        sMessage = "Error:Recv Data (";
                        for (int i = 0; i < nRecvCount; i++)
                        {
                            sMessage += string.Format(" {0:X02}", recv_buffer[i]);
                        }
                        sMessage += " )";
                        eTestOrder = EnumTestOrder.Fail;
                        return;
                    }
                }
                sMessage = "Test O.K";
                eTestOrder = EnumTestOrder.Success;

            }
        }
    }
}
