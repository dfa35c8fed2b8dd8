using System.Drawing;
using System.Windows.Forms;

namespace VellaTro
{
    // 章节加载时的提示画面
    public class loading_form : Form
    {
        public loading_form()
        {
            // Borderless, topmost and kept out of the taskbar, so it stays above the main window
            // while a chapter loads.
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            Size = new Size(220, 60);
            BackColor = Color.White;
            Controls.Add(new Label { Text = "正在加载，请稍候……", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }
    }
}
