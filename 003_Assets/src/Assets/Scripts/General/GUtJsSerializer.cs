/*
 * Lets one routine both save and load named fields of a JSONObject. Make returns a writer or a
 * reader. Each Serialize overload either adds the value under the name or, in the reader, copies
 * it into the ref argument when the field exists and has the matching JSON type. The reader also
 * offers Read helpers that fall back to a default, and hex helpers that carry UTF-8 text as
 * hexadecimal digits.
 */
using System;
using System.Text;

namespace GLib
{
    public abstract class GUtJsSerializer
    {
        /// <summary>
        /// Replaced by the JSONObject passed to either constructor, so writes land in the caller's
        /// object.
        /// </summary>
        public JSONObject m_jsObj = new JSONObject();

        /// <summary>
        /// Passing true gives a writer that fills jso; passing false gives a reader over it.
        /// </summary>
        public static GUtJsSerializer Make(JSONObject jso, bool bWrite)
        {
            if (bWrite)
                return new GUtJsSerializeWrite(jso);
            else
                return new GUtJsSerializeRead(jso);
        }
        public abstract bool WriteMode();
        public abstract bool Serialize(string name, ref bool b);
        public abstract bool Serialize(string name, ref string s);
        public abstract bool Serialize(string name, ref float f);
        public abstract bool Serialize(string name, ref int i);
        public abstract bool Serialize(string name, ref long i);
        public abstract bool Serialize(string name, ref JSONObject jso);
    } // end GUtJsSerializer class

    public class GUtJsSerializeWrite : GUtJsSerializer
    {
        public GUtJsSerializeWrite() { }
        public GUtJsSerializeWrite(JSONObject jso)
        {
            m_jsObj = jso;
        }
        public override bool WriteMode()
        {
            return true;
        }
        /// <summary>
        /// Every write overload adds the field and returns true; no check is made for an existing
        /// field with the same name.
        /// </summary>
        public override bool Serialize(string name, ref bool b)
        {
            m_jsObj.AddField(name, b);
            return true;
        }
        public override bool Serialize(string name, ref string s)
        {
            m_jsObj.AddField(name, s);
            return true;
        }
        public override bool Serialize(string name, ref float f)
        {
            m_jsObj.AddField(name, f);
            return true;
        }
        public override bool Serialize(string name, ref int i)
        {
            m_jsObj.AddField(name, i);
            return true;
        }
        public override bool Serialize(string name, ref long i)
        {
            m_jsObj.AddField(name, i);
            return true;
        }
        public override bool Serialize(string name, ref JSONObject jso)
        {
            m_jsObj.AddField(name, jso);
            return true;
        }
    } // end GUtJsSerializeWrite class

    public class GUtJsSerializeRead : GUtJsSerializer
    {
        public GUtJsSerializeRead() { }
        public GUtJsSerializeRead(JSONObject jso)
        {
            m_jsObj = jso;
        }
        /// <summary>
        /// Gives two uppercase hex digits per byte, so {0x0A, 0xFF} becomes "0AFF"; null gives an
        /// empty string.
        /// </summary>
        public static string ByteToHexString(byte[] bdata)
        {
            String hexString = String.Empty;
            if (bdata != null)
            {
                System.Text.StringBuilder strB = new System.Text.StringBuilder();
                for (int i = 0; i < bdata.Length; i++)
                {
                    strB.Append(bdata[i].ToString("X2"));
                }
                hexString = strB.ToString();
            }
            return hexString;
        }

        public static String UTF8HexEncode(string s)
        {
            // For example, "A" encodes to "41" and "é" encodes to "C3A9".
            String hexString = ByteToHexString(System.Text.Encoding.UTF8.GetBytes(s));
            return hexString;
        }
        public static String HexUTF8Decode(string s)
        {
            // Reads hex digits in pairs. With an odd length the last digit is dropped, so "41A"
            // decodes one byte, 0x41, to "A". A non-hex pair makes Convert.ToByte throw outside
            // the try below.
            Byte[] tmp =new Byte[s.Length / 2];
            int i = 0;
            string ss = string.Empty;
            foreach (char c in s)
            {
                ss += c;
                if (i % 2 == 1)
                {
                    tmp[i / 2] = System.Convert.ToByte(ss, 16);
                    ss = string.Empty;
                }
                i++;
            }
            string ret = string.Empty;
            try
            {
                ret = System.Text.Encoding.UTF8.GetString(tmp);
            }
            catch (Exception)
            {
                // A decode failure is only logged to the console, and the empty string is
                // returned.
                Console.WriteLine(String.Format("HexUTF8Decode try decode string '{0}' fail", s));
            }
            
            return ret;
        }
        
        public override bool WriteMode()
        {
            return false;
        }
        /// <summary>
        /// Each read overload returns false and leaves the ref argument unchanged when the field is
        /// absent, fails the object's own boolean test, or has another JSON type, so callers can
        /// preset a default.
        /// </summary>
        public override bool Serialize(string name, ref bool b)
        {
            if (!m_jsObj.HasField(name))
                return false;
            JSONObject js = m_jsObj.GetField(name);
            if (!js)
                return false;
            if (js.type != JSONObject.Type.BOOL)
                return false;
            b = js.b;
            return true;
        }
        public override bool Serialize(string name, ref string s)
        {
            if (!m_jsObj.HasField(name))
                return false;
            JSONObject js = m_jsObj.GetField(name);
            if (!js)
                return false;
            if (js.type != JSONObject.Type.STRING)
                return false;
            s = js.str;
            return true;
        }
        public override bool Serialize(string name, ref float f)
        {
            if (!m_jsObj.HasField(name))
                return false;
            JSONObject js = m_jsObj.GetField(name);
            if (!js)
                return false;
            if (js.type != JSONObject.Type.NUMBER)
                return false;
            f = (float)js.n;
            return true;
        }
        public override bool Serialize(string name, ref int i)
        {
            if (!m_jsObj.HasField(name))
                return false;
            JSONObject js = m_jsObj.GetField(name);
            if (!js)
                return false;
            if (js.type != JSONObject.Type.NUMBER)
                return false;
            // The cast truncates toward zero, so 3.9 reads as 3 and -3.9 as -3.
            i = (int)js.n;
            return true;
        }
        public override bool Serialize(string name, ref long i)
        {
            if (!m_jsObj.HasField(name))
                return false;
            JSONObject js = m_jsObj.GetField(name);
            if (!js)
                return false;
            if (js.type != JSONObject.Type.NUMBER)
                return false;
            i = (long)js.n;
            return true;
        }
        public override bool Serialize(string name, ref JSONObject jso)
        {
            if (!m_jsObj.HasField(name))
                return false;
            JSONObject js = m_jsObj.GetField(name);
            if (!js)
                return false;
            // Both objects and arrays are accepted here.
            if (js.type != JSONObject.Type.OBJECT && js.type != JSONObject.Type.ARRAY)
                return false;
            jso = js;
            return true;
        }

        /// <summary>
        /// The Read helpers return def whenever Serialize fails, including on a type mismatch such
        /// as a string stored where a number is asked for.
        /// </summary>
        public int ReadInteger(string name, int def)
        {
            int i = 0;
            if (Serialize(name, ref i))
                return i;
            return def;
        }
        public long ReadLong(string name, long def)
        {
            long i = 0;
            if (Serialize(name, ref i))
                return i;
            return def;
        }
        public string ReadString(string name, string def)
        {
            string s = string.Empty;
            if (Serialize(name, ref s))
                return s;
            return def;
        }
        public float ReadFloat(string name, float def)
        {
            float f = 0f;
            if (Serialize(name, ref f))
                return f;
            return def;
        }
        /// <summary>
        /// A missing or non-object field yields the freshly created JSONObject rather than null.
        /// </summary>
        public JSONObject ReadObject(string name)
        {
            JSONObject js = new JSONObject();
            Serialize(name, ref js);
            return js;
        }
    } // end GUtJsSerializeRead class
}
