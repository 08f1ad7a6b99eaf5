// The namespace the table rows once took their association helpers from; the rows are linked by StaticData.MakeAssociation.
namespace GLib.Association
{
}
