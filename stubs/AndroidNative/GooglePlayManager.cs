// Stands in for Stan's Assets GooglePlayManager and GooglePlayerTemplate (Google Play player info). Plain
// stand-in: the player is the local player of the GooglePlayGames stand-in while signed in, null otherwise.
using SA.Common.Pattern;
using GooglePlayGames;

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public GooglePlayerTemplate player
    {
        get {
            PlayGamesPlatform platform = PlayGamesPlatform.Instance;
            if (!platform.IsAuthenticated()) return null;
            return new GooglePlayerTemplate(platform.localUser.id, platform.localUser.userName);
        }
    }
}

public class GooglePlayerTemplate
{
    public string playerId { get; private set; }
    public string name { get; private set; }

    public GooglePlayerTemplate(string playerId, string name)
    {
        this.playerId = playerId;
        this.name = name;
    }
}
