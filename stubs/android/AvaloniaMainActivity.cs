// Stand-in of Avalonia.Android's AvaloniaMainActivity: OnCreate builds the app with
// CustomizeAppBuilder and starts it as a single-view app, on Avalonia.Headless in place of the
// device's screen.
using System.Reflection;
using Android.App;
using Android.OS;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;

namespace Avalonia.Android
{
    public class AvaloniaMainActivity<TApp> : Activity where TApp : Application, new()
    {
        /// <summary>The single-view lifetime the host hands the app (Avalonia lets only its platforms implement it).</summary>
        public class SingleViewLifetime : DispatchProxy
        {
            public Control MainView { get; private set; }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                if (targetMethod.Name == "set_MainView")
                {
                    MainView = (Control)args[0];
                }
                return targetMethod.Name == "get_MainView" ? MainView : null;
            }
        }

        /// <summary>The window standing in for the device's screen.</summary>
        public static Window Screen { get; private set; }

        protected virtual AppBuilder CustomizeAppBuilder(AppBuilder builder) => builder;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Application.Current != null)
            {
                return;
            }
            var lifetime = DispatchProxy.Create<ISingleViewApplicationLifetime, SingleViewLifetime>();
            CustomizeAppBuilder(AppBuilder.Configure<TApp>())
                .UseHeadless(new AvaloniaHeadlessPlatformOptions())
                .SetupWithLifetime(lifetime);
            Screen = new Window { Width = 360, Height = 640, Content = lifetime.MainView };
            Screen.Show();
        }
    }
}
