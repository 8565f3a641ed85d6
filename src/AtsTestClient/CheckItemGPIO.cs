/*
 * Checks the GPIO loop by writing 0x55 to the outputs and reading it back on the inputs, then
 * doing the same with 0xAA, one step per OnTimer call. Init clears the outputs first, and
 * IOControl must already be open or the first step fails.
 */
using Ats;

namespace AtsTestClient
{
    /// <summary>
    /// The test jig wires each digital output to the input of the same number, so a pattern
    /// written to the outputs must come back on the inputs, then its inverse.
    /// </summary>
    class CheckItemGPIO : CheckItemPublic
    {
        /// <summary>
        /// 0x55 and 0xAA are bitwise complements in the low eight bits, so each of those lines is
        /// driven both high and low across the two reads.
        /// </summary>
        const uint PATTERN = 0x55;
        const uint INVERSE = 0xAA;

        public void Init()
        {
            IOControl.SetDo(0);
        }

        bool IsInputSame(uint expected)
        {
            uint value;
            // The read's result is ignored; a failed read leaves value 0, which matches neither
            // pattern and so fails.
            IOControl.GetDi(out value);
            if (value != expected)
            {
                sMessage = string.Format("Error:GPIO Read (0x{0:X02}, expected 0x{1:X02})", value, expected);
                eTestOrder = EnumTestOrder.Fail;
                return false;
            }
            return true;
        }

        public override void OnTimer()
        {
            if (eTestOrder == EnumTestOrder.Start)
            {
                if (!IOControl.SetDo(PATTERN))
                {
                    sMessage = "Error:GPIO Driver not opened";
                    eTestOrder = EnumTestOrder.Fail;
                    return;
                }
                sMessage = string.Format("Write 0x{0:X02}", PATTERN);
                eTestOrder += 1;
            }
            else if (eTestOrder == EnumTestOrder.Order1)
            {
                if (!IsInputSame(PATTERN))
                    return;
                IOControl.SetDo(INVERSE);
                sMessage = string.Format("Write 0x{0:X02}", INVERSE);
                eTestOrder += 1;
            }
            else if (eTestOrder == EnumTestOrder.Order2)
            {
                if (!IsInputSame(INVERSE))
                    return;
                sMessage = "Test O.K";
                eTestOrder = EnumTestOrder.Success;
            }
        }
    }
}
