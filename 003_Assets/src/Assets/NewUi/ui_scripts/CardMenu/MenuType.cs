// 卡片子選單的頁面索引（卡片頁 UIPageManager.Pages 的位置；UIManager 以 3 開販賣頁、4 開訓練頁）
public enum MenuType
{
	CARD_GROUP = 0,
	CARD_RANKUP = 1,
	CARD_SPACE = 2,
	CARD_SALE = 3,
	CARD_TRAINING = 4
}
