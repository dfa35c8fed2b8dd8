/*
 * Starts the Avalonia app and, while the app builder is configured, hands platform callbacks to
 * shared static hooks. JNIHelper gets the JNI handle, the SDK level and delegates to check and
 * request storage access, and App gets a delegate that opens the shop. These hooks are set before
 * base.CustomizeAppBuilder runs, so shared code can call them once the app is up. Storage handling
 * splits at Android 11 (API R): all-files access on newer systems, the WriteExternalStorage
 * runtime permission on older ones.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Avalonia;
using Avalonia.Android;
using Avalonia.Fonts.Inter;
using System;
using AndroidX.Core.Content;

namespace VellaTro.Android
{
    /// <summary>
    /// Listed configuration changes are handled by the activity itself instead of recreating it,
    /// and orientation stays portrait.
    /// </summary>
    [Activity(Label = "时光图书馆",
              Theme = "@style/MyTheme.NoActionBar",
              Icon = "@drawable/icon",
              MainLauncher = true,
              ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode,
              ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : AvaloniaMainActivity<App>
    {
        public static MainActivity MainActivityInstance { get; private set; }
        protected override AppBuilder CustomizeAppBuilder(AppBuilder builder)
        {
            JNIHelper.currentEnv = JNIEnv.Handle;

            JNIHelper.SDK_INT = (int)Build.VERSION.SdkInt;
            // The lambdas capture this activity instance, so shared code always calls back into
            // the activity that configured the builder.
            JNIHelper.ShowStoragePermissionSettingsAction = () => ShowStoragePermissionSettings();
            App.ShowShopDelegate = () => ShowShop();
            JNIHelper.CheckStoragePermissionAction = () => CheckStoragePermission();
            return base.CustomizeAppBuilder(builder)
                .WithInterFont();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Returns true on API R and later only when all-files access is granted; earlier, only
        /// when WriteExternalStorage is granted; any exception gives false.
        /// </summary>
        private bool CheckStoragePermission()
        {
            try
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
                {
                    return global::Android.OS.Environment.IsExternalStorageManager;
                }
                else
                {
                    return ContextCompat.CheckSelfPermission(this, global::Android.Manifest.Permission.WriteExternalStorage) == Permission.Granted;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public void ShowStoragePermissionSettings()
        {

            try
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
                {
                    // Already granted means nothing happens, so repeated calls are harmless.
                    if (!global::Android.OS.Environment.IsExternalStorageManager)
                    {
                        var intent = new global::Android.Content.Intent();
                        intent.SetAction(global::Android.Provider.Settings.ActionManageAppAllFilesAccessPermission);
                        // The package URI opens this app's own settings page rather than the
                        // general list.
                        var uri = global::Android.Net.Uri.FromParts("package", PackageName, null);
                        intent.SetData(uri);
                        this.StartActivity(intent);
                    }
                }
                else
                {
                    // Below API R the request is made only while external storage is mounted; 1000
                    // is the request code passed with it.
                    if ("mounted".Equals(global::Android.OS.Environment.ExternalStorageState))
                    {
                        RequestPermissions(PERMISSIONS_TO_REQUEST, 1000);
                    }
                }
            }
            catch (Exception ex)
            {
                // A device without this package's page gets the page that lists every app with
                // all-files access.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
                {
                    var intent = new global::Android.Content.Intent();
                    intent.SetAction(global::Android.Provider.Settings.ActionManageAllFilesAccessPermission);
                    this.StartActivity(intent);
                }
            }
        }
        /// <summary>
        /// Used only by the pre-R RequestPermissions call.
        /// </summary>
        private static readonly String[] PERMISSIONS_TO_REQUEST = new[] {
                    global::Android.Manifest.Permission.WriteExternalStorage
             };

        public void ShowShop()
        {
            string appUrl = "taobao://shop.m.taobao.com/shop/shop_index.htm?shop_id=000000000";
            var appContext = global::Android.App.Application.Context;
            var taobaoAppIntent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(appUrl));
            // NewTask is required because the intent starts from the application context, not from
            // an activity.
            taobaoAppIntent.AddFlags(global::Android.Content.ActivityFlags.NewTask);
            try
            {
                appContext.StartActivity(taobaoAppIntent);// 尝试打开淘宝app,如果未安装则抛出异常
            }
            catch (Exception e)
            {
                // Reached when launching the app scheme throws, so the shop opens in a browser
                // instead.
                var webIntent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse("https://shop.example/"));
                webIntent.AddFlags(global::Android.Content.ActivityFlags.NewTask);
                appContext.StartActivity(webIntent);
            }

        }
       
    }
}
