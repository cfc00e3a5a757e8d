// Stands in for GooglePlayGames.BasicApi and GooglePlayGames.BasicApi.SavedGame. Plain stand-in: the sign-in
// answer that PlayGamesPlatform.Authenticate gives; the SavedGame namespace holds a placeholder type only
// (src imports it, but its saved games go through the AndroidNative GooglePlaySavedGamesManager stand-in).
namespace GooglePlayGames.BasicApi
{
    public enum SignInStatus { Success, Canceled }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public static class SavedGamePlaceholder { }
}
