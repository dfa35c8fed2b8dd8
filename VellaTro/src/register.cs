using System;
using System.Data.SQLite;
using System.Drawing;
using System.Windows.Forms;

namespace VellaTro
{
    // 注册窗口：显示提交信息、系列、价格与公告，保存输入的注册码
    public class register : Form
    {
        private readonly TextBox txtSubmit = new TextBox { Multiline = true, ReadOnly = true, Location = new Point(100, 12), Size = new Size(300, 48) };

        private readonly Label lblInfo = new Label { Location = new Point(12, 70), Size = new Size(390, 66) };

        private readonly TextBox txtCode = new TextBox { Multiline = true, Location = new Point(100, 144), Size = new Size(300, 60) };

        private readonly Button btnRegister = new Button { Text = "注册", Location = new Point(320, 212), Size = new Size(80, 28) };

        public string SubmitText { get; set; }

        public string Series { get; set; }

        public int FreeChapters { get; set; }

        public string Price { get; set; }

        public string Notice { get; set; }

        public string ConnectionString { get; set; }

        public string BookTitle { get; set; }

        public register()
        {
            Text = "注册";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(414, 252);
            Controls.Add(new Label { Text = "提交信息：", Location = new Point(12, 14), AutoSize = true });
            Controls.Add(new Label { Text = "注册码：", Location = new Point(12, 146), AutoSize = true });
            Controls.AddRange(new Control[] { txtSubmit, lblInfo, txtCode, btnRegister });
            btnRegister.Click += BtnRegister_Click;
        }

        /// <summary>
        /// Fields are filled here rather than in the constructor, so every property must be set
        /// before the form is shown.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = "注册 - " + BookTitle;
            txtSubmit.Text = SubmitText;
            lblInfo.Text = "系列：" + Series + "\r\n前" + FreeChapters + "章节免费\r\n价格：" + Price + "\r\n" + Notice;
        }

        // 保存注册码到当前书籍
        private void BtnRegister_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only code is rejected without opening the database.
            if (txtCode.Text.Trim() == "")
            {
                MessageBox.Show("请输入注册码！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                // Only the config row with id 1 is written. If that row is missing, nothing
                // changes and no error is raised.
                using (SQLiteCommand cmd = new SQLiteCommand("update config set license=@license where id=1", conn))
                {
                    cmd.Parameters.AddWithValue("@license", txtCode.Text.Trim());
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            // Reached only after the write succeeds; a database error leaves the dialog open.
            Close();
        }
    }
}
