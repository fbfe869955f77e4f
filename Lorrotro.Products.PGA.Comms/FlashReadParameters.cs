/*
 * Holds one block request, passed as the worker argument from FlashDumpManager into its DoWork
 * handler.
 */
namespace Lorrotro.Products.PGA.Comms
{
    class FlashReadParameters
    {
        uint _ReadAddress;
        int _NoOfBytes;
        /// <summary>
        /// INVALID until the dump manager copies its own location in.
        /// </summary>
        PGAFlashReadMemoryLocation _Location = PGAFlashReadMemoryLocation.INVALID;

        public uint ReadAddress
        {
            get { return _ReadAddress; }
            set { _ReadAddress = value; }
        }
        public int NoOfBytes
        {
            get { return _NoOfBytes; }
            set { _NoOfBytes = value; }
        }
        public PGAFlashReadMemoryLocation Location
        {
            get { return _Location; }
            set { _Location = value; }
        }
    }
}
