using System.Drawing;
using System.Windows.Forms;

namespace VellaTro
{
    /// <summary>
    /// Fixed-size modal box showing the product name and the version taken from the running
    /// application.
    /// </summary>
    public class About : Form
    {
        public About()
        {
            Text = "关于";
            // CenterParent applies when the dialog is shown with an owner.
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(320, 120);
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = "时光图书馆经典珍藏系列\r\n版本 " + Application.ProductVersion
            });
        }
    }
}
