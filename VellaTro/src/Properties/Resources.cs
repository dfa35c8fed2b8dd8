using System.Drawing;

namespace VellaTro.Properties
{
    internal static class Resources
    {
        private static Bitmap bkImage;

        // 书柜背景（缺少原图，空白占位）
        internal static Bitmap bk
        {
            // Created once and shared, so callers must not dispose it.
            get { return bkImage ?? (bkImage = new Bitmap(1, 1)); }
        }
    }
}
