/*
 * Enums choosing how flash is read, the dump's output form, and which flash to read; two of them
 * carry an INVALID value.
 */
using Lorrotro.Comms.FTDI;

namespace Lorrotro.Products.PGA.Comms
{
  public enum FlashReadMechanic
  {
    POLL,
    DUMP
  }

  public enum FlashDumpOutputType
  {
    BINARY_FILE,
    ASCII_FILE,
    CSV_DATALOG_FILE,
    BYTE_LIST,
    INVALID
  }

  public enum PGAFlashReadMemoryLocation
  {
    INTERNAL_FLASH,
    EXTERNAL_FLASH,
    INVALID
  }
}
