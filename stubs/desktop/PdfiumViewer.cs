// Stand-in for PdfiumViewer, which no registry serves: PdfDocument, PdfViewer and its Renderer,
// with the pages drawn by PDFium through the served Docnet.Core.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Docnet.Core;
using Docnet.Core.Converters;
using Docnet.Core.Models;

namespace PdfiumViewer
{
    public class PdfDocument : IDisposable
    {
        private readonly byte[] bytes;

        private PdfDocument(byte[] bytes)
        {
            this.bytes = bytes;
            var sizes = new List<SizeF>();
            using (var reader = DocLib.Instance.GetDocReader(bytes, new PageDimensions(1.0)))
            {
                for (int i = 0; i < reader.GetPageCount(); i++)
                {
                    using (var page = reader.GetPageReader(i))
                    {
                        sizes.Add(new SizeF(page.GetPageWidth(), page.GetPageHeight()));
                    }
                }
            }
            PageSizes = sizes.AsReadOnly();
        }

        public IList<SizeF> PageSizes { get; }

        public static PdfDocument Load(Stream stream)
        {
            var copy = new MemoryStream();
            stream.Position = 0;
            stream.CopyTo(copy);
            return new PdfDocument(copy.ToArray());
        }

        /// <summary>Renders a page at the given scale of its size in points, on white.</summary>
        public Image Render(int page, double scale)
        {
            using (var reader = DocLib.Instance.GetDocReader(bytes, new PageDimensions(scale)))
            using (var pageReader = reader.GetPageReader(page))
            {
                int w = pageReader.GetPageWidth(), h = pageReader.GetPageHeight();
                byte[] bgra = pageReader.GetImage(new NaiveTransparencyRemover(255, 255, 255));
                var bitmap = new Bitmap(w, h, PixelFormat.Format32bppArgb);
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                for (int y = 0; y < h; y++)
                {
                    Marshal.Copy(bgra, y * w * 4, data.Scan0 + y * data.Stride, w * 4);
                }
                bitmap.UnlockBits(data);
                return bitmap;
            }
        }

        /// <summary>
        /// The body is empty because this stub holds only a managed byte array; the real
        /// PdfDocument frees its native PDFium document here.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>Draws one page at its height times Zoom, centred; scrolls where that is larger.</summary>
    public class PdfRenderer : ScrollableControl
    {
        private double zoom = 1;
        private int page;
        private int viewHeight;
        private Image image;

        public PdfRenderer()
        {
            DoubleBuffered = true;
            AutoScroll = true;
            BackColor = Color.Gray;
        }

        public PdfDocument Document { get; set; }

        public double Zoom
        {
            get { return zoom; }
            set { zoom = value; Redraw(); }
        }

        public int Page
        {
            get { return page; }
            set { page = value; Redraw(); }
        }

        private void Redraw()
        {
            image?.Dispose();
            image = null;
            if (Document != null && page < Document.PageSizes.Count && Height > 0)
            {
                SizeF size = Document.PageSizes[page];
                // A page wider than the view is fitted above the sideways scroll bar.
                viewHeight = size.Width * Height * zoom / size.Height > Width ? Height - SystemInformation.HorizontalScrollBarHeight : Height;
                image = Document.Render(page, Math.Max(0.05, viewHeight * zoom / size.Height));
                AutoScrollMinSize = image.Size;
            }
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Redraw();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (image != null)
            {
                e.Graphics.DrawImage(image, AutoScrollPosition.X + Math.Max(0, (ClientSize.Width - image.Width) / 2),
                    AutoScrollPosition.Y + Math.Max(0, (viewHeight - image.Height) / 2), image.Width, image.Height);
            }
        }

        protected override void Dispose(bool disposing)
        {
            image?.Dispose();
            base.Dispose(disposing);
        }
    }

    public class PdfViewer : UserControl
    {
        private PdfDocument document;

        public PdfViewer()
        {
            Renderer = new PdfRenderer { Dock = DockStyle.Fill };
            Controls.Add(Renderer);
        }

        public PdfRenderer Renderer { get; }

        /// <summary>
        /// This value is stored but never read, because this stub has no toolbar; PdfiumViewer's
        /// own viewer shows or hides its tool strip by it.
        /// </summary>
        public bool ShowToolbar { get; set; } = true;

        /// <summary>
        /// This value is also stored but never read, because this stub has no bookmarks pane; the
        /// real viewer shows or hides one by it.
        /// </summary>
        public bool ShowBookmarks { get; set; } = true;

        public PdfDocument Document
        {
            get { return document; }
            set { document = value; Renderer.Document = value; Renderer.Page = 0; }
        }
    }
}
