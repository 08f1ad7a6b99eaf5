using UnityEngine;

// Parsed .bsc action data of all characters (take clip, hit/sound/SFX/camera-shake/hold frames per action name),
// read once from the Resources text file BscFileName; AddAnimationEvent turns an action's frames into
// animation events of its "<action>_event" clip, handled by AnimationHandler.OnAnimationEvent.
public static class AnimationData
{
    public const string BscFileName = "Bsc/AnimationData";

    public static BscDataParser mBSCData = null;

    // the data is there for whatever reads it first (the battle's preload reads mBSCData before any loader ran)
    static AnimationData()
    {
        Initial();
    }

    public static void Initial()
    {
        if( mBSCData != null )
        {
            return;
        }

        mBSCData = new BscDataParser();
        mBSCData.ParseFromFile( BscFileName );
    }

    public static void AddAnimationEvent( BscFullData fullData, Animation animation )
    {
        AnimationClip eventClip = animation[ fullData.mActionName + "_event" ].clip;

        // bsc frames count in the frames of the take clip
        AnimationState take = animation[ fullData.TakeName ];
        float frameRate = ( take != null && take.clip != null ) ? take.clip.frameRate : eventClip.frameRate;

        foreach( BscData data in fullData.mDataList )
        {
            if( data.mDataType == BscDataType.Take )
            {
                continue;
            }

            foreach( BscFrameData frame in data.mFrameDataList )
            {
                AnimationEvent evt = new AnimationEvent();
                evt.functionName = "OnAnimationEvent";
                evt.intParameter = (int)data.mDataType;
                evt.stringParameter = frame.Serialize();
                evt.time = frame.Frame / frameRate;
                eventClip.AddEvent( evt );
            }
        }
    }
}
