using System.Threading;

using Lorrotro.Comms.FTDI;

namespace Lorrotro.Products.PGA.Comms
{
    /// <summary>
    /// Drives the boot and reset lines of the target through the FTDI CBUS pins in bit-bang mode to
    /// enter or leave the bootloader.
    /// </summary>
    public class BootLoadControl
    {
        PGAPort _Port;

        const byte BOOT_PIN_MASK  = 1 << 1;
        const byte RESET_PIN_MASK = 1 << 0 ;
        /// <summary>
        /// The upper nibble sets the pin direction and the lower nibble sets the level; only bits 4
        /// and 5 become outputs.
        /// </summary>
        const byte CBUS_IO_BIT_MASK  = (1 << 4) | ( 1 << 5); //only direction is relevant do not drive outputs low
        const byte CBUS_DEFAULT_STATE = 0;

        public BootLoadControl(PGAPort Port)
        {
            _Port = Port;
        }

        /// <summary>
        /// Holds boot high while pulsing reset, so the chip starts in its bootloader. Each step
        /// waits one second, so the call blocks for about four seconds.
        /// </summary>
        public void SetToBootloadMode()
        {

            byte bits;

            //drive boot high
            bits = CBUS_IO_BIT_MASK;
            bits |= BOOT_PIN_MASK;

            _Port.PortDevice.SetBitMode(bits, FT_Bitmode.FT_BITMODE_CBUSBITBANG);

            //wait for 1s
            Thread.Sleep(1000);

            //drive reset high
            bits |= RESET_PIN_MASK;
            _Port.PortDevice.SetBitMode(bits, FT_Bitmode.FT_BITMODE_CBUSBITBANG);

            //wait for 1s
            Thread.Sleep(1000);

            //drive reset low
            bits &= unchecked((byte)~RESET_PIN_MASK);
            _Port.PortDevice.SetBitMode(bits, FT_Bitmode.FT_BITMODE_CBUSBITBANG);

            //wait for 1s
            Thread.Sleep(1000);

            bits &= unchecked((byte)~BOOT_PIN_MASK);
            _Port.PortDevice.SetBitMode(bits, FT_Bitmode.FT_BITMODE_CBUSBITBANG);

            //wait for 1s
            Thread.Sleep(1000); 

            //return to OP state
            _Port.PortDevice.SetBitMode(CBUS_DEFAULT_STATE, FT_Bitmode.FT_BITMODE_RESET);
            
        }

        /// <summary>
        /// Pulses reset with boot low so the chip starts its application. The empty counting loops
        /// are the only delays, so their length depends on the CPU.
        /// </summary>
        public void ReturnFromBootloadMode()
        {
            byte bits;
            int Delay = 0;
            bits = CBUS_IO_BIT_MASK;

            //drive boot low
            bits &= unchecked((byte)~BOOT_PIN_MASK);
            _Port.PortDevice.SetBitMode(bits, FT_Bitmode.FT_BITMODE_CBUSBITBANG);

            //delay
            for (Delay = 100000; Delay > 0; Delay--) ;

            //drive reset high
            bits |= RESET_PIN_MASK;
            _Port.PortDevice.SetBitMode(bits, FT_Bitmode.FT_BITMODE_CBUSBITBANG);

            //delay
            for (Delay = 100000; Delay > 0; Delay--) ;

            //drive reset low
            bits &= unchecked((byte)~RESET_PIN_MASK);
            _Port.PortDevice.SetBitMode(bits, FT_Bitmode.FT_BITMODE_CBUSBITBANG);

            //delay
            for (Delay = 100000; Delay > 0; Delay--) ;

            //reset CBUS pins
            _Port.PortDevice.SetBitMode(CBUS_DEFAULT_STATE, FT_Bitmode.FT_BITMODE_RESET);

        }
    }
}
