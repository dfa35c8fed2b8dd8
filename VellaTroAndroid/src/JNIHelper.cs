using System;

namespace VellaTro
{
    /// <summary>
    /// What the Android activity hands the shared app: the JNI environment, the SDK level and the
    /// storage permission calls.
    /// </summary>
    public static class JNIHelper
    {
        public static IntPtr currentEnv;

        public static int SDK_INT;

        public static Action ShowStoragePermissionSettingsAction;

        public static Func<bool> CheckStoragePermissionAction;
    }
}
