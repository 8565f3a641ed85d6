/*
 * Defines the shared check-item base and a serial loopback test. The form calls OnTimer on each
 * item every tick and shows sMessage, so each item advances one step per call through eTestOrder
 * until Success or Fail, and Retry sends it back to Start. The serial item sends the ASCII digits
 * 0-9 plus a line feed at 19200 baud, then collects bytes up to a line feed and checks for exactly
 * ten, either echoed as sent or each raised by one.
 */
using System;
using System.IO.Ports;
using Ats;

namespace AtsTestClient
{
    class CheckItemPublic
    {
        public string sMessage = null;
        public EnumTestOrder eTestOrder = EnumTestOrder.Start;
        public virtual void UnInit()
        {
        }
        public virtual void OnTimer()
        {
        }

        /// <summary>
        /// Only resets the state; sMessage keeps its text until the next step writes one.
        /// </summary>
        public void Retry()
        {
            eTestOrder = EnumTestOrder.Start;
        }
    }

    class CheckItemSerial : CheckItemPublic
    {
        public string sPortName;
        public bool bEchoMode = false;

        /// <summary>
        /// Holds the open failure so every later tick can repeat it while the port stays closed.
        /// </summary>
        private string sErrorMessage = "";

        public SerialPort port = null;
        private byte[] send_buffer = new byte[1000];
        private byte[] recv_buffer = new byte[1000];
        private int nRecvCount = 0;
        private TimeOutClass timeout = new TimeOutClass();

        public void Init(string name)
        {
            sPortName = name;

            port = new SerialPort(sPortName, 19200);
            try
            {
                port.Open();
            }
            catch (Exception ex)
            {
                // The port object stays in place even when Open throws, so OnTimer's IsOpen check
                // turns the failure into Fail on the first tick.
                sErrorMessage = ex.Message;
                sMessage = sErrorMessage;
            }
        }

        public override void UnInit()
        {
            port.Close();
        }

        public override void OnTimer()
        {
            if (!port.IsOpen)
            {
                sMessage = sErrorMessage;
                eTestOrder = EnumTestOrder.Fail;

                return;
            }

            Int32 i;

            if (eTestOrder == EnumTestOrder.Start)
            {
                // Stale input is dropped before sending so only the reply is collected.
                port.DiscardInBuffer();
                eTestOrder += 1;

                for (int j = 0; j < 10; j++)
                {
                    send_buffer[j] = (byte)(48 + j);
                }
                send_buffer[10] = 10;
                port.Write(send_buffer, 0, 11);
                sMessage = "Sended...";
                nRecvCount = 0;
                timeout.Reset();
            }
            else if (eTestOrder == EnumTestOrder.Order1)
            {
                // The timeout is reset only when sending, so the 3 seconds count from the send,
                // not from the last received byte.
                if (port.BytesToRead == 0)
                {
                    if (timeout.IsTimeOut(3))
                    {
                        sMessage = "Error:Recv Timeout.";
                        eTestOrder = EnumTestOrder.Fail;
                        return;
                    }
                    return;
                }

                // One byte is consumed per tick.
                i = port.ReadByte();
                if (i == -1)
                    return;

                // Past 1000 bytes without a line feed, collection restarts at index 0 rather than
                // running past recv_buffer.
                if (nRecvCount >= 1000)
                {
                    // Buffer Over Flow
                    nRecvCount = 0;
                }

                if (i == 10)
                {
                    // A line feed after any count other than ten fails, e.g. an empty line reports
                    // size=0.
                    if (nRecvCount == 10)
                    {
                        if (bEchoMode)
                        {
                            for (i = 0; i < nRecvCount; i++)
                            {
                                if (recv_buffer[i] != send_buffer[i])
                                {
                                    sMessage = "Error:Recv Data (";
                                    for (int j = 0; j < nRecvCount; j++)
                                    {
                                        sMessage += string.Format(" {0:X02}", recv_buffer[j]);
                                    }
                                    sMessage += " )";
                                    eTestOrder = EnumTestOrder.Fail;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            for (i = 0; i < nRecvCount; i++)
                            {
                                // Without echo mode the peer must return each byte plus one, e.g.
                                // '0' (0x30) must come back as 0x31.
                                if (recv_buffer[i] != send_buffer[i] + 1)
                                {
                                    sMessage = "Error:Recv Data (";
                                    for (int j = 0; j < nRecvCount; j++)
                                    {
                                        sMessage += string.Format(" {0:X02}", recv_buffer[j]);
                                    }
                                    sMessage += " )";
                                    eTestOrder = EnumTestOrder.Fail;
                                    return;
                                }
                            }
                        }
                        sMessage = "Test O.K";
                        eTestOrder = EnumTestOrder.Success;
                    }
                    else
                    {
                        sMessage = string.Format("Error : Recv size mismatched (size={0})", nRecvCount);
                        eTestOrder = EnumTestOrder.Fail;
                    }
                }
                else
                {
                    recv_buffer[nRecvCount] = (byte)i;
                    nRecvCount++;
                }
            }
        }
    }
}
