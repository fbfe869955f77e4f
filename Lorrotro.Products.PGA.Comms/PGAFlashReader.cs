/*
 * Reads device memory over a PGAPort in two ways: a single request with a single checksummed
 * reply, or a range request whose reply arrives as checksummed lines gathered until the port stops
 * returning lines. Both return the data bytes or throw an ApplicationException.
 */
using System;
using System.Collections.Generic;

namespace Lorrotro.Products.PGA.Comms
{
    public class PGAFlashReader
    {
        /// <summary>
        /// Sends one memory read message, reads one reply line with trailing carriage returns
        /// removed, and extracts the data only if the checksum holds; a bad checksum throws.
        /// </summary>
        public static Byte[] ReadFlash(PGAPort Port, PGAFlashReadMemoryLocation Location, uint StartAddress, int NoOfBytes)
        {
            Byte[] Data;

            //form read memory command
            String CommandMessage = PGACommsMessages.GetMemoryReadMessage(Location, StartAddress, NoOfBytes);

            //send
            Port.SendMessage(CommandMessage);

            //retrive reply
            CommandMessage = Port.ReadLine();
            CommandMessage = CommandMessage.Trim("\r".ToCharArray());

            //validate checksum
            if (PGACommsMessages.ValidateMessageChecksum(CommandMessage))
            {
                Data = PGACommsMessages.GetDataFromMemoryReadReply(CommandMessage);
            }
            else
            {
                throw new ApplicationException("Error reading flash. Invalid checksum.");
            }

            return Data;
        }

        /// <summary>
        /// Fills a buffer of exactly NoOfBytes from successive reply lines in arrival order. The
        /// call succeeds only if exactly NoOfBytes have arrived when the port stops returning
        /// lines; too many bytes or any bad checksum fails at once, and every error is rethrown
        /// wrapped.
        /// </summary>
        public static Byte[] ReadFlashDump(PGAPort Port, PGAFlashReadMemoryLocation Location, uint StartAddress, int NoOfBytes)
        {
            String ReplyMessage = "";
            Byte[] DataRead;
            Byte[] AllData = null;

            int TotalBytesRead = 0;
            int NoOfBytesRead = 0;
            bool ReadTimedOut = false;

            try
            { 
                AllData = new byte[NoOfBytes]; //always allocate the lot
                AllData.Initialize();
                
                
                //no real way of knowing exactly how many records to concurrently request
                //we asume that it will be the # of messages,
                //read upto requested end address.
                //if we get end of messgage or invalid reply etc. that'll be a failure.
                
                //request block read..
                PGACommsActions.RequestMemoryDump(Port, Location, StartAddress, (uint)(StartAddress + NoOfBytes));

                // The loop ends only when ReadLine throws; the request above ends at start plus
                // count, so 32 bytes from 0x100 ask up to 0x120.
                while (!ReadTimedOut)
                {
                    //read lines
                    try
                    {
                        ReplyMessage = Port.ReadLine().Trim("\r".ToCharArray());
                    }
                    catch
                    {
                        ReadTimedOut = true;
                    }

                    if (!ReadTimedOut)
                    { 
                        //check checksum 
                        if (PGACommsMessages.ValidateMessageChecksum(ReplyMessage))
                        {
                            DataRead = PGACommsMessages.InterpretDataDumpMessage(ReplyMessage);

                            TotalBytesRead += DataRead.Length;

                            // The running total is checked before copying, so a line that would
                            // run past the buffer fails instead of overwriting it.
                            if (TotalBytesRead <= NoOfBytes)
                            {
                                DataRead.CopyTo(AllData, NoOfBytesRead);
                                NoOfBytesRead = NoOfBytesRead + DataRead.Length;
                            }
                            else
                            {
                                throw new ApplicationException("Too much data read.");
                            }

                        }
                        else
                        {
                            //there has been a problem, 
                            throw new ApplicationException("Invalid checksum.");
                        }
                    }
                    else
                    {
                        // The port stopped returning lines; a short total means part of the range
                        // never arrived.
                        if (TotalBytesRead != NoOfBytes)
                        {
                            throw new ApplicationException("Dump read failure XXXX");
                        }
                    }
                 }
            
            }    
            catch(Exception err)
            {
                throw new ApplicationException("Error reading flash via memory dump.", err);
            }

            return AllData;
        }
    }
}
