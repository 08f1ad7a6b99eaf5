/*
 * Queues web requests and completes them from Update. Request overloads build a CWebRequest,
 * defaulting to POST, and add it to a shared singleton's list. Update is not called by Unity
 * because the class isn't a MonoBehaviour, so it has to be driven regularly. It finds requests
 * that are done or past fTimeout, passes each callback a CWebResponse and closes the request.
 * EncryptPostData separately turns a request body into a keyed, checksummed, hex-encoded form. The
 * cookie methods forward to CWebCommon.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

public class CWebRequestManager : IDisposable
{
    private List<CWebRequest> m_requestList = new List<CWebRequest>();

    /// <summary>
    /// Created eagerly; the Instance getter also runs Awake on it.
    /// </summary>
    public static CWebRequestManager m_Instance = new CWebRequestManager();

    private static RemoteCertificateValidationCallback m_certificateValidationCallback;
    public CWebRequestManager()
    {
    }

    static bool m_bAsyncMode = true;
    /// <summary>
    /// Seconds a pending request may run before Update abandons it; shared by all requests.
    /// </summary>
    static float m_fTimeout = 300f;

    public static float fTimeout
    {
        get
        {
            return m_fTimeout;
        }
        set
        {
            m_fTimeout = value;
        }
    }

    public static bool isAsyncMode
    {
        get
        {
            return m_bAsyncMode;
        }
        set
        {
            m_bAsyncMode = value;
        }
    }

    public static string GetCookieHeader(string url)
    {
        return CWebCommon.GetCookieHeader(url);
    }

    public static CookieCollection GetCookies(string url)
    {
        return CWebCommon.GetCookies(url);
    }

    public static void SetCookies(string url, CookieCollection cookies)
    {
        CWebCommon.SetCookies(url, cookies);
    }

    public static CWebRequestManager Instance
    {
        get
        {
            // Awake is an ordinary method here. The getter calls it on every access, and the
            // static flag lets its body run only once.
            m_Instance.Awake();
            return m_Instance;
        }
    }

    static bool m_bAwaked = false;
    void Awake()
    {
        if (!m_bAwaked)
        {
            ServicePointManager.ServerCertificateValidationCallback =
            (sender, certificate, chain, ssl) =>
            {
                // Installs a process-wide ServicePointManager callback that accepts a server
                // certificate only when there are no SSL policy errors.
                return ssl == SslPolicyErrors.None;
            };
            m_bAwaked = true;
        }
    }
    void OnDestroy()
    {
        Dispose();
    }    

    void OnDisable()
    {
    }

    public void Dispose()
    {
        // Closes every queued request without calling its callback and empties the queue.
        foreach (CWebRequest request in m_requestList)
        {
            request.Close();
        }

        m_requestList.Clear();
    }

    private static byte[] m_httpEncryptHeader = new byte[] { 0x00, 0x00, 0x00, 0x00 };

    private static byte[] m_httpEncryptBody = new byte[] { 0x00, 0x00, 0x00, 0x00,
                                                           0x00, 0x00, 0x00, 0x00,
                                                           0x00, 0x00, 0x00, 0x00,
                                                           0x00, 0x00, 0x00, 0x00 };

    /// <summary>
    /// XORs bData from istart up to but not including iend with encrypt, cycling through the key
    /// from iidx and wrapping to 0 at its end. With a 16-byte key and iidx 14, the bytes use key
    /// indices 14, 15, 0, 1 and so on.
    /// </summary>
    private static void _Encrypt(byte[] bData, int istart, int iend, byte[] encrypt, int iidx)
    {
        while (istart < iend)
        {
            bData[istart] ^= encrypt[iidx];
            ++iidx; ++istart;
            if (iidx >= encrypt.Length)
                iidx = 0;
        }
    }

    /// <summary>
    /// Uppercase hex, two characters per byte; null gives an empty string.
    /// </summary>
    private static string _HexString(byte[] bdata)
    {
        string szResult = string.Empty; ;
        if (bdata != null)
        {
            StringBuilder aTemp = new StringBuilder();
            for (int i = 0; i < bdata.Length; ++i)
            {
                aTemp.Append(bdata[i].ToString("X2"));
            }
            szResult = aTemp.ToString();
        }
        return szResult;
    }

    /// <summary>
    /// Layout before hex encoding: a 2-byte key (low byte first), a 16-byte MD5 of the encrypted
    /// body, then the body XORed with the body key starting at the key offset. The 18-byte header
    /// is then XORed with the header key. Hex doubles the size, so a 10-byte body becomes 28 bytes
    /// and then 56 ASCII characters.
    /// </summary>
    public static void EncryptPostData(ref byte[] postData)
    {
        int extraHeaderLen = 2 + 16;
        int len = postData.Length;
        byte[] bNewData = new byte[len + extraHeaderLen];

        Array.Copy(postData, 0, bNewData, extraHeaderLen, len);

        System.Random rnd = new System.Random();
        // The key is a random start offset from 0 to 15 into the body key, so the high byte
        // written next is always 0.
        int key = rnd.Next(m_httpEncryptBody.Length);
        bNewData[0] = (byte)(key & 0xFF);
        bNewData[1] = (byte)(key >> 8);

        _Encrypt(bNewData, extraHeaderLen, bNewData.Length, m_httpEncryptBody, key);

        MD5 md5 = MD5.Create();
        // The checksum covers the body after it has been encrypted, not the plain data.
        byte[] md5Ret = md5.ComputeHash(bNewData, extraHeaderLen, bNewData.Length - extraHeaderLen);

        Array.Copy(md5Ret, 0, bNewData, 2, 16);

        _Encrypt(bNewData, 0, extraHeaderLen, m_httpEncryptHeader, 0);

        Array.Resize(ref postData, bNewData.Length);
        Array.Copy(bNewData, postData, bNewData.Length);
        string HexData = _HexString(postData);
        postData = System.Text.Encoding.ASCII.GetBytes(HexData);
    }

    public void Update()
    {
        // Finished and timed-out requests are gathered first because m_requestList can't be
        // modified while it is being enumerated.
        List<CWebRequest> list = new List<CWebRequest>();
        foreach (CWebRequest request in m_requestList)
        {
            if (request.isDone)
            {
                list.Add(request);
            }
            else if (request.fTimepassed > m_fTimeout)
            {
                // A timed-out request is disposed but still gets its callback, with a response
                // built from it.
                request.Dispose();
                list.Add(request);
            }
        }

        foreach (CWebRequest request in list)
        {
            CWebResponse response = new CWebResponse(request);

            // debug log
            _DebugLog(request, response);

            // A throwing callback is written to the console and doesn't stop the other completions
            // in this pass.
            try
            {
                if (request.fnCallBack != null)
                    request.fnCallBack(response);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
            }

            m_requestList.Remove(request);

            response.Dispose();
            request.Close();
            response = null;
        }
    }

    private void _Request(CWebRequest request)
    {
        // With isAsyncMode false, or a null request, nothing is queued, so Update never reports
        // that request.
        if (isAsyncMode && request != null)
        {
            m_requestList.Add(request);
        }
    }

    public static void Request(CWebRequest request)
    {
        CWebRequestManager.Instance._Request(request);
    }

    public static void Request(string sURL)
    {
        Request(sURL, null, null);
    }

    public static void Request(string sURL, Dictionary<string, string> sParams)
    {
        Request(sURL, sParams, null);
    }

    public static void Request(string sURL, Dictionary<string, string> sParams, Action<CWebResponse> fnCallBack)
    {
        // The dictionary overloads default to POST, with no callback or custom info unless given.
        Request(sURL, sParams, fnCallBack, "POST");
    }

    public static void Request(string sURL, Dictionary<string, string> sParams, Action<CWebResponse> fnCallBack, string sMethod)
    {
        CWebRequest reqest = new CWebRequest(sURL, sParams, fnCallBack, sMethod, null);
        Request(reqest);
    }

    public static void Request(string sURL, Dictionary<string, string> sParams, Action<CWebResponse> fnCallBack, string sMethod, object[] sCustomInfos, params object[] options)
    {
        CWebRequest reqest = new CWebRequest(sURL, sParams, fnCallBack, sMethod, sCustomInfos, options);
        Request(reqest);
    }

    public static void Request(string sURL, byte[] postData, Action<CWebResponse> fnCallBack, object[] sCustomInfos, params object[] options)
    {
        CWebRequest reqest = new CWebRequest(sURL, postData, fnCallBack, sCustomInfos, options);
        Request(reqest);
    }

    public static void _DebugLog(CWebRequest request, CWebResponse response)
    {
    }


}
