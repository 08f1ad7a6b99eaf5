// The namespace of GLib's game GUI helpers that PlayerSystem names; no GUI class of it is used.
namespace GLib.GGUI
{
}
