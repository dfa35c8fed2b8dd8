using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Windows.Forms;
using FastTreeNS;

namespace VellaTro
{
    // 全局搜索：在 search_data(title, content) 中查找关键字，结果为“章节标题:内容片段”
    public class GlobalSearchForm : Form
    {
        private readonly TextBox txtKeyword = new TextBox { Dock = DockStyle.Top };

        private List<string> results = new List<string>();

        public FastList ResultList { get; } = new FastList { Dock = DockStyle.Fill };

        public string ConnectionString { get; set; }

        public GlobalSearchForm()
        {
            Text = "全局搜索";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(480, 420);
            Controls.Add(ResultList);
            Controls.Add(txtKeyword);
            ResultList.Tag = results;
            ResultList.ItemTextNeeded += (sender, e) => e.Result = results[e.ItemIndex];
            txtKeyword.TextChanged += TxtKeyword_TextChanged;
        }

        /// <summary>
        /// Runs a query on every keystroke. A blank or whitespace-only keyword clears the results
        /// without touching the database.
        /// </summary>
        private void TxtKeyword_TextChanged(object sender, EventArgs e)
        {
            string keyword = txtKeyword.Text.Trim();
            var found = new List<string>();
            if (keyword != "")
            {
                using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand("select title, content from search_data where content like @keyword or title like @keyword", conn))
                    {
                        // The keyword's own % and _ still act as LIKE wildcards.
                        cmd.Parameters.AddWithValue("@keyword", "%" + keyword + "%");
                        conn.Open();
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string content = reader["content"].ToString();
                                // The snippet starts 10 characters before the first exact match,
                                // for example a match at 25 gives 15, and runs up to 40
                                // characters. A hit only in the title, or one that differs only by
                                // case, gives -1 and starts at 0.
                                int at = Math.Max(0, content.IndexOf(keyword, StringComparison.Ordinal) - 10);
                                found.Add(reader["title"] + ":" + content.Substring(at, Math.Min(40, content.Length - at)));
                            }
                        }
                    }
                }
            }
            // The count drops to zero before the list is swapped, so no ItemTextNeeded call can
            // index the new list with the old count.
            ResultList.ItemCount = 0;
            results = found;
            ResultList.Tag = results;
            ResultList.ItemCount = results.Count;
        }
    }
}
