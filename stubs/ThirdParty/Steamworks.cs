// Stand-in for Valve's Steamworks.NET interop (SteamAPIInterop, EResult), written for this project: no Steam client runs here.
namespace Valve.Steamworks
{
    public static class SteamAPIInterop
    {
        /// <summary>
        /// Always reports failure, as the real call does when no Steam client runs.
        /// </summary>
        public static bool SteamAPI_Init()
        {
            return false;
        }
    }

    // The game's Steam callback structs hold one; no code reads its values.
    public enum EResult
    {
    }
}
