// Stand-in for the Facebook Unity SDK's platform-loader types (Facebook.IFacebook, Facebook.CompiledFacebookLoader,
// Facebook.IOSFacebook, Facebook.FBComponentFactory): only what the game's
// 003_Assets/src/FacebookSDK/CSharpSDK/FB/Iphone/IOSFacebook.cs (which defines Facebook.IOSFacebookLoader) derives from
// and calls. No native Facebook library is loaded: the loader and the iOS implementation do nothing.
using UnityEngine;

namespace Facebook
{
    // A platform implementation of the Facebook API.
    public interface IFacebook
    {
    }

    // Base of the per-platform loaders: each names the implementation it loads.
    public abstract class CompiledFacebookLoader : MonoBehaviour
    {
        protected abstract IFacebook fb { get; }
    }

    // The iOS implementation: nothing native behind it.
    public class IOSFacebook : MonoBehaviour, IFacebook
    {
    }

    public static class FBComponentFactory
    {
        public const string GameObjectName = "UnityFacebookSDKPlugin";

        // The component T on the SDK's own GameObject (made, and kept across scene loads, the first time).
        public static T GetComponent<T>() where T : MonoBehaviour
        {
            GameObject go = GameObject.Find(GameObjectName);
            if (go == null)
            {
                go = new GameObject(GameObjectName);
                Object.DontDestroyOnLoad(go);
            }
            T component = go.GetComponent<T>();
            if (component == null)
                component = go.AddComponent<T>();
            return component;
        }
    }
}
