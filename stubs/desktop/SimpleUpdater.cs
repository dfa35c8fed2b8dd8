// Stand-in for FSLib.App.SimpleUpdater, which no registry serves: fetches the update file in the
// background, compares the version it names (<version> element or attribute) with the program's,
// and tells the user when a newer one exists, on the thread that asked (the UI thread).
using System;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace FSLib.App.SimpleUpdater
{
    public static class Updater
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CheckUpdateSimple(string urlTemplate, string fileName)
        {
            Version current = Assembly.GetCallingAssembly().GetName().Version;
            SynchronizationContext caller = SynchronizationContext.Current ?? new SynchronizationContext();
            new Thread(() =>
            {
                try
                {
                    string xml;
                    using (var client = new WebClient())
                    {
                        xml = client.DownloadString(string.Format(urlTemplate, fileName));
                    }
                    var doc = new XmlDocument();
                    doc.LoadXml(xml);
                    XmlNode node = doc.SelectSingleNode("//*[local-name()='version' or local-name()='Version']")
                        ?? doc.DocumentElement.Attributes["version"];
                    var latest = new Version(node.InnerText.Trim());
                    if (latest > current)
                    {
                        caller.Post(_ => MessageBox.Show("发现新版本 " + latest + "（当前版本 " + current + "），请前往官网下载更新。",
                            "更新提示", MessageBoxButtons.OK, MessageBoxIcon.Information), null);
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }
    }
}
