// 命名空间 Game.Login (ServerMsgReciver.cs 以 "using Game.Login;" 引用)
namespace Game.Login
{
}
