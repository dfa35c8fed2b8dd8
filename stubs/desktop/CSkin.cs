// Stand-in for the CSkin library (namespaces CCWin, CCWin.SkinControl), which no registry serves:
// the skin controls the program uses, over the plain Windows Forms controls, with only the
// members the program calls.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CCWin
{
    public class Skin_Metro : Form
    {
    }
}

namespace CCWin.SkinControl
{
    public enum DrawStyle
    {
        None
    }

    public class SkinFlowLayoutPanel : FlowLayoutPanel { }

    public class SkinTrackBar : TrackBar { }

    public class SkinSplitContainer : SplitContainer { }

    public class SkinGroupBox : GroupBox { }

    public class SkinTabPage : TabPage { }

    public class SkinButton : Button { }

    public class SkinToolStrip : ToolStrip { }

    public class SkinTabControl : TabControl
    {
        public DrawStyle DrawType { get; set; }
    }

    /// <summary>A text box with an optional icon at its right end.</summary>
    public class SkinTextBox : UserControl
    {
        private readonly PictureBox iconBox = new PictureBox { Dock = DockStyle.Right, Width = 0, SizeMode = PictureBoxSizeMode.Zoom };

        public TextBox SkinTxt { get; } = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle };

        public SkinTextBox()
        {
            Controls.Add(SkinTxt);
            Controls.Add(iconBox);
            Height = SkinTxt.PreferredHeight;
        }

        public override string Text
        {
            get { return SkinTxt.Text; }
            set { SkinTxt.Text = value; }
        }

        public Image Icon
        {
            get { return iconBox.Image; }
            set
            {
                iconBox.Image = value;
                iconBox.Width = value == null ? 0 : Height;
            }
        }
    }

    /// <summary>A picture shown inside a SkinChatRichTextBox; its height follows its width.</summary>
    public class GifBox : PictureBox
    {
        internal int CharIndex;

        internal float NormalWidth;

        public GifBox(Image image)
        {
            Image = image;
            SizeMode = PictureBoxSizeMode.Zoom;
            Size = image.Size;
            // Mono draws nothing of a 24-bit image into a double buffer, so the picture is
            // painted straight onto the window.
            DoubleBuffered = false;
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (Image != null && Image.Width > 0)
            {
                height = width * Image.Height / Image.Width;
            }
            base.SetBoundsCore(x, y, width, height, specified | BoundsSpecified.Height);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            ((SkinChatRichTextBox)Parent).SelectControl = this;
            base.OnMouseDown(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            ((SkinChatRichTextBox)Parent).PictureDoubleClicked(this, e);
        }
    }

    /// <summary>
    /// A rich text box that shows inserted pictures: each is a GifBox laid over blank lines kept
    /// free for it, moved along when the text scrolls. ZoomFactor sizes the text and pictures.
    /// </summary>
    public class SkinChatRichTextBox : RichTextBox
    {
        private Font normalFont;

        public Control SelectControl { get; set; }

        public bool PopoutImageWhenDoubleClick { get; set; } = true;

        /// <summary>Mono's RichTextBox only stores the factor: here the text is set in a font of that many times its size.</summary>
        public new float ZoomFactor
        {
            get { return base.ZoomFactor; }
            set
            {
                float old = base.ZoomFactor;
                base.ZoomFactor = value;
                normalFont = normalFont ?? Font;
                Font = new Font(normalFont.Name, normalFont.Size * value, normalFont.Style);
                foreach (GifBox box in Controls.OfType<GifBox>())
                {
                    box.NormalWidth = box.NormalWidth > 0 ? box.NormalWidth : box.Width / old;
                    box.Width = (int)Math.Round(box.NormalWidth * value);
                }
                PlacePictures();
            }
        }

        public GifBox InsertImage(Image image)
        {
            var box = new GifBox(image) { CharIndex = TextLength };
            box.Width = (int)Math.Round(box.Width * ZoomFactor);
            Controls.Add(box);
            int lines = Math.Max(1, box.Height / Math.Max(1, Font.Height) + 1);
            AppendText(new string('\n', lines));
            PlacePictures();
            return box;
        }

        internal void PictureDoubleClicked(GifBox box, MouseEventArgs e)
        {
            SelectControl = box;
            OnMouseDoubleClick(e);
        }

        private void PlacePictures()
        {
            foreach (Control c in Controls)
            {
                GifBox box = c as GifBox;
                if (box != null)
                {
                    Point p = GetPositionFromCharIndex(Math.Min(box.CharIndex, Math.Max(0, TextLength - 1)));
                    box.Location = new Point(Math.Max(0, p.X), p.Y);
                }
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (TextLength == 0)
            {
                SelectControl = null;
                foreach (Control c in new System.Collections.ArrayList(Controls))
                {
                    if (c is GifBox)
                    {
                        c.Dispose();
                    }
                }
            }
            base.OnTextChanged(e);
        }

        protected override void OnVScroll(EventArgs e)
        {
            base.OnVScroll(e);
            PlacePictures();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            PlacePictures();
        }
    }
}
