// 命名空间 Raldalor.Utility (OtherMenu.cs 以 "using Raldalor.Utility;" 引用)
namespace Raldalor.Utility
{
}
