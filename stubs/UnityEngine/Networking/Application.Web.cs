// Stand-in for the Unity engine (web): Application.internetReachability and NetworkReachability.
namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static partial class Application
    {
        /// <summary>Reachable by default; the host or a test sets NotReachable to run the no-connection path.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    }
}
