// Stand-in for UnityEngine.Analytics.AnalyticsResult (Unity Analytics), for running the game without Unity.
namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }
}
