// Stands in for UnityEngine.SocialPlatforms. Plain stand-in: the local user that a sign-in answers with.
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        bool authenticated { get; }
    }
}
