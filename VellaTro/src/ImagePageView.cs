using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace VellaTro
{
    // 图片章节的一页
    public class ImagePageView : UserControl
    {
        private float ratio = 1f;

        public PictureBox ImageBox { get; } = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };

        public ImagePageView()
        {
            Controls.Add(ImageBox);
        }

        // 载入图片，返回高宽比
        public float LoadImage(MemoryStream imageStream)
        {
            // Rewinds first, so a stream that was just written can be read from the start.
            imageStream.Position = 0;
            using (Image image = Image.FromStream(imageStream))
            {
                // The image is copied before the using block disposes the stream-backed original,
                // so the stream can be released.
                ImageBox.Image = new Bitmap(image);
            }
            // Height over width: a 60 x 90 page gives 1.5, and a width of 400 then gives a height
            // of 600.
            ratio = (float)ImageBox.Image.Height / ImageBox.Image.Width;
            return ratio;
        }

        public void OnThumbnailZoom(object sender, ThumbnailDocEventArgs e)
        {
            // Zoom events can still arrive after the page has been removed and disposed.
            if (IsDisposed)
            {
                return;
            }
            Width = e.PageWidth;
            Height = (int)(e.PageWidth * ratio);
        }

        public void ReleaseImage()
        {
            Image image = ImageBox.Image;
            // Detached before disposal, so the box never paints a disposed image.
            ImageBox.Image = null;
            image?.Dispose();
        }
    }
}
