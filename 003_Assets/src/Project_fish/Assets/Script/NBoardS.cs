// 命名空间 NBoardS (LoginPage.cs 以 "using NBoardS;" 引用)
namespace NBoardS
{
}
