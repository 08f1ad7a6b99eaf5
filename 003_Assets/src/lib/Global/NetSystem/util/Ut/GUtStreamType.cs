/*
 * GUt message contract plus stream constants: stream kinds with 0 marking an invalid stream, type
 * tags for values written to a stream, and the stream's length and size limits.
 */
namespace GLib
{
 	public interface GUtMsg
	{
		string MsgName { get; }
        string ActionUrl { get; }
		///GUt消息必須要有名字和Url，Url是訊息傳送時HTTP request path。
		bool Serialize(GUtJsSerializer serial); 
        ///將該訊息轉換成Http訊息中的Json資料，丟進serial中
	}

    // GUt串流
    public static class GUtStreamType
    {
      
        // 串流型態
        public const int STREAM_INVALID = 0;
        public const int STREAM_MEMORY  = 1;
        public const int STREAM_STRING  = 2;
        public const int STREAM_CHARPTR = 3;
    }

    // 串流資料型態
    public enum GUtStreamDataType
    {
        GUTSTREAM_TYPE_INT = 0,
        GUTSTREAM_TYPE_LONGLONG = 1,
        GUTSTREAM_TYPE_FLOAT = 2,
        GUTSTREAM_TYPE_STR = 3,
        GUTSTREAM_TYPE_MSTM = 4,
        GUTSTREAM_TYPE_BYTES = 5,
        GUTSTREAM_TYPE_ENDMARK = 6,
    }

    // 串流定義
    public enum GUtStreamDefine
    {
        GUT_BS_DATAINFO_LEN = 3,
        GUT_BS_ENDMARK_LEN = 3,
        GUT_BS_DATA_LEN = 7,
        MaxStringSize = 262144,
        MaxStringSizeBitLen = 14,
        /// <summary>
        /// 2147483647 is 2^31 − 1, int.MaxValue, the most that fits in the 31 bits given next.
        /// </summary>
        MaxMemoryStreamBitSize = 2147483647,
        MaxMemoryStreamBitSizeBitLen = 31,
    }

}
