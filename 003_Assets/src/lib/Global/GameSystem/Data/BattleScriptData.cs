/// <summary>
/// Battle script entry kinds; Count, 8, is one past Take.
/// </summary>
public enum BscDataType
{
    None = 0,
    Hit = 1,
    Sound = 2, //放聲音
    SFX = 3,
    CameraShake = 4, //震動
    Hold = 5,
    HoldEnd = 6,
    Take = 7,
    Count = 8
}
