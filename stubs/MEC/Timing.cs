// Stands in for More Effective Coroutines (MEC): plain stand-in, a placeholder only. src imports the namespace
// (BelviriaAchievementMenu, BelviriaBlackmarketMenu) but calls nothing in it, so one type gives the namespace a body.
namespace MEC
{
    public class Timing { }
}
