// 新手教學的關卡索引（NewPlayerTeaching 的 stageIndex）：第四關轉蛋教學、第五關 GR 轉蛋教學
public static class TeachingTrack
{
	public const int Gacha = 3;
	public const int GRGacha = 4;
}
