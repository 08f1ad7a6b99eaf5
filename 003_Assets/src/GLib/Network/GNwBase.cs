/*
 * Constants for the network layer, namely packet types, listen queue size, buffer warning and
 * disconnect limits, packet sizes, serial number range and resend count.
 */
namespace GLib.Network
{
public class GNwBase
{
    //
    // packet type.
    //
    public const int PT_GUARANTEED_URGENT           = 0;
    public const int PT_GUARANTEED_ORDERED          = 1;
    public const int PT_GUARANTEED_NOT_ORDERED      = 2;
    public const int PT_TIME_CRITICAL               = 3;
    public const int PT_NOT_GUARANTEED              = 4;
    public const int PT_MOST_RECENT                 = 5;
    public const int PT_SYSTEM_PACKET               = 6;
    public const int PT_ACK                         = 7;
    public const int PT_DUMMY                       = 8;

    //
    // listen queue size
    //
    public const int ListenQueueSize                = 3;

    //
    // GNW stuff.
    //
    public const int GNW_OVER_BUFFER_WARNING = (1024 * 1000);
    public const int GNW_OVER_BUFFER_WARNING_INTERVAL = (5);
    public const int GNW_OVER_BUFFER_TIME_DISCONNECT = (120);

    //
    // packet const
    //
    public const int PACKET_ALLOCATE_SIZE_MAX = (1024 * 1000 * 5);
    public const int PACKET_DATA_SIZE_MIN     = (2048);
    /// <summary>
    /// Set 48 below PACKET_DATA_SIZE_MIN.
    /// </summary>
    public const int PACKET_DATA_SIZE_SAFE    = (2000);

    //
    // packet serial no
    //
    public const int MAXIMUM_SERIAL_NO = (65500+30);
    public const int PACKET_SERIAL_NO_BASE = (1);

    //
    // packet retransmit
    //
    public const int PACKET_DEFAULT_RESENT_COUNT = (5);

    public GNwBase()
	{
	}

}
}
