// Plain stand-in for Steamworks.NET's value types the game uses: AppId_t, EResult and the callback
// structs SteamWrapper registers for, with the fields it reads.
namespace Steamworks
{
    public struct AppId_t
    {
        public static readonly AppId_t Invalid = new AppId_t(0);

        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }

    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
        k_EResultInvalidParam = 8
    }

    /// <summary>Answer to SteamUserStats.RequestCurrentStats.</summary>
    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    /// <summary>Answer to SteamUserStats.StoreStats.</summary>
    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    /// <summary>
    /// Sent after StoreStats for each achievement unlocked since the last store; a max progress of 0
    /// means an unlock rather than progress.
    /// </summary>
    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    /// <summary>Sent when a DLC becomes installed.</summary>
    public struct DlcInstalled_t
    {
        public AppId_t m_nAppID;
    }
}
