/*
 * Thin wrappers that turn a message or a parameter string into bytes and pass them to
 * CWebService.Request with a callback.
 */
using System;
using GLib;
using GLib.Network;

public class CWebAPI
{
    public static void MsgTest(GDsMsg msg, Action<CWebServiceResult> fnCallback)
    {
        GDsVirAddress stSendTo = new GDsVirAddress();
        GUtMemoryStreamEx stStream = new GUtMemoryStreamEx(2048);
        // The address is written before the message, so the receiver reads them in that order.
        stSendTo.SerializeTo(stStream);
        msg.Serialize(stStream);

        CWebService.Request("region", stStream.GetBuffer(), fnCallback);
    }

    public static void SendRequest(string sUrl, string sParam, Action<CWebServiceResult> fnCallback)
    {
        // ASCII encoding turns any non-ASCII character into '?'.
        byte[] byParam = System.Text.Encoding.ASCII.GetBytes(sParam);
        CWebService.Request(sUrl, byParam, fnCallback);
    }
}
