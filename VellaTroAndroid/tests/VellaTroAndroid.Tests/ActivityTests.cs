using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Android;
using Android.App;
using Avalonia.Controls;
using Avalonia.Interactivity;
using VellaTro.Android;
using Xunit;

namespace VellaTro.Tests
{
    // The host's part: MainActivity is created and started once, on one UI thread, as on a device.
    public class ActivityTests
    {
        /// <summary>
        /// The one entry the start is expected to log: on API 30 without all-files access, the
        /// app's failed storage check makes it open this settings page.
        /// </summary>
        private const string Settings = "startActivity android.settings.MANAGE_APP_ALL_FILES_ACCESS_PERMISSION package:com.vellatro.android";
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
        private static readonly List<string> StartLog;

        static ActivityTests()
        {
            Device.Reset();
            BlockingCollection<Action> queue = Work;
            new Thread(() =>
            {
                new Instrumentation().CallActivityOnCreate(new MainActivity(), null);
                foreach (Action work in queue.GetConsumingEnumerable())
                {
                    work();
                }
            }) { IsBackground = true }.Start();
            // The empty action runs only after CallActivityOnCreate has returned, so waiting for
            // it makes the copy below hold the whole start.
            OnUi(() => { });
            StartLog = new List<string>(Device.Log);
        }

        private static void OnUi(Action action)
        {
            using var done = new ManualResetEventSlim();
            Work.Add(() => { action(); done.Set(); });
            done.Wait();
        }

        private static void Given(int sdk, bool manager = false, bool granted = false, string storage = "mounted")
        {
            Device.Reset();
            Device.SdkInt = sdk;
            Device.ExternalStorageManager = manager;
            Device.ExternalStorageState = storage;
            if (granted)
            {
                Device.GrantedPermissions.Add(Manifest.Permission.WriteExternalStorage);
            }
        }

        [Fact]
        public void StartHandsOnDelegatesAndTheAppAsksForStorage()
        {
            Assert.Equal(new[] { Settings }, StartLog);
            Assert.IsType<App>(Avalonia.Application.Current);
            Assert.NotEqual(IntPtr.Zero, JNIHelper.currentEnv);
            Assert.Equal(30, JNIHelper.SDK_INT);
            Assert.NotNull(App.ShowShopDelegate);
        }

        [Theory]
        [InlineData(30, true, false, true)]
        [InlineData(30, false, true, false)]
        [InlineData(29, false, true, true)]
        [InlineData(29, true, false, false)]
        public void StorageCheckFollowsTheApiLevel(int sdk, bool manager, bool granted, bool expected)
        {
            Given(sdk, manager, granted);
            // API 30 and later answer from all-files access alone, and lower levels from the write
            // permission alone, so (29, manager, no permission) gives false.
            Assert.Equal(expected, JNIHelper.CheckStoragePermissionAction());
        }

        [Theory]
        [InlineData(30, false, "mounted", Settings)]
        [InlineData(30, true, "mounted", null)]
        [InlineData(29, false, "mounted", "requestPermissions android.permission.WRITE_EXTERNAL_STORAGE 1000")]
        [InlineData(29, false, "removed", null)]
        public void AskingForStorage(int sdk, bool manager, string storage, string asked)
        {
            Given(sdk, manager, storage: storage);
            JNIHelper.ShowStoragePermissionSettingsAction();
            // With storage removed, API 29 asks for nothing, so the log stays empty.
            Assert.Equal(asked == null ? new string[0] : new[] { asked }, Device.Log);
        }

        [Theory]
        [InlineData(false, "startActivity android.intent.action.VIEW https://shop.example/")]
        [InlineData(true, "startActivity android.intent.action.VIEW taobao://shop.m.taobao.com/shop/shop_index.htm?shop_id=000000000")]
        public void ShopButtonOpensTheAppOrTheWebPage(bool taobao, string started)
        {
            Given(30);
            if (taobao)
            {
                Device.AppSchemes.Add("taobao");
            }
            // The click is raised on the thread that built the button.
            OnUi(() => ((Button)MainActivity.Screen.Content).RaiseEvent(new RoutedEventArgs(Button.ClickEvent)));
            Assert.Equal(new[] { started }, Device.Log);
        }
    }
}
