// 命名空间 Misc (CAccount.cs, CAccountImp.cs, LoginTest.cs 以 "using M = Misc;" 引用, 其中没有用到任何成员)
namespace Misc
{
}
