namespace Game
{
    // The login flow's stages as the login system names them; the values are the CCtStage.ESTAGE_* stage types
    public enum EGameStage
    {
        stNone = CCtStage.ESTAGE_UNSPECIFIED,
        stLogin = CCtStage.ESTAGE_LOGIN,
        stSelectServer = CCtStage.ESTAGE_SEL_SERVER,
        stSelectCharacter = CCtStage.ESTAGE_SEL_CHARACTER,
        stGameWorld = CCtStage.ESTAGE_GAME,
    }
}
