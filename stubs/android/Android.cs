// Stand-ins of the Android API members the activity uses (Android.App, Android.Content,
// Android.Content.PM, Android.OS, Android.Net, Android.Provider, Android.Runtime, Android.Manifest,
// AndroidX.Core.Content), following the platform's rules on the stand-in Device.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : Context
    {
        public string PackageName => Device.PackageName;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            // Only records the request in Device.Log. Unlike Android, no dialog appears and no
            // result ever comes back to the activity.
            Device.Log.Add("requestPermissions " + string.Join(",", permissions) + " " + requestCode);
        }
    }

    /// <summary>What the system does to an activity: the host calls OnCreate through it.</summary>
    public class Instrumentation
    {
        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.PerformCreate(icicle);
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();

        internal override bool IsActivity => false;
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public abstract class Context
    {
        internal virtual bool IsActivity => true;

        /// <summary>Starts the app that takes the intent; only an activity may leave out NewTask.</summary>
        public void StartActivity(Intent intent)
        {
            if (!IsActivity && (intent.Flags & ActivityFlags.NewTask) == 0)
            {
                // This stub throws InvalidOperationException here, where Android raises
                // AndroidRuntimeException.
                throw new InvalidOperationException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            }
            // Only two kinds of intent find a handler here: VIEW with a URI scheme listed in
            // Device.AppSchemes, and the two all-files settings actions at API 30 or higher. Any
            // other intent throws ActivityNotFoundException, unlike on a device, where an
            // installed app that declares the action can take it.
            bool taken = intent.Action == Intent.ActionView
                ? intent.Data != null && Device.AppSchemes.Contains(intent.Data.Scheme)
                : (intent.Action == Android.Provider.Settings.ActionManageAppAllFilesAccessPermission
                    || intent.Action == Android.Provider.Settings.ActionManageAllFilesAccessPermission) && Device.SdkInt >= 30;
            if (!taken)
            {
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            }
            Device.Log.Add("startActivity " + intent);
        }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent()
        {
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        /// <summary>
        /// Gives the action, a space and the URI, unlike Android's Intent.toString, which wraps
        /// them as "Intent { act=... dat=... }".
        /// </summary>
        public override string ToString() => Action + " " + Data;
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
        UiMode = 0x200
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        R = 30
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)Device.SdkInt;
        }
    }

    public class Bundle
    {
    }

    public static class Environment
    {
        public static bool IsExternalStorageManager => Device.SdkInt >= 30
            ? Device.ExternalStorageManager
            : throw new MissingMethodException("isExternalStorageManager needs API 30");

        public static string ExternalStorageState => Device.ExternalStorageState;
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string text;

        private Uri(string scheme, string text)
        {
            Scheme = scheme;
            this.text = text;
        }

        public string Scheme { get; }

        public static Uri Parse(string uriString)
        {
            int colon = uriString.IndexOf(':');
            return new Uri(colon > 0 ? uriString.Substring(0, colon) : null, uriString);
        }

        public static Uri FromParts(string scheme, string ssp, string fragment)
        {
            return new Uri(scheme, scheme + ":" + System.Uri.EscapeDataString(ssp) + (fragment == null ? "" : "#" + System.Uri.EscapeDataString(fragment)));
        }

        public override string ToString() => text;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionManageAppAllFilesAccessPermission = "android.settings.MANAGE_APP_ALL_FILES_ACCESS_PERMISSION";
        public const string ActionManageAllFilesAccessPermission = "android.settings.MANAGE_ALL_FILES_ACCESS_PERMISSION";
    }
}

namespace Android.Runtime
{
    public static class JNIEnv
    {
        [ThreadStatic]
        private static IntPtr handle;

        /// <summary>This thread's environment pointer, made on first use.</summary>
        public static IntPtr Handle => handle != IntPtr.Zero ? handle : (handle = Marshal.AllocHGlobal(IntPtr.Size));
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            // Ignores the context and reads only Device.GrantedPermissions.
            return Android.Device.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
        }
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    /// <summary>Stand-in of the resource class an Android build generates.</summary>
    public class ResourceConstant
    {
    }
}
