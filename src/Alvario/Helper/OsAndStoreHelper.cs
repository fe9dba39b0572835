namespace Alvario.Helper
{
    /// <summary>
    /// Names the operating system the game was built for and its store, as the promotion API
    /// expects them.
    /// </summary>
    public static class OsAndStoreHelper
    {
        /// <summary>
        /// "ios" in an iOS build, "android" in every other build.
        /// </summary>
        public static string OS
        {
            get
            {
#if UNITY_IOS
                return "ios";
#else
                return "android";
#endif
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
