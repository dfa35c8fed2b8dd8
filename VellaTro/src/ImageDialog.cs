using System.Drawing;
using System.Windows.Forms;

namespace VellaTro
{
    // 查看大图
    public class ImageDialog : Form
    {
        private readonly PictureBox pictureBox = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };

        public ImageDialog()
        {
            Text = "查看图片";
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(pictureBox);
        }

        /// <summary>
        /// The copy is independent, so the caller may dispose the original afterwards.
        /// </summary>
        public void ShowImage(Image image)
        {
            // A 32-bit copy, as ImagePageView shows: Mono's double-buffered picture box draws no 24-bit image.
            pictureBox.Image = new Bitmap(image);
            Rectangle area = Screen.FromControl(this).WorkingArea;
            // Capped to the working area minus margins: a 3000 x 2000 image on a 1920 x 1040 area
            // gives 1880 x 960.
            ClientSize = new Size(System.Math.Min(image.Width, area.Width - 40), System.Math.Min(image.Height, area.Height - 80));
        }
    }
}
