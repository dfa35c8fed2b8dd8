using System;
using System.Windows.Forms;
using PdfiumViewer;

namespace VellaTro
{
    // PDF章节的一段：列表模式按页宽缩放，单页模式按滑块缩放、滚轮翻页
    public class PdfPageView : PdfViewer
    {
        public delegate void fitScreenClick();

        public event fitScreenClick FitScreenClicked;

        public bool PagedMode { get; set; }

        public bool ThumbnailMode { get; set; }

        public PdfPageView()
        {
            Renderer.DoubleClick += (sender, e) => FitScreenClicked?.Invoke();
            Renderer.MouseWheel += Renderer_MouseWheel;
        }

        public void GoToPage(int page)
        {
            Renderer.Page = page;
        }

        private void Renderer_MouseWheel(object sender, MouseEventArgs e)
        {
            // A negative delta, wheel down, moves to the next page. Pages outside the document are
            // ignored.
            int page = Renderer.Page + (e.Delta < 0 ? 1 : -1);
            if (PagedMode && Document != null && page >= 0 && page < Document.PageSizes.Count)
            {
                GoToPage(page);
            }
        }

        public void OnThumbnailZoom(object sender, ThumbnailDocEventArgs e)
        {
            if (IsDisposed || Document == null)
            {
                return;
            }
            // Mode 0 sizes the control from the first page's aspect: a 200 x 300 page at width 400
            // gives 600.
            if (e.PageMode == 0)
            {
                Width = e.PageWidth;
                Height = Convert.ToInt32(e.PageWidth * Document.PageSizes[0].Height / Document.PageSizes[0].Width);
            }
            else
            {
                // Slider value over 50: the default 50 is 1.0, and the 10 to 100 range maps to 0.2
                // to 2.0.
                Renderer.Zoom = e.ZoomValue / 50.0;
            }
        }

        public void ReleaseImage()
        {
            PdfDocument document = Document;
            Document = null;
            document?.Dispose();
        }
    }
}
