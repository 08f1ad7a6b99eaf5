// Moment of a drop/open animation of a battle drop at which its SFX shows (index into CBattleDroppingMethod's SFX lists)
public enum OnAnimationSFXID
{
    START,
    INVOKE,
    FINISH,
}
