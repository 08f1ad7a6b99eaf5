/*
 * Turns text made of nested brace blocks into BscFullData objects, keyed by action name in
 * mFullDataList. ParseFromFile loads a TextAsset through Resources and passes its text to Parse.
 * Parse calls _ParseOneFullData once for each `name = { ... }` block. That method walks each `type
 * = { {...}, {...} }` entry with _ParseOneData, which cuts the body into brace groups in
 * mTempFrameDataStringList and turns each `key=value` group into a BscFrameData. The helpers pass
 * work through the fields mTempFullData, mTempData and that list rather than through return
 * values, so one instance can run only one parse at a time.
 */
using System.Collections.Generic;
using System;

public class BscDataParser
{
    /// <summary>
    /// Compares the trimmed text case-sensitively with fixed keywords. Anything else, such as "Hit"
    /// or an empty string, yields BscDataType.None, and _ParseOneData treats None as failure.
    /// </summary>
    private BscDataType _ParseType( string typeText ) // Convert string to BscDataType.
    {
        string text = typeText.Trim();
        BscDataType type = BscDataType.None;

        if( text == "hit" )
        {
            type = BscDataType.Hit;
        }
        else if( text == "sound" )
        {
            type = BscDataType.Sound;
        }
        else if( text == "SFX" )
        {
            type = BscDataType.SFX;
        }
        else if( text == "camera_shake" )
        {
            type = BscDataType.CameraShake;
        }
        else if( text == "hold" )
        {
            type = BscDataType.Hold;
        }
        else if( text == "hold_end" )
        {
            type = BscDataType.HoldEnd;
        }
        else if( text == "take" )
        {
            type = BscDataType.Take;
        }

        return type;
    }

    // Parse frame data variable between { and }.
    private bool _ParseFrameDataStartAndEndIndex( string text, int stIndex, ref int dataStIndex, ref int dataEdIndex )
    {
        // Finds the first '{' at or after stIndex, then counts brace depth until it returns to
        // zero. For "x = { {a}, {b} }" dataEdIndex lands on the final brace, not on the brace that
        // closes {a}.
        dataStIndex = text.IndexOf( '{', stIndex );

        if( dataStIndex < 0 )
        {
            UnityEngine.Debug.Log( "ERROR:Parser can't get frame data start" );
            return false;
        }

        bool bFind = false;
        int curlyBracketScope = 0;

        dataEdIndex = dataStIndex;
        while( dataEdIndex < text.Length )
        {
            if( text[dataEdIndex] == '{' )
            {
                curlyBracketScope++;
            }
            else if( text[dataEdIndex] == '}' )
            {
                curlyBracketScope--;
                if( curlyBracketScope <= 0 )
                {
                    bFind = true;
                    break;
                }
            }

            dataEdIndex++;
        }

        // On failure dataEdIndex ends at text.Length; _ParseOneData returns false before reading
        // it.
        if( bFind == false )
        {
            UnityEngine.Debug.Log( "ERROR:Parser can't get frame data end" );
        }

        return bFind;
    }

    // Parse frame data text to String List.
    private bool _ParseFrameDataStringToList( string text, int stIndex, int edIndex )
    {
        // The indexes lie just inside the outer braces. An empty body "{}" or a one-character body
        // therefore gives edIndex <= stIndex, and the whole type entry fails.
        if( edIndex <= stIndex )
        {
            return false;
        }

        // _ParseOneData reads this shared list right after this call, so clearing it here drops
        // the groups left from the previous entry.
        mTempFrameDataStringList.Clear();

        bool bFrameDataStart = false;
        bool bFrameDataEnd = false;
        int curlyBracketScope = 0;
        // A group's text starts just past the last top-level comma, or at stIndex for the first
        // group. Leading whitespace is trimmed, and the text runs up to the group's closing brace.
        int curFrameStIndex = stIndex;

        for( int i = stIndex; i <= edIndex; i++ )
        {
            if( text[i] == '{' )
            {
                bFrameDataStart = true;
                curlyBracketScope++;
            }
            else if( text[i] == '}' )
            {
                curlyBracketScope--;
                // Only a brace that brings depth back to zero closes a group, so nested braces
                // stay inside one string.
                if( curlyBracketScope == 0 && bFrameDataStart == true )
                {
                    // Add frame data string
                    if( bFrameDataEnd == false )
                    {
                        mTempFrameDataStringList.Add( text.Substring( curFrameStIndex, i - curFrameStIndex + 1 ).Trim() );
                        bFrameDataEnd = true;
                    }
                }
            }
            else if( text[i] == ',' )
            {
                // Every comma re-arms adding, but only a comma at depth zero moves the group
                // start; commas inside a group leave it in place.
                bFrameDataEnd = false;
                if( curlyBracketScope == 0 )
                {
                    curFrameStIndex = i + 1;
                }
            }
        }

        return true;
    }

    private void _ParseFrameData( string text )
    {
        // The group arrives trimmed, with a brace at each end, so "{frame=10, IP1=200}" becomes
        // "frame=10, IP1=200".
        string frameDataString = text.Substring( 1, text.Length - 2 ); // Remove " { " and " } ".

        // Splitting on every comma and then on '=' means no value may contain either character. An
        // empty group "{}" leaves the piece "", which has no '=' and raises FormatException; Parse
        // logs it and rethrows.
        string[] commaSplittedStr = frameDataString.Split( ',' );

        BscFrameData data = new BscFrameData();

        bool bError = false;
        foreach( var commaSplitted in commaSplittedStr )
        {
            var tmp = commaSplitted.Split( '=' );
            if( tmp.Length != 2 )
            {
                UnityEngine.Debug.Log( "Split error" );
                bError = true;
                throw new System.FormatException( "Split error" );
            }

            // A failed key stops this group and drops its whole BscFrameData, but _ParseOneData
            // still goes on to the remaining groups.
            if( _ParseFrameData( tmp[0].Trim(), tmp[1].Trim(), data ) == false )
            {
                UnityEngine.Debug.Log( "Parse frame data error" );
                bError = true;
                break;
            }
        }

        if( bError == false )
        {
            // Frames are appended to the shared mTempData, the entry that _ParseOneFullData is
            // filling.
            mTempData.mFrameDataList.Add( data );
        }
    }

    // Parse [ IfValue = value ].
    // 현재 BSC파일 포맷에 이상이 생길 경우 Exception이 던져질 수 있음.
    // ex. frame = 10 : {IP1=200, FP2=300}    <- 아랫줄의 FP2=300이 (FPa=300)으로 되어있을 경우 예외 던짐.
    //     frame = 24 : {}

    private bool _ParseFrameDataIntValue( string strVar, string strValue, BscFrameData data )
    {
        int num = System.Int32.Parse( strVar.Substring( 2 ) ); // 우선 FP,SP,IP가 적용되어 있다하고 Converting.
        int value = System.Int32.Parse( strValue );

        // Only slots 1 to 5 exist. For example, "IP6" gives num 6, returns false and drops the
        // whole frame group.
        if( num <= 0 || num > 5 )
        {
            return false;
        }

        switch( num )
        {
        case 1:
            data.IP1 = value;
            break;
        case 2:
            data.IP2 = value;
            break;
        case 3:
            data.IP3 = value;
            break;
        case 4:
            data.IP4 = value;
            break;
        case 5:
            data.IP5 = value;
            break;
        }

        return true;
    }

    private bool _ParseFrameDataFloatValue( string strVar, string strValue, BscFrameData data )
    {
        // Slots follow the same digit-after-prefix rule as the int version. Single.Parse reads the
        // value with the current culture's decimal separator.
        int num = System.Int32.Parse( strVar.Substring( 2 ) );
        float value = System.Single.Parse( strValue );

        if( num <= 0 || num > 5 )
        {
            return false;
        }

        switch( num )
        {
        case 1:
            data.FP1 = value;
            break;
        case 2:
            data.FP2 = value;
            break;
        case 3:
            data.FP3 = value;
            break;
        case 4:
            data.FP4 = value;
            break;
        case 5:
            data.FP5 = value;
            break;
        }

        return true;
    }

    private bool _ParseFrameDataStringValue( string strVar, string strValue, BscFrameData data )
    {
        int num = System.Int32.Parse( strVar.Substring( 2 ) );
        // Drops the value's first and last characters, which hold its delimiters. A value of
        // "clip" with one delimiter on each side yields clip.
        string value = strValue.Substring( 1, strValue.Length - 2 );

        if( num <= 0 || num > 5 )
        {
            UnityEngine.Debug.Log( "ERROR:" + num );
            return false;
        }

        switch( num )
        {
        case 1:
            data.SP1 = value;
            break;
        case 2:
            data.SP2 = value;
            break;
        case 3:
            data.SP3 = value;
            break;
        case 4:
            data.SP4 = value;
            break;
        case 5:
            data.SP5 = value;
            break;
        }

        return true;
    }

    private bool _ParseFrameData( string strVar, string strValue, BscFrameData data )
    {
        // A key that is not "frame" and has no IP, FP or SP prefix falls through with true, so
        // unknown keys are ignored rather than failing the group.
        bool bSuccess = true;

        if( strVar == "frame" )
        {
            // A frame value that is not a number is caught here. Frame keeps its earlier value,
            // and the key still counts as a success.
            try
            {
                float num = System.Single.Parse( strValue );
                data.Frame = num;
                bSuccess = true;
            }
            // 원인미상의 try-catch 사용
            catch
            {
                UnityEngine.Debug.Log( "TEST" );
            }
        }
        else if( strVar.Substring( 0, 2 ) == "IP" )
        {
            bSuccess = _ParseFrameDataIntValue( strVar, strValue, data );
            if( bSuccess == false )
            {
                UnityEngine.Debug.Log( "Parse int error" );
            }
        }
        else if( strVar.Substring( 0, 2 ) == "FP" )
        {
            bSuccess = _ParseFrameDataFloatValue( strVar, strValue, data );
            if( bSuccess == false )
            {
                UnityEngine.Debug.Log( "Parse float error" );
            }
        }
        else if( strVar.Substring( 0, 2 ) == "SP" )
        {
            bSuccess = _ParseFrameDataStringValue( strVar, strValue, data );
            if( bSuccess == false )
            {
                UnityEngine.Debug.Log( "Parse str error" );
            }
        }

        return bSuccess;
    }

    // Parse [ Type = { num = (...), ... } ].
    private bool _ParseOneData( string text, int stIndex, ref int edIndex )
    {
        // Find '=' character.
        int equalIndex = text.IndexOf( '=', stIndex );
        if( equalIndex < 0 )
        {
            UnityEngine.Debug.Log( "ERROR:Parser can't get a equal In " + stIndex + "at _ParseOneData" );
            return false;
        }

        // Get type text and Convert to BscDataType.
        string typeText = text.Substring( stIndex, equalIndex - stIndex );
        // The type text runs from stIndex, just past the previous entry's closing brace, up to the
        // '=', with only whitespace trimmed. Entries must therefore be separated by whitespace
        // alone; ", sound" would not match any keyword.
        BscDataType dataType = _ParseType( typeText );
        if( dataType == BscDataType.None )
        {
            UnityEngine.Debug.LogError( "ERROR:Parser can't get data type In " + stIndex + "at _ParseOneData" );
            return false;
        }
        // Stored on mTempData, which the caller created fresh before this call and adds to the
        // action after it succeeds.
        mTempData.mDataType = dataType;

        // Find frame data start and end index.
        int dataStIndex = 0;
        int dataEdIndex = 0;

        if( _ParseFrameDataStartAndEndIndex( text, equalIndex + 1, ref dataStIndex, ref dataEdIndex ) == false )
        {
            return false;
        }
        // edIndex is the type block's closing brace; _ParseOneFullData resumes one character after
        // it.
        edIndex = dataEdIndex;

        // Get frame data string.        
        if( _ParseFrameDataStringToList( text, dataStIndex + 1, dataEdIndex - 1 ) == false )
        {
            return false;
        }

        // Parse frame each data.
        foreach( var frameDataStr in mTempFrameDataStringList )
        {
            // Groups that fail are skipped inside _ParseFrameData, so this entry still succeeds,
            // just with fewer frames.
            _ParseFrameData( frameDataStr );
        }

        return true;
    }

    /// <summary>
    /// Scans from stIndex for the first '{' and stores its position in tagStIndex. It returns true
    /// only when it finds the matching '}', stored in tafEdIndex. For "Run = { hit = {...} }" it
    /// returns the outer pair.
    /// </summary>
    private bool _FindScopeEnd( string text, int stIndex, ref int tagStIndex, ref int tafEdIndex )
    {
        bool bFind = false;
        bool bLoopEnd = false;
        int findStrIndex = stIndex;
        int curlyBracketScope = 0;

        while( findStrIndex < text.Length )
        {
            if( text[findStrIndex] == '{' )
            {
                if( curlyBracketScope == 0 && bFind == false )
                {
                    tagStIndex = findStrIndex;
                }
                bFind = true;
                curlyBracketScope++;
            }
            else if( text[findStrIndex] == '}' )
            {
                curlyBracketScope--;

                if( curlyBracketScope == 0 && bFind == true )
                {
                    tafEdIndex = findStrIndex;
                    bLoopEnd = true;
                    break;
                }
            }
            findStrIndex++;
        }

        return bLoopEnd;
    }
    
    private bool _ParseOneFullData( string text, int stIndex, ref int edIndex )
    {
        // Everything from stIndex to the first '=' is the action name; after trimming, Parse uses
        // it as the dictionary key.
        int equalIndex = text.IndexOf( '=', stIndex );

        if( equalIndex < 0 )
        {
            UnityEngine.Debug.LogError( "ERROR:Parser can't get a equal In " + stIndex + "at _ParseOneFullData." );
            return false;
        }

        bool bSuccess = true;

        mTempFullData = new BscFullData();
        mTempFullData.mActionName = text.Substring( stIndex, equalIndex - stIndex ).Trim();

        int tagStIndex = 0;
        int tagEdIndex = 0;
        if( _FindScopeEnd( text, equalIndex + 1, ref tagStIndex, ref tagEdIndex ) == false )
        {
            UnityEngine.Debug.LogError( "ERROR:Parser can't get scopeEnd In " + stIndex + "at _ParseFullData." );
            return false;
        }
        edIndex = tagEdIndex;

        mTempData = new BscData();

        // Scanning covers the range from just inside the action's opening brace to its closing
        // brace at tagEdIndex.
        int curDataStIndex = tagStIndex + 1;
        int oneDataEdIndex = 0;

        do
        {
            bool bNextDataExist = false;

            // End...?
            for( int i = curDataStIndex; i < tagEdIndex; i++ )
            {
                // The loop ends when only whitespace or closing braces remain. A trailing newline
                // or an empty action "{ }" therefore ends it without error, and an empty action
                // keeps an empty mDataList.
                if( text[i] != '\n' && text[i] != '}' && text[i] != '\r' && text[i] != ' ' && text[i] != '\t' )
                {
                    bNextDataExist = true;
                    break;
                }
            }

            if( bNextDataExist == false )
            {
                break;
            }
            // ~End

            mTempData = new BscData();

            // _ParseOneData fills the fresh mTempData through the shared field. The entry is added
            // only after success, and any failure aborts the rest of the action.
            if( _ParseOneData( text, curDataStIndex, ref oneDataEdIndex ) == false )
            {
                bSuccess = false;
                break;
            }

            mTempFullData.mDataList.Add( mTempData );
            curDataStIndex = oneDataEdIndex + 1;
        } while( curDataStIndex < tagEdIndex );

        return bSuccess;
    }

    // Check if there are more data to parse.
    private bool _HaveDataToParse( string text, int stIndex )
    {
        int i = stIndex;
        bool bHaveDataToParse = false;

        while( i < text.Length )
        {
            // Returns true if any character from stIndex onward is not a space, tab, CR, LF or
            // NUL; Parse uses this to stop at trailing blank text.
            if( text[i] != '\n' && text[i] != ' ' && text[i] != '\0' && text[i] != '\r' && text[i] != '\t' )
            {
                bHaveDataToParse = true;
            }
            i++;
        }

        return bHaveDataToParse;
    }

    public bool Parse( string text )
    {
        bool bSuccess = true;
        int curDataStIndex = 0;
        int throwawayDataEdIndex = 0; // Throw-away.

        // BscFullDataIndex numbers action blocks from 1 within this call and appears only in log
        // messages.
        FileErrorLog.BscFullDataIndex = 1;

        // Only m_DataList is cleared; mFullDataList is not. Actions from earlier Parse calls
        // therefore remain, and a name repeated from another file is reported as a duplicate.
        m_DataList.Clear();

        try
        {
            while( curDataStIndex < text.Length )
            {
                if( _HaveDataToParse( text, curDataStIndex ) == false )
                {
                    break;
                }

                mTempFullData = new BscFullData();
                if( _ParseOneFullData( text, curDataStIndex, ref throwawayDataEdIndex ) == false )
                {
                    bSuccess = false;
                    UnityEngine.Debug.LogError( string.Format( "Parse BSC Failed! Text={0} at bsc number " + FileErrorLog.BscFullDataIndex + " in file " + FileErrorLog.CurrentBscFileName, text.Substring( curDataStIndex, throwawayDataEdIndex - curDataStIndex + 1 ) ) );
                    break;
                }
                // The next block starts one past this action's closing brace.
                curDataStIndex = throwawayDataEdIndex + 1;

                // Add parsed data
                try
                {
                    // Dictionary.Add throws ArgumentException on an existing key. The catch logs
                    // it and keeps the first entry, so later duplicates are discarded while
                    // parsing continues.
                    mFullDataList.Add( mTempFullData.mActionName, mTempFullData );
                }
                catch( ArgumentException )
                {
                    UnityEngine.Debug.LogError( "Duplicated key: " + mTempFullData.mActionName + " at bsc num " + FileErrorLog.BscFullDataIndex + " in file " + FileErrorLog.CurrentBscFileName );
                }
                // ~ Add parsed data

                FileErrorLog.BscFullDataIndex++;
            }
        }
        catch( System.FormatException ex )
        {
            // A FormatException from a malformed group or number is logged with the current
            // action's start offset and passed on; ParseFromFile turns it into false.
            UnityEngine.Debug.LogError( "(" + curDataStIndex + ") " + ex.Message );
            throw ex;
        }

        return bSuccess;
    }

    public bool ParseFromFile( string filename )
    {
        // Set first so that messages logged during Parse name this file.
        FileErrorLog.CurrentBscFileName = filename;

        // The name is a Resources path loaded as a TextAsset. A missing asset returns false
        // without touching mFullDataList.
        UnityEngine.TextAsset file = (UnityEngine.TextAsset)UnityEngine.Resources.Load( filename );

        if( file == null )
        {
            UnityEngine.Debug.Log( "File was not exist! ... " + filename );
            return false;
        }

        try
        {
            return Parse( file.text );
        }
        catch( System.FormatException )
        {
            UnityEngine.Debug.LogError( "The file is: " + filename );
            return false;
        }
    }

    /// <summary>
    /// These two fields hold the action and the type entry being built while the helper methods
    /// hand work to one another.
    /// </summary>
    private BscFullData mTempFullData;
    private BscData mTempData;

    /// <summary>
    /// Holds one type entry's brace groups between _ParseFrameDataStringToList and _ParseOneData.
    /// </summary>
    private List<string> mTempFrameDataStringList = new List<string>();
    public List<BscData> m_DataList = new List<BscData>();

    public Dictionary<string, BscFullData> mFullDataList = new Dictionary<string, BscFullData>();

    private ErrorLog FileErrorLog = new ErrorLog();
}
