using UnityEngine;

namespace Alvario.Helper
{
    /// <summary>
    /// Names the device's operating system and its store, as the promotion API expects them.
    /// </summary>
    public static class OsAndStoreHelper
    {
        /// <summary>
        /// "ios" on iPhone and iPad, "android" everywhere else.
        /// </summary>
        public static string OS
        {
            get
            {
                return Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
            }
        }

        /// <summary>
        /// The store that belongs to OS.
        /// </summary>
        public static AppStoreObject AppStore
        {
            get
            {
                return new AppStoreObject(OS == "ios" ? "appstore" : "googleplay");
            }
        }
    }
}
