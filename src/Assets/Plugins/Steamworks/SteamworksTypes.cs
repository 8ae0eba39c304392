/*
 * Plain value types and one enum that carry Steamworks results, avatar data and callback handles;
 * they hold no logic.
 */
using System;
using System.Runtime.InteropServices;

namespace Valve.Steamworks
{
    public struct AppProofOfPurchaseKeyResponse_t
    {
        public EResult m_eResult;
        public uint m_nAppID;
        /// <summary>
        /// Marshals as an inline array of 64 chars, so the key sits inside the struct instead of
        /// behind a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] m_rgchKey;
    }

    public struct AssociateWithClanResult_t
    {
        public EResult m_eResult;
    }

    public enum AudioPlayback_Status
    {
        /// <summary>
        /// Values count up from zero in declaration order, so reordering members changes their
        /// numbers.
        /// </summary>
        AudioPlayback_Undefined,
        AudioPlayback_Playing,
        AudioPlayback_Paused,
        AudioPlayback_Idle,
    }

    public struct AvatarImageLoaded_t
    {
        public ulong m_steamID;
        public int m_iImage;
        public int m_iWide;
        public int m_iTall;
    }

    public struct CCallResult
    {
        public ulong m_hAPICall;
        public IntPtr m_pObj;
        public IntPtr m_Func;
    }

    public struct CCallback
    {
        public IntPtr m_pObj;
        public IntPtr m_Func;
    }

    public struct CCallbackBase
    {
        public byte m_nCallbackFlags;
        public int m_iCallback;
    }
}
