// Stand-in for the Facebook Unity SDK's bundled MiniJSON (namespace Facebook.MiniJSON), which
// 003_Assets/src/CreatAccountPage.cs imports. Hands on to the MiniJSON stand-in (stubs/MiniJSON, global namespace MiniJSON).
namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return global::MiniJSON.Json.Deserialize(json);
        }

        public static string Serialize(object obj)
        {
            return global::MiniJSON.Json.Serialize(obj);
        }
    }
}
