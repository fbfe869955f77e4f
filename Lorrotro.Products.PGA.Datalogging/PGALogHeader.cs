/*
 * Holds four values describing a datalog's layout in device memory: whether the log has wrapped,
 * the begin and end of the log block, and the address for the next record. The class only stores
 * them and performs no range or consistency checks between them.
 */
using System;

namespace Lorrotro.Products.PGA.Datalogging
{
    public class PGALogHeader
    {
        private bool _LogIsWrapped;
        private UInt32 _LogBlockBegin;
        private UInt32 _LogBlockEnd;
        private UInt32 _NewLogAddress;

        public bool LogIsWrapped
        {
            get
            {
                return _LogIsWrapped;
            }
            set
            {
                _LogIsWrapped = value;
            }
        }

        public UInt32 LogBlockBegin
        {
            get
            {
                return _LogBlockBegin;
            }
            set
            {
                _LogBlockBegin = value;
            }
        }

        public UInt32 LogBlockEnd
        {
            get
            {
                return _LogBlockEnd;
            }
            set
            {
                _LogBlockEnd = value;
            }
        }

        public UInt32 NewLogAddress
        {
            get
            {
                return _NewLogAddress;
            }
            set
            {
                _NewLogAddress = value;
            }
        }
    }
}
