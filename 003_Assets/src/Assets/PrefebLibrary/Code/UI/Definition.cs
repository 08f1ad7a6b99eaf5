// 命名空間 Definition：卡片選單、轉蛋與任務頁面以 using 引用，目前不含任何型別
namespace Definition
{
}
