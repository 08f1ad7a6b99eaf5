// 命名空間 MsgCommon：AppStore 以 using 引用，目前不含任何型別
namespace MsgCommon
{
}
