using System;

namespace VellaTro
{
    // 缩放参数：图片与列表式PDF按页宽，单页PDF按滑块值
    public class ThumbnailDocEventArgs : EventArgs
    {
        /// <summary>
        /// Each constructor leaves the other fields zero, so this form carries PageMode 0 and takes
        /// the page-width branch.
        /// </summary>
        public ThumbnailDocEventArgs(int pageWidth)
        {
            PageWidth = pageWidth;
        }

        public ThumbnailDocEventArgs(int zoomValue, int pageMode)
        {
            ZoomValue = zoomValue;
            PageMode = pageMode;
        }

        public int PageWidth { get; }

        public int ZoomValue { get; }

        public int PageMode { get; }
    }
}
