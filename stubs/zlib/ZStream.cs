// Stand-in for zlib.NET (ComponentAce.Compression.Libs.zlib), which NuGet does not serve:
// only the members GUtCompress calls, handing on to System.IO.Compression.ZLibStream (zlib format).
using System;
using System.IO;
using System.IO.Compression;

namespace ComponentAce.Compression.Libs.zlib
{
    public sealed class zlibConst
    {
        public const int Z_DEFAULT_COMPRESSION = -1;
        public const int Z_FINISH = 4;
        public const int Z_OK = 0;
        public const int Z_STREAM_END = 1;
        public const int Z_NEED_DICT = 2;
        public const int Z_STREAM_ERROR = -2;
        public const int Z_DATA_ERROR = -3;
        public const int Z_BUF_ERROR = -5;
    }

    public sealed class ZStream
    {
        public byte[] next_in;
        public int next_in_index;
        public int avail_in;
        public byte[] next_out;
        public int next_out_index;
        public int avail_out;
        public long total_out;

        CompressionLevel m_Level;

        public int deflateInit(int level)
        {
            m_Level = level == 0 ? CompressionLevel.NoCompression : (level > 0 && level < 6 ? CompressionLevel.Fastest : CompressionLevel.Optimal);
            return zlibConst.Z_OK;
        }

        /// <summary>
        /// The flush argument is ignored in this stub.
        /// </summary>
        public int deflate(int flush)
        {
            MemoryStream outStream = new MemoryStream();
            using (ZLibStream z = new ZLibStream(outStream, m_Level, true))
                z.Write(next_in, next_in_index, avail_in);
            return _Output(outStream.ToArray(), avail_in);
        }

        public int deflateEnd()
        {
            return zlibConst.Z_OK;
        }

        public int inflateInit()
        {
            return zlibConst.Z_OK;
        }

        public int inflate(int flush)
        {
            MemoryStream outStream = new MemoryStream();
            try
            {
                using (ZLibStream z = new ZLibStream(new MemoryStream(next_in, next_in_index, avail_in), CompressionMode.Decompress))
                    z.CopyTo(outStream);
            }
            catch (InvalidDataException)
            {
                return zlibConst.Z_DATA_ERROR;
            }
            return _Output(outStream.ToArray(), avail_in);
        }

        public int inflateEnd()
        {
            return zlibConst.Z_OK;
        }

        int _Output(byte[] data, int consumed)
        {
            // Output larger than avail_out gives Z_BUF_ERROR in this stub with nothing written or
            // consumed, unlike zlib.NET, which fills the buffer and returns Z_OK to be called
            // again.
            if (data.Length > avail_out)
                return zlibConst.Z_BUF_ERROR;
            Array.Copy(data, 0, next_out, next_out_index, data.Length);
            next_out_index += data.Length;
            avail_out -= data.Length;
            total_out += data.Length;
            next_in_index += consumed;
            avail_in -= consumed;
            return zlibConst.Z_STREAM_END;
        }
    }
}
