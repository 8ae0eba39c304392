// Stand-in for Valve's Steamworks.NET interop (SteamAPIInterop, EResult), written for this project: no Steam client runs here.
namespace Valve.Steamworks
{
    public static class SteamAPIInterop
    {
        public static bool SteamAPI_Init()
        {
            return false;
        }
    }

    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
        k_EResultNoConnection = 3,
    }
}
