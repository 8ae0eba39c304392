// Stand-in for the GameAnalytics Unity SDK (GA), written for this project: error submission is off here.
namespace GA
{
    public static class API
    {
        public static class Debugging
        {
            public static bool SubmitErrors = false;

            public static void HandleLog(string condition, string stackTrace, UnityEngine.LogType type)
            {
            }
        }
    }
}
