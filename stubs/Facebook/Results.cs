// Stands in for the Facebook.Unity result types (IResult, IGraphResult, ILoginResult, IAppInviteResult and the
// callback delegates). Plain stand-in: one result class carries the answer the FB stand-in gives.
namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<in T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
        UnityEngine.Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IAppInviteResult : IResult { }

    class FacebookResult : IGraphResult, ILoginResult, IAppInviteResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public UnityEngine.Texture2D Texture { get; set; }
    }
}
