/*
 * In-memory cookie store shared by all callers and keyed by URL host, so cookies for every path
 * and port of a host are pooled. A host's cookies can be read back as a collection, a Cookie
 * header string or JSON. IsConnectedToInternet reports whether any network is reachable.
 */
using System;
using System.Collections.Generic;
using System.Net;

public class CWebCommon
{
    private static Dictionary<string, CookieCollection> m_mapCookies = new Dictionary<string, CookieCollection>();

    public static void ClearCookies()
    {
        m_mapCookies.Clear();
    }
    public static CookieCollection GetCookies(string url)
    {
        // new Uri throws on a relative or malformed URL.
        string host = new Uri(url).Host;
        if (m_mapCookies.ContainsKey(host))
            return m_mapCookies[host];

        return null;
    }

    public static string GetCookieHeader(string url)
    {
        CookieCollection cookies = GetCookies(url);
        if (cookies != null)
        {
            List<string> slist = new List<string>();
            foreach (Cookie cookie in cookies)
            {
                slist.Add(string.Format("{0}={1}", cookie.Name, cookie.Value));
            }

            // Joins as "name=value; name=value"; a host with no stored entry gives an empty
            // string.
            return string.Join("; ", slist.ToArray());
        }

        return string.Empty;
    }

    public static void SetCookies(string url, CookieCollection cookie)
    {
        if (cookie != null)
        {
            string host = new Uri(url).Host;
            if (m_mapCookies.ContainsKey(host))
            {
                // Later cookies for a known host are added into the stored collection. The first
                // collection passed for a host is stored by reference, so these adds also change
                // that caller's object.
                m_mapCookies[host].Add(cookie);
            }
            else
            {
                m_mapCookies[host] = cookie;
            }
        }
    }

    public static void DelCookies(string url)
    {
        string host = new Uri(url).Host;
        m_mapCookies.Remove(host);
    }

    /// <summary>
    /// Produces an array with one entry per host, each holding "host" and a "cookie" array of
    /// name/value objects.
    /// </summary>
    public static JSONObject CookesToJson()
    {
        JSONObject jsonArr = new JSONObject();

        foreach (KeyValuePair<string, CookieCollection> each in m_mapCookies)
        {
            JSONObject jsonItem = new JSONObject();
            jsonItem.AddField("host", each.Key);
            JSONObject jsonCookieArr = new JSONObject();
            foreach (Cookie cookie in each.Value)
            {
                JSONObject jsonCookieItem = new JSONObject();
                jsonCookieItem.AddField("name", cookie.Name);
                jsonCookieItem.AddField("value", cookie.Value);

                jsonCookieArr.Add(jsonCookieItem);
            }
            jsonItem.AddField("cookie", jsonCookieArr);

            jsonArr.Add(jsonItem);
        }

        return jsonArr;
    }

    public static string CookesToJson(CookieCollection cookies)
    {
        Dictionary<string, string> jsonValues = new Dictionary<string, string>();

        foreach (Cookie cookie in cookies)
        {
            // Values are URL-unescaped; a repeated name keeps the last value.
            jsonValues[cookie.Name] = UnityEngine.WWW.UnEscapeURL(cookie.Value);
        }

        return MiniJSON.Json.Serialize(jsonValues);
    }

    public static bool IsConnectedToInternet
    {
        // True whenever any network is available; it doesn't check that a given server answers.
        get { return UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable; }
    }
}
