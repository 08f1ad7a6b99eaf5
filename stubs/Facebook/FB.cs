// Stand-in for the Facebook Unity SDK's FB API (FB, FBResult, FacebookDelegate, InitDelegate, Facebook.HttpMethod):
// only the members the game calls (003_Assets/src/Facebook.cs).
// A plain sign-in stand-in: nobody is logged in and nobody can sign in.
// - FB.Init calls its init callback at once (the SDK calls it once it is ready).
// - FB.IsLoggedIn is always false.
// - FB.Login, FB.API and FB.PublishInstall answer their callback (if any) with an FBResult whose Error says
//   nobody is logged in and whose Text is empty.

// Answer of a Facebook call: the response text, or an error.
public class FBResult
{
    private readonly string m_Text;
    private readonly string m_Error;

    public FBResult(string text, string error)
    {
        m_Text = text;
        m_Error = error;
    }

    public string Text { get { return m_Text; } }
    public string Error { get { return m_Error; } }
}

public delegate void FacebookDelegate(FBResult result);

public delegate void InitDelegate();

public sealed class FB
{
    private FB() { }

    internal const string NotLoggedInError = "Facebook: not logged in (nobody can sign in to Facebook here)";

    public static bool IsLoggedIn { get { return false; } }

    public static void Init(InitDelegate onInitComplete)
    {
        if (onInitComplete != null)
            onInitComplete();
    }

    public static void Login(string scope, FacebookDelegate callback)
    {
        UnityEngine.Debug.Log("FB.Login(" + scope + "): nobody can sign in");
        _AnswerNotLoggedIn(callback);
    }

    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, UnityEngine.WWWForm formData)
    {
        UnityEngine.Debug.Log("FB.API(" + query + ", " + method + "): not logged in");
        _AnswerNotLoggedIn(callback);
    }

    public static void PublishInstall(FacebookDelegate callback)
    {
        _AnswerNotLoggedIn(callback);
    }

    private static void _AnswerNotLoggedIn(FacebookDelegate callback)
    {
        if (callback != null)
            callback(new FBResult(string.Empty, NotLoggedInError));
    }
}

namespace Facebook
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }
}
