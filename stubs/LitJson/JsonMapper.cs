// Stand-in for LitJson (outside library). The game only imports the namespace (`using LitJson;` in
// CAccountImp.cs, Main.cs, CAccount.cs) and calls nothing from it; this empty class just makes the namespace exist.
namespace LitJson
{
    public static class JsonMapper
    {
    }
}
