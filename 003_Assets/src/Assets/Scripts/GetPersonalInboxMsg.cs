using GLib;
using GLib.Network;

namespace Game
{
    // Mail system: ask for the player's inbox
    public class GetPersonalInboxMsg : GDsMsg, GUtMsg
    {
        public GetPersonalInboxMsg()
            : base(9, (int)MailSystemMsgID.GetPersonalInboxMsgID)
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GetPersonalInboxMsg();
        }

        public bool Serialize(GUtJsSerializer serial)
        {
            return true;
        }

        public string MsgName { get { return base.MsgName(); } }

        public string ActionUrl { get { return "mail/inbox"; } }
    }
}
