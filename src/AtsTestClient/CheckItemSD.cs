/*
 * Tests a removable storage volume as a tick-driven state machine: each OnTimer call performs one
 * step and advances eTestOrder, or sets Fail with a message. The steps wait about 10 seconds for
 * the root folder, write a 3000-byte patterned file, read it back and compare, rename it away and
 * back, then overwrite it with a shifted pattern and compare again. CreateTestFile,
 * CompareTestFile and ReWriteTestFile share the pattern rule (index plus start number, modulo
 * 256), so a file is verified only against the start number it was written with.
 */
using System;
using System.IO;
using Ats;

namespace AtsTestClient
{
    class CheckItemSD : CheckItemPublic
    {
        const int TEST_FILE_SIZE = 3000;

        /// <summary>
        /// Seconds field at construction (0-59) names the test file, e.g. 7 gives Data007.BIN, so
        /// the name stays fixed for every step of one instance's test.
        /// </summary>
        int nTestID = DateTime.Now.Second;

        TimeOutClass timeout = new TimeOutClass();
        public string sDeviceRootName = "\\Storage Card 0";

        bool CreateTestFile(string path, out string err_msg, int start_number)
        {
            bool bRetn = true;
            err_msg = "";
            byte[] buf = new byte[TEST_FILE_SIZE];
            for (int i = 0; i < buf.Length; i++)
            {
                // Example: start 0 gives bytes 0..255 repeating, so index 300 holds 44.
                buf[i] = (byte)((i+start_number) % 256);
            }

            // OpenOrCreate does not truncate; the write covers the first 3000 bytes from offset 0.
            FileStream file = File.Open(path, FileMode.OpenOrCreate);

            try
            {
                file.Write(buf, 0, buf.Length);
                file.Flush();
            }
            catch (Exception ex)
            {
                err_msg = ex.Message;
                bRetn = false;
            }
            file.Close();
            return bRetn;
        }
        bool CompareTestFile(string path, out string err_msg, int start_number)
        {
            bool bRetn = true;

            err_msg = "";
            byte[] buf1 = new byte[TEST_FILE_SIZE];
            for (int i = 0; i < buf1.Length; i++)
            {
                buf1[i] = (byte)((i + start_number) % 256);
            }

            byte[] buf2 = new byte[TEST_FILE_SIZE];

            FileStream file = File.OpenRead(path);
            try
            {
                int read_size = file.Read(buf2, 0, buf2.Length);
                // A single Read must return the full 3000 bytes; a short read sets bRetn false,
                // but the byte loop below still runs and a mismatch found there replaces err_msg.
                if (read_size != buf2.Length)
                {
                    err_msg = string.Format("retn size = {0}", read_size);
                    bRetn = false;
                }
            }
            catch (Exception ex)
            {
                err_msg = ex.Message;
                bRetn = false;
            }
            file.Close();

            // Compares every byte against the expected pattern and reports the first differing
            // offset in hex, e.g. offset 16 gives "mismatched at 0x10/BB8".
            for (Int32 i = 0; i < buf1.Length; i++)
            {
                if (buf1[i] != buf2[i])
                {
                    err_msg = string.Format("mismatched at 0x{0:X}/{1:X}", i, buf1.Length);
                    return false;
                }
            }

            return bRetn;
        }
        bool ReWriteTestFile(string path, out string err_msg)
        {
            // Start 99 makes every byte differ from the start-0 file (index 0 becomes 99, index
            // 200 becomes 43), so the comparison shows the overwrite reached the media.
            int start_number = 99; 

            bool bRetn = true;
            err_msg = "";
            byte[] buf = new byte[TEST_FILE_SIZE];
            for (int i = 0; i < buf.Length; i++)
            {
                buf[i] = (byte)((i + start_number) % 256);
            }

            // FileMode.Open needs the file from Order1 to exist; the write replaces its content in
            // place from offset 0.
            FileStream file = File.Open(path, FileMode.Open);

            try
            {
                file.Write(buf, 0, buf.Length);
                file.Flush();
            }
            catch (Exception ex)
            {
                err_msg = ex.Message;
                bRetn = false;
            }
            file.Close();

            // A failed write returns its own error without reading back.
            if ( ! bRetn )
                return bRetn;

            return CompareTestFile(path, out err_msg, start_number);
        }

        public override void OnTimer()
        {
            if (eTestOrder == EnumTestOrder.Start)
            {
                // The 10-second mount wait counts from this reset, so Order1's timeout starts at
                // the first step.
                timeout.Reset();
                eTestOrder += 1;
            }
            else if (eTestOrder == EnumTestOrder.Order1)
            {
                string path = sDeviceRootName;
                // Until the root folder appears, each tick only updates the waiting message and
                // returns without advancing; after 10 counted seconds it fails.
                if (!Directory.Exists(path))
                {
                    if (timeout.IsTimeOut(10))
                    {
                        sMessage = string.Format("{0} 장착 안됨", sDeviceRootName);
                        eTestOrder = EnumTestOrder.Fail;
                    }
                    else
                    {
                        sMessage = string.Format("{0} 장착을 기다림...", sDeviceRootName);
                    }
                    return;
                }
                path = string.Format("{0}\\FileTest", sDeviceRootName);
                // Creates the FileTest folder if absent.
                Directory.CreateDirectory(path);

                path = string.Format("{0}\\FileTest\\Data{1:000}.BIN", sDeviceRootName, nTestID);
                string err_msg;
    			if (CreateTestFile(path, out err_msg, 0))
                {
                    sMessage = string.Format("{0} file create O.K", path);
                    eTestOrder += 1;
                }
                else
                {
                    sMessage = string.Format("{0} file create Failed. error={1}", path, err_msg);
                    eTestOrder = EnumTestOrder.Fail;
                }

            }
            else if (eTestOrder == EnumTestOrder.Order2)
            {
                string path = string.Format("{0}\\FileTest\\Data{1:000}.BIN", sDeviceRootName, nTestID);
                string err_msg;
                if (CompareTestFile(path, out err_msg, 0))
                {
                    sMessage = string.Format("{0} file Compare O.K", path);
                    eTestOrder += 1;
                }
                else
                {
                    sMessage = string.Format("{0} file Compare Failed. error={1}", path, err_msg);
                    eTestOrder = EnumTestOrder.Fail;
                }
            }
            else if (eTestOrder == EnumTestOrder.Order3)
            {
                string path1 = string.Format("{0}\\FileTest\\Data{1:000}.BIN", sDeviceRootName, nTestID);
                string path2 = string.Format("{0}\\FileTest\\Data{1:000}.BIN2", sDeviceRootName, nTestID);
                // Renames the file to a .BIN2 name and back, checking the name exists after each
                // move, so Order4 finds the file under its original name.
                if (!File.Exists(path1))
                {
                    sMessage = string.Format("{0} file not found.", path1);
                    eTestOrder = EnumTestOrder.Fail;
                }
                else
                {
                    File.Move(path1, path2);
                    if (!File.Exists(path2))
                    {
                        sMessage = string.Format("target {0} file not found.", path2);
                        eTestOrder = EnumTestOrder.Fail;
                    }
                    else
                    {
                        File.Move(path2, path1);
                        if (!File.Exists(path1))
                        {
                            sMessage = string.Format("source {0} file not found.", path1);
                            eTestOrder = EnumTestOrder.Fail;
                        }
                        else
                        {
                            eTestOrder += 1;
                        }
                    }
                }
            }
            else if (eTestOrder == EnumTestOrder.Order4)
            {
                // Final step: passing the rewrite-and-compare is the only path to Success.
                string path = string.Format("{0}\\FileTest\\Data{1:000}.BIN", sDeviceRootName, nTestID);
                string err_msg;
                if (ReWriteTestFile(path, out err_msg))
                {
                    sMessage = "Test O.K";
                    eTestOrder = EnumTestOrder.Success;
                }
                else
                {
                    sMessage = string.Format("{0} file Compare Failed. error={1}", path, err_msg);
                    eTestOrder = EnumTestOrder.Fail;
                }
            }

        }
    }
}
