// Usage: dotnet run --project VellaTroAndroid/example -- [--sdk N] [--unmounted] [--taobao]
using System;
using System.Linq;
using Android;
using Android.App;
using Avalonia.Controls;
using Avalonia.Interactivity;
using VellaTro.Android;

// --sdk takes the next argument as the API level; without the flag the device reports API 30.
int sdk = Array.IndexOf(args, "--sdk");
Device.SdkInt = sdk >= 0 ? int.Parse(args[sdk + 1]) : 30;
Device.ExternalStorageState = args.Contains("--unmounted") ? "unmounted" : "mounted";
if (args.Contains("--taobao"))
{
    Device.AppSchemes.Add("taobao");
}

Console.WriteLine($"device: API {Device.SdkInt}, storage {Device.ExternalStorageState}, apps for {string.Join(", ", Device.AppSchemes)}");
new Instrumentation().CallActivityOnCreate(new MainActivity(), null);
Console.WriteLine("started " + Avalonia.Application.Current?.GetType().FullName + "; the device was asked:");
Device.Log.ForEach(line => Console.WriteLine("  " + line));

// Cleared so that only what the tap asks of the device is printed, not the requests made at start.
Device.Log.Clear();
var button = (Button)MainActivity.Screen.Content;
button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
Console.WriteLine($"tapped \"{button.Content}\"; the device was asked:");
Device.Log.ForEach(line => Console.WriteLine("  " + line));
