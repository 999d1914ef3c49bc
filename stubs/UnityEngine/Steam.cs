// Stand-in for Steamworks.NET's SteamManager and SteamUserStats (no Steam client is available here): Steam never
// initializes, and no stats or achievements are requested or stored.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => false;
}

namespace Steamworks
{
    public static class SteamUserStats
    {
        public static bool RequestCurrentStats() => false;
        public static bool SetAchievement(string pchName) => false;
        public static bool StoreStats() => false;
    }
}
