/*
 * Each test builds its own GLib objects and checks them only through their public calls:
 * bit-stream writes read back in order, error codes, table and configuration parsing, command
 * parsing and dispatch, a frame-driven timer, hashes, compression, a packed data file, a file
 * loader that completes over frames, and the debug hook. Two tests touch shared static state: the
 * loader test resets UnityEngine.Host first, and the debug test detaches its hook before
 * asserting.
 */
using System.Collections.Generic;
using System.Text;
using GLib;
using Xunit;

namespace Game.Tests
{
    // The GLib base library, through its own public calls.
    public class GLibBaseTests
    {
        [Fact]
        public void MemoryStreamReadsBackBitsNumbersAndStrings()
        {
            GUtMemoryStream w = new GUtMemoryStream(64);
            // Every value is written with an explicit bit width, so 5 takes 3 bits and 1L << 40,
            // which needs 41 bits, fits in the 48 given.
            Assert.True(w.Write(5u, 3));
            Assert.True(w.WriteInteger(-1234, 16, true));
            Assert.True(w.Write(true));
            Assert.True(w.WriteLongLong(1L << 40, 48, false));
            Assert.True(w.WriteString("cat"));
            Assert.True(w.WriteStringW("貓咪"));
            Assert.True(w.Write((ushort)40000, 16));
            Assert.True(w.Write((byte)200, 8));

            // The reader takes the writer's detached buffer and must read the same types and
            // widths in the same order to get each value back.
            GUtMemoryStream r = new GUtMemoryStream(w.DetachBuffer(), 64);
            uint u = 0; int i = 0; bool b = false; long l = 0; string s = null, sw = null; ushort us = 0; byte by = 0;
            Assert.True(r.Read(ref u, 3));
            Assert.True(r.ReadInteger(ref i, 16, true));
            Assert.True(r.Read(ref b));
            Assert.True(r.ReadLongLong(ref l, 48, false));
            Assert.True(r.ReadString(ref s));
            Assert.True(r.ReadStringW(ref sw));
            Assert.True(r.Read(ref us, 16));
            Assert.True(r.Read(ref by, 8));
            Assert.Equal(new object[] { 5u, -1234, true, 1L << 40, "cat", "貓咪", (ushort)40000, (byte)200 }, new object[] { u, i, b, l, s, sw, us, by });
            // With every read successful, GetLastError(false) still reports STREAM_OK.
            Assert.Equal(GUtStream.STREAM_OK, r.GetLastError(false));
        }

        [Fact]
        public void MemoryStreamReadPastItsEndSetsOverflow()
        {
            // Two bytes hold 16 bits: the 16-bit read uses them all, so even a one-bit read after
            // it fails.
            GUtMemoryStream r = new GUtMemoryStream(new byte[2], 2);
            uint u = 0;
            Assert.True(r.Read(ref u, 16));
            Assert.False(r.Read(ref u, 1));
            // GetLastError(true) returns the overflow and clears it, which is why the next call
            // with false reports STREAM_OK.
            Assert.Equal(GUtStream.STREAM_BUFFER_OVERFLOW, r.GetLastError(true));
            Assert.Equal(GUtStream.STREAM_OK, r.GetLastError(false));
        }

        [Fact]
        public void TableParsesRowsAfterItsHeader()
        {
            List<string[]> rows = new List<string[]>();
            GUtTableLoader loader = new GUtTableLoader();
            loader.OnEntryUpdate = delegate(string[] row) { rows.Add(row); return true; };
            // The byte-order mark and the Table and Dimension lines are taken as the header, so
            // only two rows reach OnEntryUpdate; the escaped \n becomes a newline and the
            // fullwidth comma an ordinary comma inside the field.
            Assert.True(loader.ParseText("\ufeffTable:Cat\r\nDimension:2,2,0\r\n1,Tom\\nCat\r\n2,Kit，ty\r\n", true));
            Assert.Equal(2, loader.m_iRows);
            Assert.Equal(new[] { "1", "Tom\nCat" }, rows[0]);
            Assert.Equal(new[] { "2", "Kit,ty" }, rows[1]);
            // Empty text does not parse.
            Assert.False(loader.ParseText(""));
        }

        [Fact]
        public void ConfigurationBlocksAndDefaults()
        {
            GUtConfiguration config = new GUtConfiguration();
            // Keys before any [block] are read without selecting a block, and a list value
            // separated by commas comes back as separate parameters.
            config.AppendString("StandaloneMode = true;\n# comment\n[LoginServer]\nIP = \"127.0.0.1\";\nPort = 31110;\nList = a,b,c;\n");
            Assert.True(config.GetExt("StandaloneMode", false));
            // The block is selected by its lowercase name yet finds [LoginServer], so the lookup
            // ignores case here.
            config.SelectBlock("loginserver");
            Assert.Equal("127.0.0.1", config.GetExt("IP", "none"));
            Assert.Equal(31110, config.GetExt("Port", 0));
            Assert.Equal(new List<string> { "a", "b", "c" }, config.GetParams("List"));
            Assert.Equal(13200, config.GetExt("Missing", 13200));
            // In the Build block, Port is not found, so the default "IS" comes back even though
            // LoginServer has a Port.
            config.SelectBlock("Build");
            Assert.Equal("IS", config.GetExt("Port", "IS"));
        }

        [Fact]
        public void CommandLineAndConsoleCommands()
        {
            GUtCmdLineParser parser = new GUtCmdLineParser();
            // The quoted "pass word" stays one argument; the words after -server go to that
            // command rather than to m_sArgs.
            parser.Parse("login tester \"pass word\" -server 127.0.0.1 31110", '-');
            Assert.Equal(new List<string> { "login", "tester", "pass word" }, parser.m_sArgs);
            GUtCmdLineParser.CCommand server = parser.FindCommand("server");
            Assert.Equal(new List<string> { "127.0.0.1", "31110" }, server.m_arArgs);
            Assert.Null(parser.FindCommand("port"));

            string[] seen = null;
            GUtCommandHelper helper = new GUtCommandHelper();
            // The handler receives the whole line split into words, the command name first; a
            // command with no handler makes HandleCommand return false.
            helper.AddCommandHandler("login", delegate(string[] cmd, ref string[] rslt) { seen = cmd; return 0; });
            string[] output = null;
            Assert.True(helper.HandleCommand("login tester pw", 0, ref output));
            Assert.Equal(new[] { "login", "tester", "pw" }, seen);
            Assert.False(helper.HandleCommand("logout", 0, ref output));
        }

        [Fact]
        public void RunTimerFiresAtItsRate()
        {
            int fired = 0;
            GUtRun run = new GUtRun();
            // The loop polls every 5 ms for up to two seconds until the timer has fired three
            // times; the first timer bound gets id 0.
            int id = run.BindTimer(100, delegate(int iTimerID, int iSkip, float fTimePass) { fired++; });
            GUtTimer t = new GUtTimer();
            while (fired < 3 && t.Seconds() < 2)
            {
                run.AllTimerRunOnce(false);
                GUtTimer.Sleep(0.005f);
            }
            Assert.Equal(0, id);
            Assert.True(fired >= 3);
            run.UnBindTimer(id);
            int before = fired;
            // Once unbound, the timer no longer fires on another run.
            run.AllTimerRunOnce(false);
            Assert.Equal(before, fired);
        }

        [Fact]
        public void HashesOfAKnownInput()
        {
            byte[] abc = Encoding.ASCII.GetBytes("abc");
            // The expected digests and checksum are the standard MD5, SHA-1 and CRC-32 results for
            // "abc".
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", GUtMd5.GetMD5Hash("abc"));
            byte[] sha = null;
            Assert.True(GUtSha1.GetSHA1CheckSum(abc, abc.Length, ref sha));
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", System.Convert.ToHexString(sha).ToLower());
            uint crc = 0;
            GUtCrc32.CRC32CalcBuffer(abc, 3, ref crc);
            Assert.Equal(0x352441C2u, crc);
        }

        [Fact]
        public void CompressRoundTripAndTooSmallBuffer()
        {
            // A thousand equal characters compress to fewer bytes than the source, into a buffer
            // sized by CompressBound.
            byte[] src = Encoding.ASCII.GetBytes(new string('c', 1000) + "at");
            byte[] packed = new byte[GUtCompress.CompressBound((uint)src.Length)];
            uint packedLen = (uint)packed.Length;
            Assert.True(GUtCompress.Compress(packed, ref packedLen, src, (uint)src.Length));
            Assert.True(packedLen < src.Length);

            byte[] back = new byte[2000];
            uint backLen = (uint)back.Length;
            // backLen comes back as the uncompressed length, so only that many bytes of the
            // 2000-byte buffer are compared.
            Assert.True(GUtCompress.UnCompress(back, ref backLen, packed, packedLen));
            Assert.Equal(src, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(back, (int)backLen)));

            uint tiny = 4;
            // An output buffer of 4 bytes is too small, and Compress returns false.
            Assert.False(GUtCompress.Compress(new byte[4], ref tiny, src, (uint)src.Length));
        }

        [Fact]
        public void DataFileHeaderSaltAndCompressedBody()
        {
            // The header is built by hand as four tag bytes, a 32-bit version and a 32-byte name,
            // each XORed with a mask; ReadHeader gives back version 3 only when both the tag and
            // the name match.
            byte[] header = new byte[GUtFile.HeaderSize()];
            GUtMemoryStream h = new GUtMemoryStream(header, header.Length);
            for (int i = 0; i < 4; i++)
                h.Write((uint)("TABL"[i] ^ (55 + i * 2)), 8);
            h.Write(3u ^ 0x37373737, 32);
            for (int i = 0; i < 32; i++)
                h.Write((uint)((i < 7 ? "cat.tab"[i] : 0) ^ (55 + i + i)) & 0xFF, 8);
            uint version = 0;
            Assert.True(GUtFile.ReadHeader(header, "TABL", "cat.tab", 3, ref version, true, "cat.tab"));
            Assert.Equal(3u, version);
            Assert.False(GUtFile.ReadHeader(header, "TABX", "cat.tab", 3, ref version, false, "cat.tab"));
            Assert.False(GUtFile.ReadHeader(header, "TABL", "dog.tab", 3, ref version, false, "cat.tab"));

            byte[] text = Encoding.ASCII.GetBytes("1,Tom\n2,Kitty");
            byte[] packed = new byte[100];
            uint packedLen = (uint)packed.Length;
            GUtCompress.Compress(packed, ref packedLen, text, (uint)text.Length);
            // The body holds the packed length, the packed bytes and the original length, with 16
            // spare bytes, and it is passed through Decrypt with "salt" before being joined to the
            // header.
            byte[] body = new byte[packedLen + 16];
            GUtMemoryStream b = new GUtMemoryStream(body, body.Length);
            b.Write(packedLen, 32);
            b.WriteCharPtr(packed, 0, (int)packedLen * 8, false, false);
            b.Write((uint)text.Length, 32);
            GUtFile.Decrypt(body, "salt");
            byte[] file = new byte[header.Length + body.Length];
            header.CopyTo(file, 0);
            body.CopyTo(file, header.Length);
            // Read with true and the same salt, the file yields the original text; read with
            // false, it yields the body bytes at their full length.
            Assert.Equal(text, GUtFile.ReadFromRawData(true, "salt", file, GUtFile.HeaderSize(), "cat.tab"));
            Assert.Equal(body.Length, GUtFile.ReadFromRawData(false, "", file, GUtFile.HeaderSize(), "cat.tab").Length);
        }

        [Fact]
        public void FileLoaderReadsThroughWwwOverFrames()
        {
            // Host.Reset clears the frame state before the loader runs, and the file is written to
            // a temporary folder that the WWW loader created by CreateLoader reads from.
            UnityEngine.Host.Reset();
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gutfileloader");
            System.IO.Directory.CreateDirectory(dir);
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "cat.tab"), "1,Tom");
            GUtFileLoader loader = new GUtFileLoader();
            loader.CreateLoader = delegate { GUtFileLoaderWww www = new GUtFileLoaderWww(); www.WorkingDirectory = dir; return www; };
            string error = "not loaded";
            Assert.True(loader.Load("cat.tab", delegate(GUtFileLoader f, string e) { error = e; }, true));
            // Up to 300 frames are played until the callback runs; a null error means the load
            // succeeded.
            Assert.True(UnityEngine.Host.PlayUntil(delegate { return error != "not loaded"; }, 300));
            Assert.Null(error);
            Assert.Equal("1,Tom", Encoding.ASCII.GetString(loader.Context()));

            GUtFileLoader missing = new GUtFileLoader();
            missing.CreateLoader = loader.CreateLoader;
            string missingError = null;
            // When Load is called with false for a missing file, the callback has already run by
            // the time Load returns, so the error is set at once and Context is null.
            missing.Load("dog.tab", delegate(GUtFileLoader f, string e) { missingError = e; }, false);
            Assert.NotNull(missingError);
            Assert.Null(missing.Context());
        }

        [Fact]
        public void DebugPrintReachesTheAttachedHookWithItsLevel()
        {
            List<string> seen = new List<string>();
            // The hook receives the level with each message; the two-argument Print joins its tag
            // and message with a space at the Normal level, and after AttachEvent(null) nothing is
            // recorded.
            GUtDebug.AttachEvent(delegate(string s, DebugLevel lv) { seen.Add(lv + ":" + s); });
            GUtDebug.Print("table loaded");
            GUtDebug.Print("GUtFile", "bad header");
            GUtDebug.Print("lost link", DebugLevel.Error);
            GUtDebug.AttachEvent(null);
            GUtDebug.Print("unheard");
            Assert.Equal(new List<string> { "Normal:table loaded", "Normal:GUtFile bad header", "Error:lost link" }, seen);
        }
    }
}
