using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Layout;

namespace VellaTro
{
    /// <summary>
    /// The Avalonia app: on start it checks storage access and asks for it when missing; its view
    /// has the button that opens the shop.
    /// </summary>
    public class App : Application
    {
        public static Action ShowShopDelegate;

        public override void OnFrameworkInitializationCompleted()
        {
            if (ApplicationLifetime is ISingleViewApplicationLifetime singleView)
            {
                var shop = new Button { Content = "进入店铺", HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
                shop.Click += (sender, e) => ShowShopDelegate?.Invoke();
                singleView.MainView = shop;
            }
            if (JNIHelper.CheckStoragePermissionAction != null && !JNIHelper.CheckStoragePermissionAction())
            {
                JNIHelper.ShowStoragePermissionSettingsAction?.Invoke();
            }
            base.OnFrameworkInitializationCompleted();
        }
    }
}
