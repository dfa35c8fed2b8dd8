using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data.SQLite;
using CCWin;

namespace VellaTro
{
    public partial class FormMain : Skin_Metro
    {
        private string licenseCode = "";

        private string seriesName = "";

        private string contentType = "";

        private int startChapterIndex;

        private int freeChapterIndex;

        private int pdfPageMode;

        private List<string> chapterTitles = new List<string>();

        private List<string> chapterIds = new List<string>();

        private List<string> displayTitles = new List<string>();

        private List<string> displayIds = new List<string>();

        // 读取书籍章节名称（数据损坏时抛出异常）
        private List<string> LoadChapterTitles(string bookPath)
        {
            List<string> titles = new List<string>();
            // Chapters come back in id order, not file order. An empty table gives an empty list.
            // A NULL title becomes an empty string.
            using (SQLiteConnection conn = new SQLiteConnection("data source =" + bookPath))
            {
                using (SQLiteCommand cmd = new SQLiteCommand("select title from content order by id", conn))
                {
                    conn.Open();
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            titles.Add(reader["title"].ToString());
                        }
                    }
                }
            }
            return titles;
        }

        // 隐藏阅读工具按钮
        private void HideReaderButtons()
        {
            btn_zoom_out.Visible = false;
            btn_zoom_in.Visible = false;
            zoomTrackBar.Visible = false;
            btn_global_search.Visible = false;
        }

        // 显示书柜页
        private void ShowBookShelf()
        {
            // Index 0 is the shelf tab, because it is added to the tab control first.
            mainTabControl.SelectedIndex = 0;
        }

        // 打开网页：Mono 的外壳打不开网址，Unix 上交给 xdg-open
        private static void StartUrl(ProcessStartInfo info)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // Only FileName is handed to xdg-open; arguments and other settings in info are
                // not used on Unix.
                Process.Start(new ProcessStartInfo("xdg-open", info.FileName) { UseShellExecute = false });
            }
            else
            {
                Process.Start(info);
            }
        }

        /// <summary>
        /// Runs ShowBookShelf on the form's UI thread and blocks until it finishes. Invoke needs
        /// the window handle to exist.
        /// </summary>
        private void InvokeShowBookShelf(object sender)
        {
            Invoke(new InvokeHandle(ShowBookShelf));
        }
    }
}
