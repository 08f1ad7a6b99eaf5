/*
 * A drop setting that can clone itself and report its eDropType.
 */
namespace Game
{
    using GLib;
    using GLib.Network;
    using System;

    public interface IDropSetting
    {
        IDropSetting Clone();
        eDropType Type();
    }
}
