/*
 * Reading side of GDsSerializeStream. Each overload reads from the wrapped memory stream into the
 * ref argument, using the given bit count, and returns the stream's result.
 */
namespace GLib.Network
{
    public class GDsSerializeStreamRead : GDsSerializeStream
    {
        public GDsSerializeStreamRead(GUtMemoryStream pStream)
            : base(pStream)
        {
        }

        ~GDsSerializeStreamRead()
        {
        }

        public override bool Serialize(ref float f, int iBitCnt)
        {
            return m_pStream.Read(ref f, iBitCnt);
        }

        public override bool Serialize(ref int i, int iBitCnt)
        {
            return m_pStream.Read(ref i, iBitCnt);
        }

        public override bool Serialize(ref uint i, int iBitCnt)
        {
            return m_pStream.Read(ref i, iBitCnt);
        }

        public override bool Serialize(ref string s, bool bUnicode)
        {
            // Strings are read with 0 as the middle argument, matching the writing side.
            return m_pStream.Read(ref s, 0, bUnicode);
        }

        public override bool Serialize(ref bool b)
        {
            return m_pStream.Read(ref b);
        }

        public override bool Serialize(ref long l, int iBitCnt)
        {
            return m_pStream.Read(ref l, iBitCnt);
        }

        public override bool Serialize(ref ulong l, int iBitCnt)
        {
            return m_pStream.Read(ref l, iBitCnt);
        }

        public override bool Serialize(ref short sValue, int WriteBitSize)
        {
            return m_pStream.Read(ref sValue, WriteBitSize);
        }

        public override bool Serialize(ref byte cValue, int WriteBitSize)
        {
            return m_pStream.Read(ref cValue, WriteBitSize);
        }

        public override bool Serialize(ref ushort sValue, int WriteBitSize)
        {
            return m_pStream.Read(ref sValue, WriteBitSize);
        }

        public override bool Serialize(ref char cValue, int WriteBitSize)
        {
            return m_pStream.Read(ref cValue, WriteBitSize);
        }

        /// <summary>
        /// Mirrors the writer's layout: a 32-bit byte count, then the bytes. buf is resized to that
        /// count, which also creates it if it was null. A temporary stream is attached to buf, so
        /// ReadStream copies straight into it. The result is true whatever the reads returned.
        /// </summary>
        public override bool Serialize(ref byte[] buf)
        {
            uint num = 0u;
            m_pStream.ReadUInteger(ref num, 32);
            System.Array.Resize(ref buf, (int)num);
            GUtMemoryStream gUtMemoryStream = new GUtMemoryStream((int)num);
            gUtMemoryStream.AttachBuffer(buf, (int)num, 0, 0);
            m_pStream.ReadStream(ref gUtMemoryStream, -1, false);
            return true;
        }

        public override bool WriteMode()
        {
            return false;
        }
    }
}
