// Namespace Utility: the teaching pages (ChangeGachaPage, RewardGold) import it with `using Utility;`; it holds no types yet
namespace Utility
{
}
