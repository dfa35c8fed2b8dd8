// Stand-in of an Android device for the Android stand-ins below: its settings (SDK level, storage
// state, granted permissions, installed apps) and a record of what the app asked it to do.
using System.Collections.Generic;

namespace Android
{
    public static class Device
    {
        public static int SdkInt = 30;

        public static string PackageName = "com.vellatro.android";

        public static string ExternalStorageState = "mounted";

        /// <summary>All-files access granted to this package (API 30 and later).</summary>
        public static bool ExternalStorageManager;

        public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();

        /// <summary>URI schemes that an installed app opens: a browser takes http and https.</summary>
        public static readonly HashSet<string> AppSchemes = new HashSet<string> { "http", "https" };

        public static readonly List<string> Log = new List<string>();

        public static void Reset()
        {
            SdkInt = 30;
            ExternalStorageState = "mounted";
            ExternalStorageManager = false;
            GrantedPermissions.Clear();
            AppSchemes.Clear();
            AppSchemes.UnionWith(new[] { "http", "https" });
            Log.Clear();
        }
    }
}
