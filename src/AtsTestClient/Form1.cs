/*
 * Runs the main test screen: on load it builds the check items (six serial ports, UDP, two storage
 * volumes and GPIO) and one list row for each, in the same order, so item i always updates row i.
 * A timer tick steps every item once, shows changed messages colored by state, then polls two
 * switch bits from the ADC device and four analog inputs. When a tick changes a row and finds
 * every item Success, it plays a sound and, if the service reports an allowed zone, launches the
 * setup program.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using System.Diagnostics;
using System.Reflection;


using Ats;


namespace AtsTestClient
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Set by the constructor so the static RunAtsSetupExe can return focus to this form.
        /// </summary>
        public static Form formThis;
        List<CheckItemPublic> arrayItem = new List<CheckItemPublic>();

        public Form1()
        {
            InitializeComponent();
            formThis = this;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            Dialog.CenterDialog(this);

            string port_name;

            CheckItemSerial item1;
            ListViewItem lvi;

            for (int i = 0; i < 6; i++)
            {
                port_name = string.Format("COM{0}", i + 1);

                item1 = new CheckItemSerial();
                // COM6 runs in echo mode; COM1-COM5 expect each byte plus one.
                if (i == 5)
                    item1.bEchoMode = true;
                item1.Init(port_name);
                arrayItem.Add(item1);

                lvi = new ListViewItem(port_name);
                lvi.SubItems.Add("Port Ready");
                this.listView1.Items.Add(lvi);
            }

            CheckItemUdp udp_test = new CheckItemUdp();
            udp_test.Init();
            arrayItem.Add(udp_test);

            lvi = new ListViewItem("UDP/IP");
            lvi.SubItems.Add("Ready");
            this.listView1.Items.Add(lvi);

            // SD Card Test

            CheckItemSD sd_test = new CheckItemSD();
            arrayItem.Add(sd_test);

            lvi = new ListViewItem("SD Card");
            lvi.SubItems.Add("Ready");
            this.listView1.Items.Add(lvi);

            // USB Memory Test

            sd_test = new CheckItemSD();
            // The second storage item targets \Hard Disk instead of the default \Storage Card 0.
            sd_test.sDeviceRootName = "\\Hard Disk";
            arrayItem.Add(sd_test);

            lvi = new ListViewItem("USB Memory");
            lvi.SubItems.Add("Ready");
            this.listView1.Items.Add(lvi);

            // 동시에 열수 없는 것 같다.
            // 전체로 열로 닫아야 됨.
            IOControl.Open();


            // IOControl is opened once for the whole form before the GPIO item is set up, and
            // closed only in Form1_Closed after every item's UnInit.
            CheckItemGPIO gpio_test = new CheckItemGPIO();
            gpio_test.Init();
            arrayItem.Add(gpio_test);

            lvi = new ListViewItem("GPIO");
            lvi.SubItems.Add("Ready");
            this.listView1.Items.Add(lvi);

            timer1.Enabled = true;
        }

        private void Form1_Closed(object sender, EventArgs e)
        {
            timer1.Enabled = false;

            for (int i = 0; i < arrayItem.Count; i++)
            {
                arrayItem[i].UnInit();
            }

            IOControl.Close();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopping the timer during the pass and restarting it afterwards means the interval
            // is counted from the end of each pass.
            timer1.Enabled = false;

            OnTimer();

            CheckSwitch();
            CheckGpioAnalog();

            timer1.Enabled = true;
        }

        #region Switch Check
        byte[] bSwitchStatus = new byte[2] { 0, 0 };

        private void CheckSwitch()
        {
            // The device is opened and closed on every poll; if it cannot be opened the switch
            // state is left unchanged.
            IntPtr handle = Win32Function.CreateFile("ADC1:", 
                (uint)EnumAccessFlags.GENERIC_READ, 0, IntPtr.Zero,
                (uint)EnumCrateFlags.OPEN_EXISTING, 0, IntPtr.Zero);
            if (handle.ToInt32() == -1)
                return;

            byte[] inBuffer = new byte[4];
            byte[] outBuffer = new byte[4];
            Int32 nBytesReturned = 0;

            inBuffer[0] = 0x63;   // ADCIOCTL_READ  

            Win32Function.DeviceIoControl(handle, 0x2231BC,
                inBuffer, inBuffer.Length, outBuffer, outBuffer.Length, ref nBytesReturned, IntPtr.Zero);

            Win32Function.CloseHandle(handle);

            // Bits are active low: a set bit stores 0, a clear bit stores 1, and the panel
            // repaints only when a stored value changes.
            byte new_data = 0;
    		// Get Switch(Bit 0)
            new_data = (outBuffer[0] & 1) > 0 ? (byte)0 : (byte)1;
            if (bSwitchStatus[0] != new_data)
            {
                bSwitchStatus[0] = new_data;
                panelSwitch.Invalidate();
            }
            // Get Switch(Bit 1)
            new_data = (outBuffer[0] & 2) > 0 ? (byte)0 : (byte)1;
            if (bSwitchStatus[1] != new_data)
            {
                bSwitchStatus[1] = new_data;
                panelSwitch.Invalidate();
            }

        }
        #endregion

        #region GPIO Check

        private void CheckGpioAnalog()
        {
            uint value;
            // Reads analog channels 0 to 3 into the four labels on every tick.
            IOControl.GetAi(0, out value);
            this.label1.Text = string.Format("AI0={0}", value);

            IOControl.GetAi(1, out value);
            this.label2.Text = string.Format("AI1={0}", value);

            IOControl.GetAi(2, out value);
            this.label3.Text = string.Format("AI2={0}", value);

            IOControl.GetAi(3, out value);
            this.label4.Text = string.Format("AI3={0}", value);
        }

        #endregion

        private void OnTimer()
        {
            CheckItemPublic item;

            bool allRefrash = false;
            bool allSuccess = true;

            for (int i = 0; i < arrayItem.Count; i++)
            {
                item = arrayItem[i];
                item.OnTimer();

                // Rows are rewritten only when the item's message text differs, so the color and
                // the failure sound follow each message change, not every tick.
                if (item.sMessage != listView1.Items[i].SubItems[1].Text)
                {
                    allRefrash = true;
                    listView1.Items[i].SubItems[1].Text = item.sMessage;
                    if (item.eTestOrder == EnumTestOrder.Success)
                    {
                        listView1.Items[i].ForeColor = Color.Blue;
                    }
                    else if (item.eTestOrder == EnumTestOrder.Fail)
                    {
                        System.Media.SystemSounds.Exclamation.Play();

                        listView1.Items[i].ForeColor = Color.Red;
                    }
                    else
                        listView1.Items[i].ForeColor = Color.Black;
                }

                if (item.eTestOrder != EnumTestOrder.Success)
                {
                    allSuccess = false;
                }
            }

            // allRefrash limits this to a tick where some row changed; once every item stays
            // Success with unchanged messages, the sound and setup launch do not repeat.
            if (allRefrash && allSuccess)
            {
                System.Media.SystemSounds.Hand.Play();

                RunIfSydetraOfficeIP();
            }
        }

        private void RunIfSydetraOfficeIP()
        {
            AtsTestClient.ServiceAts.ServiceAts serviceAts = new AtsTestClient.ServiceAts.ServiceAts();

            // Any exception from the service call is swallowed, so an unreachable service simply
            // skips the setup launch.
            try
            {
                if (serviceAts.IsAllowedZone())
                {
                    RunAtsSetupExe();
                }
            }
            catch
            {
            }
        }


        private void buttonReCheck_Click(object sender, EventArgs e)
        {
            // Sets every item back to Start; "Re Check" shows until an item's next step writes its
            // own message.
            for (int i = 0; i < arrayItem.Count; i++)
            {
                arrayItem[i].Retry();
                arrayItem[i].sMessage = "Re Check";
            }
        }

        private void buttonHdmi_Click(object sender, EventArgs e)
        {
            string temp_path;

            temp_path = "\\Nand\\Tools\\HdmiOut.exe";

            // Tries the HDMI tool under \Nand\Tools first, then \Tools; if neither exists nothing
            // happens.
            if (File.Exists(temp_path))
            {
                Process.Start(temp_path, "Mode=0");
            }
            else
            {
                temp_path = "\\Tools\\HdmiOut.exe";

                if (File.Exists(temp_path))
                {
                    Process.Start(temp_path, "Mode=0");
                }
            }
        }

        private void panelSwitch_GotFocus(object sender, EventArgs e)
        {

        }

        private void panelSwitch_Paint(object sender, PaintEventArgs e)
        {
            int nLeft, nTop;
            // Two columns, one per switch: each white block fills the top half for state 0 and the
            // bottom half for state 1. With an 87x82 client area, width = 87/2-4 = 39, height =
            // 41-4 = 37, and column 1 starts at 87/2+2 = 45.
            int nWidth = panelSwitch.ClientRectangle.Width / bSwitchStatus.Length - 4;
            int nHeight = panelSwitch.ClientRectangle.Height / 2 - 4;

            for (int i = 0; i < bSwitchStatus.Length; i++)
            {
                if (bSwitchStatus[i] == 0)
                {
                    nTop = 2;
                }
                else
                {
                    nTop = panelSwitch.ClientRectangle.Height / 2 + 2;
                }
                nLeft = i * panelSwitch.ClientRectangle.Width / bSwitchStatus.Length + 2;

                e.Graphics.FillRectangle(Brushes.White,
                    nLeft, nTop, nWidth, nHeight);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The Sound button only plays the system Hand sound to check audio output.
            System.Media.SystemSounds.Hand.Play();
        }

        public static void RunAtsSetupExe()
        {
            // Location gives the directory of the running executable, so setup is looked up in its
            // Etc subfolder.
            string sPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().
                        Location);

            // Setup runs with the Auto argument only if the file exists; focus returns to this
            // form either way.
            string path = string.Format("{0}\\Etc\\AtsSetup.exe", sPath);
            if (File.Exists(path))
            {
                Process.Start(path, "Auto");
            }

            formThis.Focus();
        }
        private void buttonAtsSetup_Click(object sender, EventArgs e)
        {
            RunAtsSetupExe();
        }
    }
}
