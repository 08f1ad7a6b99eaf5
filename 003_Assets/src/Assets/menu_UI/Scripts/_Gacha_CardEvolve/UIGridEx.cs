using UnityEngine;

// 預製物件上掛的格狀排列元件（CardReveal 的星等、DamageBoard 的傷害數字），沿用 UIGrid 的排列
public class UIGridEx : UIGrid
{
}
