// 命名空间 monsterBuff (MainSceneLogic.cs 以 "using monsterBuff;" 引用)
namespace monsterBuff
{
}
