/*
 * Defines five block-transfer messages derived from GDsMsg: GDsBkQueryBlock, GDsBkCreateBlock,
 * GDsBkQueryPiece, GDsBkPiece and GDsBkEndBlock. Each passes 120 as the first base-constructor
 * argument, and the second argument runs from 1 to 5 in declaration order. Every class serializes
 * its fields in a fixed order with the guard byte turned off, and MakeNew hands out a fresh
 * instance of the same class. The name string comes first in all of them, followed by 32-bit
 * integers and, for GDsBkPiece, a byte buffer.
 */
namespace GLib.Network
{
    //  GDsBlockSystem services

    public class GDsBkQueryBlock : GDsMsg
    {
        public string m_sQueryName;

        public GDsBkQueryBlock()
            : base(120, 1)
        {

        }
        /// <summary>
        /// Returns a new empty message of the same type, so no field values carry over from this
        /// instance.
        /// </summary>
        public override GDsSerializable MakeNew()
        {
            return new GDsBkQueryBlock();
        }
        /// <summary>
        /// The guard byte is disabled before any field is written, the same as in the other four
        /// messages.
        /// </summary>
        public override bool DoSerialize(GDsSerializeStream stream)
        {
            // assign guard byte
            stream.EnableGuardByte(false);

            // serialize custom data since here
            stream.Serialize(ref m_sQueryName, false);
            return true;
        }
        /// <summary>
        /// Left empty because the message holds only a managed string.
        /// </summary>
        public override void ReleaseAllocatedResource()
        {
        }
    }

    public class GDsBkCreateBlock : GDsMsg
    {
        public string m_sQueryName;
        public uint m_iBlockSize;
        public uint m_iTotalSize;
        public uint m_iResult;
        public GDsBkCreateBlock()
            : base(120, 2)
        {
        }
        public override GDsSerializable MakeNew()
        {
            return new GDsBkCreateBlock();
        }

        public override bool DoSerialize(GDsSerializeStream stream)
        {
            // assign guard byte
            stream.EnableGuardByte(false);

            // serialize custom data since here
            stream.Serialize(ref m_sQueryName, false);
            // The field order here is the stream layout: name, block size, total size, result,
            // with each integer at 32 bits. Both sides must serialize in this same order.
            stream.Serialize(ref m_iBlockSize, 32);
            stream.Serialize(ref m_iTotalSize, 32);
            stream.Serialize(ref m_iResult, 32);
            return true;
        }

        public override void ReleaseAllocatedResource()
        {
        }
    }


    public class GDsBkQueryPiece : GDsMsg
    {
        private string m_sQueryName;
        private uint m_iBlockSize;
        private uint m_iSerial;

        public GDsBkQueryPiece()
            : base(120, 3)
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GDsBkQueryPiece();
        }

        public override bool DoSerialize(GDsSerializeStream stream)
        {
            // assign guard byte
            stream.EnableGuardByte(false);

            // serialize custom data since here
            stream.Serialize(ref m_sQueryName, false);
            stream.Serialize(ref m_iBlockSize, 32);
            // The order is name, block size, then serial. This matches GDsBkPiece, except that
            // GDsBkPiece places its buffer right after the name.
            stream.Serialize(ref m_iSerial, 32);
            return true;
        }

        public override void ReleaseAllocatedResource()
        {

        }
    }

    public class GDsBkPiece : GDsMsg
    {
        public string m_sQueryName;
        public byte[] m_Buff;
        public uint m_iBlockSize;
        public uint m_iSerial;
        public uint m_iResult;
        public GDsBkPiece()
            : base(120, 4)
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GDsBkPiece();
        }

        public override bool DoSerialize(GDsSerializeStream stream)
        {
            // assign guard byte
            stream.EnableGuardByte(false);

            // serialize custom data since here
            stream.Serialize(ref m_sQueryName, false);
            // The buffer sits between the name and the three 32-bit integers, so moving it changes
            // the layout a reader expects.
            stream.Serialize(ref m_Buff);
            stream.Serialize(ref m_iBlockSize, 32);
            stream.Serialize(ref m_iSerial, 32);
            stream.Serialize(ref m_iResult, 32);
            return true;
        }

        public override void ReleaseAllocatedResource()
        {
        }
    }

    public class GDsBkEndBlock : GDsMsg
    {
        private string m_sQueryName;

        public GDsBkEndBlock()
            : base(120, 5)
        {
        }
        public override GDsSerializable MakeNew()
        {
            return new GDsBkEndBlock();
        }

        public override bool DoSerialize(GDsSerializeStream stream)
        {
            // assign guard byte
            stream.EnableGuardByte(false);

            // serialize custom data since here
            stream.Serialize(ref m_sQueryName, false);
            return true;
        }

        public override void ReleaseAllocatedResource()
        {
        }
    }
}
