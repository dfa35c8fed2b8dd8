using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CCWin.SkinControl;

namespace VellaTro
{
    // 书柜中的一本书：书名、目录预览、阅读与删除按钮
    public class BookCard : UserControl
    {
        /// <summary>
        /// Docks to the top 28 pixels; the other children are placed by fixed location starting
        /// below it at y 34.
        /// </summary>
        private readonly Label lblTitle = new Label { Dock = DockStyle.Top, Height = 28, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(Control.DefaultFont.FontFamily, 11f, FontStyle.Bold) };

        private readonly ListBox lstCatalogue = new ListBox { IntegralHeight = false };

        public SkinFlowLayoutPanel cataloguePanel = new SkinFlowLayoutPanel { Location = new Point(6, 34), Size = new Size(188, 180) };

        public SkinButton readButton = new SkinButton { Text = "阅读", Location = new Point(16, 222), Size = new Size(76, 30) };

        public SkinButton deleteButton = new SkinButton { Text = "删除", Location = new Point(108, 222), Size = new Size(76, 30) };

        private List<string> catalogue = new List<string>();

        public string BookPath;

        /// <summary>
        /// A fixed 200 x 260 card with a 10-pixel margin, so cards wrap evenly in a flow panel.
        /// </summary>
        public BookCard()
        {
            Size = new Size(200, 260);
            Margin = new Padding(10);
            BackColor = Color.Bisque;
            lstCatalogue.Size = new Size(182, 174);
            cataloguePanel.Controls.Add(lstCatalogue);
            Controls.Add(cataloguePanel);
            Controls.Add(readButton);
            Controls.Add(deleteButton);
            Controls.Add(lblTitle);
        }

        public string BookTitle
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        // 目录预览
        public List<string> ChapterTitles
        {
            get { return catalogue; }
            // The caller's list is kept by reference, not copied. Later changes to it do not reach
            // the ListBox until the property is set again. The value must not be null.
            set
            {
                catalogue = value;
                lstCatalogue.Items.Clear();
                lstCatalogue.Items.AddRange(value.ToArray());
            }
        }
    }
}
