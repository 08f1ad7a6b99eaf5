// Stand-in for the Photon client library (ExitGames.Client.Photon): the game only names the namespace
// (`using ExitGames.Client.Photon;` in 003_Assets/src/Assets/Script/Game/Logic/Localize.cs) and uses none of its types.
namespace ExitGames.Client.Photon
{
}
