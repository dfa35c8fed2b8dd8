/*
 * Handles the reader window's user actions: opening chapters, filtering the chapter and book
 * lists, zooming and drag-scrolling the view, registration prompts, global search, and bookmark
 * edits stored in SQLite. Chapter opening clears the view for the current contentType, shows the
 * loading form and hands the chapter key to LoadChapterData on a background thread. The chapter
 * list works on displayTitles and displayIds, two parallel lists that are filtered copies of
 * chapterTitles and chapterIds, so one index picks the same chapter in both. Bookmarks live in
 * books_labels and in the labels column of config row 1 as one comma-joined string.
 */
using CCWin;
using FastTreeNS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace VellaTro
{
    public partial class FormMain : Skin_Metro
    {
        #region 窗口事件

        // 清空面板 
        private void ClearViewPanel()
        {
            // PdfPageView pages release their images before any control is disposed.
            foreach (var control in viewPanel.Controls)
            {
                var view = control as PdfPageView;
                if (view != null)
                {
                    view.ReleaseImage();
                }
            }

            // The controls are copied to an array first because disposing a child removes it from
            // viewPanel.Controls, and looping over the live collection would then skip every other
            // control.
            foreach (Control control in viewPanel.Controls.Cast<Control>().ToArray())
            {
                control.Dispose();
            }
            viewPanel.Controls.Clear();
        }

        // 获取字节数组的字符串
        string GetSkinBytesString()
        {
            // A 32-byte buffer is filled by djasjfoweiroefjlsfd and decoded with the system
            // default code page, so any unfilled zero bytes come back as NUL characters in the
            // string.
            byte[] buffer = new byte[32];
            VellaTro.FormMain.djasjfoweiroefjlsfd(buffer);
            return Encoding.Default.GetString(buffer);
        }

        // 注册
        private void ShowRegister(string caption, bool askFirst)
        {
            if (askFirst)
            {
                // With askFirst the user can decline, and then no form is opened.
                if (MessageBox.Show("前" + freeChapterIndex.ToString() + "章节免费，后续为收费章节，是否进行注册？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return;
                }
            }

            register registerForm = new register();

            registerForm.SubmitText = caption + seriesName;
            registerForm.Series = seriesName;
            registerForm.FreeChapters = freeChapterIndex;
            // The price list is loaded lazily the first time a registration form is needed.
            if (priceList == null)
            {
                LoadLocalData();
            }
            // Price and notice are set from the first priceList entry whose key equals seriesName.
            // Any exception here is swallowed, and the form then opens without them.
            try
            {
                foreach (var i in priceList)
                {
                    if (i.k == seriesName)
                    {
                        registerForm.Price = i.v.ToString();
                        registerForm.Notice = notice;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            registerForm.ConnectionString = connectionString;
            registerForm.BookTitle = openBookTitle;
            // Once the dialog closes, the closing handler reloads the config and reopens the
            // selected chapter, so a chapter that is now registered is shown again.
            registerForm.FormClosing += new FormClosingEventHandler(RegisterForm_FormClosing);

            registerForm.ShowDialog();
        }

        // 关闭注册时刷新（避免重复注册）
        private void RegisterForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            LoadConfig();
            // The selected index reads from displayIds, so it matches the current filtered list
            // and not the full chapter list.
            int index = tocListView.SelectedItemIndex;
            OpenChapter(displayIds[index]);
        }

        // 关闭显示加载画面
        private void CloseLoading()
        {
            HideLoadingForm();
        }

        // 列表单击
        private void ChapterList_MouseClick(object sender, MouseEventArgs e)
        {

            // Clicks are ignored while the loading form is visible, so a second load cannot start
            // on top of one that is running.
            if (tocListView.SelectedItemIndex == -1 || loadingForm.Visible)
            {
                return;
            }

            string title = displayTitles[tocListView.SelectedItemIndex];
            // While isBindingChapters is set, a click changes nothing but the list selection.
            if (!isBindingChapters)
            {
                chapterTitleLabel.Text = title;
                string chapterKey = displayIds[tocListView.SelectedItemIndex];
                OpenChapter(chapterKey);
            }
        }
        #endregion

        #region 子方法
        // 打开章节  用于点击列表或者搜索进入

        private void OpenChapter(string chapterKey)
        {

            // Invoke runs each clear method on the form's UI thread and blocks until it is done,
            // so the old content is gone before loading starts.
            if (contentType == "0")  //  排版
            {
                Invoke(new InvokeHandle(ClearImagePages));
            }
            else if (contentType == "1")   // 漫画
            {
                Invoke(new ClearDocHandle(ClearRichText), false);
            }
            else if (contentType == "2")   // pdf
            {
                Invoke(new InvokeHandle(ClearViewPanel));
            }
            // 显示加载画面

            SizeF titleSize;
            // The title is centred over the form using the list's font. For example, a form 1000
            // px wide and a title 200 px wide put the label at x = 500 - 100 = 400.
            using (Graphics g = this.tocListView.CreateGraphics())
            {
                titleSize = g.MeasureString(chapterTitleLabel.Text, tocListView.Font);
            }
            var titleWidth = (int)titleSize.Width;
            chapterTitleLabel.Location = new Point(this.Width / 2 - titleWidth / 2, 8);

            ShowLoadingForm();
            // The chapter is loaded on a background thread so the UI keeps responding, and
            // IsBackground lets the process exit without waiting for it.
            new Thread(LoadChapterData)
            {
                IsBackground = true
            }.Start(chapterKey);
        }

        // 显示加载动画
        private void ShowLoadingForm()
        {
            // For old books the loading form is never shown, so the click guard in
            // ChapterList_MouseClick does not block them.
            if (!isOldBooks)
            {
                loadingForm.Show();
                loadingForm.Visible = true;
            }

        }

        // 关闭加载动画
        private void HideLoadingForm()
        {
            loadingForm.Visible = false;
        }
        #endregion

        #region 界面事件
        // 清空搜索框并执行一次搜索（还原列表）
        private void ClearChapterSearch_Click(object sender, EventArgs e)
        {
            txt_chapter_search.Text = "";
            FilterChapters();
        }

        // 执行一次搜索 （显示章节）
        private void FilterChapters()
        {
            // An empty search box with the full list already showing needs no work.
            if (txt_chapter_search.Text.Trim() == "" && tocListView.ItemCount == chapterTitles.Count)
            {
                return;
            }
            // 搜索未填任何关键字  但是显示不完全章节时  显示所有章节
            if (txt_chapter_search.Text.Trim() == "" && tocListView.ItemCount != chapterTitles.Count)
            {

                // ItemCount is set to 0 before the lists change so the virtual list reads no rows
                // while they are being rebuilt.
                tocListView.ItemCount = 0;

                displayTitles.Clear();
                displayIds.Clear();
                chapterTitles.ForEach(i =>
                {
                    displayTitles.Add(i);
                });

                chapterIds.ForEach(i =>
                {
                    displayIds.Add(i);
                });
                tocListView.ItemCount = displayTitles.Count;
                return;
            }
            tocListView.ItemCount = 0;
            displayTitles.Clear();
            displayIds.Clear();

            // index walks chapterTitles so the matching id can be copied from the same position in
            // chapterIds. For example, titles [第1章, 第2章, 番外] with search text 章 give ids from
            // positions 0 and 1.
            int index = 0;
            foreach (var i in chapterTitles)
            {
                // Matching uses the untrimmed search text and is case-sensitive.
                if (i.Contains(txt_chapter_search.Text))
                {
                    displayTitles.Add(i);
                    displayIds.Add(chapterIds[index]);
                }
                index++;
            }
            tocListView.ItemCount = displayTitles.Count;
        }

        // 缩放
        private void ZoomTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // Zoom only acts when the view holds content. Types 0 and 2 pass the request to
            // ThumbnailZoomChanged handlers, and type 1 zooms the rich text box directly.
            if (contentType == "0" && viewPanel.Controls.Count > 0)
            {
                ThumbnailZoomChanged.Invoke(this, new ThumbnailDocEventArgs(PageWidth));
            }
            else if (contentType == "1" && viewPanel.Controls.Count > 0)
            {
                // Each 5 steps above 50 add 0.5 to the factor, and each 5 steps below 50 take away
                // 0.1. For example, 60 gives 1 + 10/5*0.5 = 2.0, 40 gives 1 - 10/5*0.1 = 0.8, and
                // exactly 50 falls to the else branch and gives 1.
                if (zoomTrackBar.Value - 50 > 0)
                {
                    zoomFactor = 1 + (zoomTrackBar.Value - 50f) / 5 * 0.5f;
                }
                else
                {
                    zoomFactor = 1 - (50f - zoomTrackBar.Value) / 5 * 0.1f;
                }
                contentRichTextBox.ZoomFactor = zoomFactor;
            }
            else if (contentType == "2" && viewPanel.Controls.Count > 0)
            {

                // Page mode 0 sends the page width, and other modes send the raw slider value
                // together with the mode.
                if (pdfPageMode == 0)
                {
                    ThumbnailZoomChanged.Invoke(this, new ThumbnailDocEventArgs(PageWidth));
                }
                else
                {
                    ThumbnailZoomChanged.Invoke(this, new ThumbnailDocEventArgs(zoomTrackBar.Value, pdfPageMode));
                }

            }



        }

        // 打开关于窗口
        private void About_Click(object sender, EventArgs e)
        {
            About about = new About();
            about.ShowDialog();
        }

        // 拖动视图
        private void ViewPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // The panel takes focus as the mouse moves over it, so keyboard and wheel input go to
            // the view.
            viewPanel.Focus();
            Point mouse = Control.MousePosition;
            if (e.Button == MouseButtons.Left)
            {
                Point move = new Point(mouse.X - mouseOffset.X
    , mouse.Y - mouseOffset.Y);
                if (mouse.X != mouseOffset.X || mouse.Y != mouseOffset.Y)
                {
                    // AutoScrollPosition reads back as negative offsets but is set with positive
                    // ones, hence the negation. Dragging right by 10 px lowers the horizontal
                    // offset by 10, so the content follows the cursor.
                    viewPanel.AutoScrollPosition = new Point(-viewPanel.AutoScrollPosition.X - move.X
                        , -viewPanel.AutoScrollPosition.Y - move.Y);
                }

            }
            // The cursor position is saved on every move, even without a button down, so each drag
            // step measures only the distance since the last event.
            mouseOffset.X = mouse.X;
            mouseOffset.Y = mouse.Y;
        }

        // 缩小一档
        private void ZoomOut_Click(object sender, EventArgs e)
        {
            // The bounds check keeps Value inside the TrackBar range. Each change raises
            // ZoomTrackBar_ValueChanged.
            if (zoomTrackBar.Value > zoomTrackBar.Minimum)
            {
                this.zoomTrackBar.Value--;
            }

        }

        // 放大一档
        private void ZoomIn_Click(object sender, EventArgs e)
        {
            if (zoomTrackBar.Value < zoomTrackBar.Maximum)
            {
                this.zoomTrackBar.Value++;
            }
        }

        // 拖动分割线
        private void Splitter_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (contentRichTextBox != null)
            {
                // The rich text box is kept the same size as the view panel whenever the split
                // changes.
                contentRichTextBox.Width = viewPanel.Width;
                contentRichTextBox.Height = viewPanel.Height;
            }
        }

        // 判断鼠标应经是否进入列表  用于响应上下页键
        private void ChapterList_MouseMove(object sender, MouseEventArgs e)
        {
            tocListView.Focus();
        }

        // 清空书名搜索，显示全部结果
        private void ClearBookSearch_Click(object sender, EventArgs e)
        {

            txt_search.Text = "";
            // The shelf is rebuilt from books_list with one BookCard per book, and each card loads
            // its own chapter titles from its file.
            shelfPanel.Controls.Clear();
            foreach (var i in books_list)
            {
                BookCard item = new BookCard();
                item.BookTitle = i.BookTag;
                item.BookPath = i.BookPath;
                item.ChapterTitles = LoadChapterTitles(item.BookPath);
                item.readButton.Click += ReadBook_Click;

                item.deleteButton.Click += DeleteBook_Click;
                shelfPanel.Controls.Add(item);
            }
        }

        // 搜索书名关键字
        private void SearchBooksByName()
        {
            // With an empty search box the shelf is left as it is. Use ClearBookSearch_Click to
            // show all books again.
            if (txt_search.Text.Trim() == "")
            {
                return;
            }
            shelfPanel.Controls.Clear();
            // Book names are matched case-sensitively against the untrimmed search text.
            List<Book> matches = books_list.FindAll(s => s.BookTag.Contains(txt_search.Text));
            foreach (var i in matches)
            {
                BookCard item = new BookCard();
                item.BookTitle = i.BookTag;
                item.BookPath = i.BookPath;
                item.ChapterTitles = LoadChapterTitles(item.BookPath);
                item.readButton.Click += ReadBook_Click;

                item.deleteButton.Click += DeleteBook_Click;
                shelfPanel.Controls.Add(item);
            }
        }

        // 全局搜索
        private void GlobalSearch_Click(object sender, EventArgs e)
        {
            if (SupportsGlobalSearch())
            {
                // The button stays disabled until the search form closes. The form runs modally on
                // its own background thread, so the main window keeps responding.
                btn_global_search.Enabled = false;
                new Thread(ShowGlobalSearchForm)
                {
                    IsBackground = true
                }.Start();
            }
            else
            {
                MessageBox.Show("当前书籍暂不支持全局搜索", "消息");
            }
        }

        // 判断是否支持全局搜索 是否有10条数据存在
        private bool SupportsGlobalSearch()
        {
            // The result is true when search_data has at least one row. LIMIT 10 only caps how
            // many rows are read. A failed query, for example on a missing table, is swallowed and
            // the result stays false. Errors from opening the connection are not caught.
            bool result = false;
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                conn.Open();
                try
                {
                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "select title from search_data LIMIT 10";
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.HasRows)
                            {
                                result = true;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                conn.Close();
            }
            return result;
        }

        // 显示全局搜索窗口
        private void ShowGlobalSearchForm()
        {
            var searchForm = new GlobalSearchForm();
            // Events from this form fire on the search thread, so the handlers use Invoke to reach
            // the main form's thread.
            searchForm.ResultList.MouseUp += new MouseEventHandler(SearchResultList_MouseUp);
            searchForm.FormClosed += new FormClosedEventHandler(GlobalSearchForm_FormClosed);
            searchForm.ConnectionString = connectionString;
            searchForm.ShowDialog();
        }

        // 关闭全局搜索窗口后事件
        private void GlobalSearchForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Invoke(new InvokeHandle(RestoreAfterGlobalSearch));
        }

        // 关闭全局搜索窗口  刷新界面
        private void RestoreAfterGlobalSearch()
        {
            btn_global_search.Enabled = true;
            // Clearing the chapter search brings back the full chapter list after the search form
            // closes.
            ClearChapterSearch_Click(null, null);
        }

        // 双击列表  搜索关联数据库章节
        private void SearchResultList_MouseUp(object sender, MouseEventArgs e)
        {
            FastList list = sender as FastList;
            // The list's Tag holds one key string for each row in the same order. The keyword is
            // the text before the first colon, so a key such as 龙:3 gives 龙.
            List<string> keys = list.Tag as List<string>;
            if (list.SelectedItemIndex != -1)
            {
                string keyword = keys[list.SelectedItemIndex].Split(':')[0];
                // searchKey remembers the last keyword, so clicking the same one again does not
                // reload the chapter.
                if (keyword != searchKey)
                {
                    Invoke(new OpenKeywordHandle(OpenFirstMatch), keyword);
                }
                searchKey = keyword;
            }
        }

        //  搜索关键字 加载列表 打开第一个章节
        private void OpenFirstMatch(string keyword)
        {
            btn_global_search.Enabled = true;
            // The keyword goes into the chapter search box, the list is filtered, and the first
            // match is opened only when a row ends up selected.
            txt_chapter_search.Text = keyword;
            FilterChapters();
            tocListView.SelectItem(0, true);
            if (tocListView.SelectedItemIndex != -1)
            {
                string chapterKey = displayIds[tocListView.SelectedItemIndex];
                OpenChapter(chapterKey);
            }
        }

        // 漫画模式下文本框随视图调整大小
        private void ViewPanel_SizeChanged(object sender, EventArgs e)
        {
            // Only content type 1 uses the rich text box, so only that type resizes it.
            if (contentType == "1")
            {
                contentRichTextBox.Width = viewPanel.Width;
                contentRichTextBox.Height = viewPanel.Height;
            }
        }

        private void BookSearchBox_SizeChanged(object sender, EventArgs e)
        {
        }

        private void BookSearchBox_LocationChanged(object sender, EventArgs e)
        {
        }

        // 上一章
        private void PrevChapter_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception, such as indexing with -1 when no chapter is selected, shows the
                // message instead of opening a chapter.
                tocListView.SelectPrev(true);
                int index = tocListView.SelectedItemIndex;
                chapterTitleLabel.Text = displayTitles[index];
                tocListView.SelectItem(index, true);
                OpenChapter(displayIds[index]);
            }
            catch (Exception)
            {
                MessageBox.Show("左侧未选择章节！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        // 下一章
        private void NextChapter_Click(object sender, EventArgs e)
        {
            try
            {
                tocListView.SelectNext(true);
                int index = tocListView.SelectedItemIndex;
                chapterTitleLabel.Text = displayTitles[index];
                tocListView.SelectItem(index, true);
                OpenChapter(displayIds[index]);

            }
            catch (Exception)
            {
                MessageBox.Show("左侧未选择章节！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        // 删除收藏
        private void DeleteBookmarks_Click(object sender, EventArgs e)
        {
            // Checked indices point into books_labels, so labels are picked by position and then
            // removed by value. Every copy of a checked label is removed.
            if (books_labels.Count == 0)
            {
                return;
            }
            if (bookmarkListView.CheckedItemIndex.Count == 0)
            {
                MessageBox.Show("没有选择收藏！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (MessageBox.Show("是否要删除所选收藏？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
            {
                List<string> selected = new List<string>();

                foreach (var i in bookmarkListView.CheckedItemIndex)
                {
                    selected.Add(books_labels[i]);
                }
                List<string> remaining = new List<string>();
                // The remaining labels are joined with a trailing comma. For example, [A, B, C]
                // with B checked stores A,C, and LoadBookmarks skips the empty piece after the
                // last comma.
                string labels = "";
                foreach (string label in books_labels)
                {
                    if (!selected.Contains(label))
                    {
                        remaining.Add(label);
                        labels = labels + label + ",";

                    }
                }
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    conn.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        try
                        {
                            // The labels column is added to config when it is missing, so the
                            // update below always has a column to write to.
                            if (!HasLabelsColumn())
                            {
                                cmd.CommandText = "alter table config add column labels text";
                                cmd.ExecuteNonQuery();
                            }
                            cmd.CommandText = "update config set labels= :labels  where id=1";
                            cmd.Parameters.Add("labels", DbType.String).Value = labels;
                            cmd.ExecuteNonQuery();
                            // The list count goes to 0 before books_labels is swapped, so the
                            // virtual list never reads past the end of the new list. On failure
                            // the in-memory list stays unchanged.
                            books_labels.Clear();
                            bookmarkListView.ItemCount = 0;
                            books_labels = remaining;
                            bookmarkListView.ItemCount = books_labels.Count;
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("删除收藏失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                    }
                }
            }
        }

        // 双击收藏
        private void BookmarkList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (bookmarkListView.SelectedItemIndex == -1)
            {
                return;
            }
            string title = books_labels[bookmarkListView.SelectedItemIndex];
            // A label that names no chapter, such as one piece of a title that held a comma,
            // opens nothing.
            if (!isBindingChapters && chapterTitles.Contains(title))
            {
                chapterTitleLabel.Text = title;
                // The index is looked up in the full chapterTitles list, so a bookmark opens
                // correctly even while the chapter list is filtered. With duplicate titles the
                // first one is used.
                int index = chapterTitles.IndexOf(title);
                string chapterKey = chapterIds[index];
                OpenChapter(chapterKey);
            }
        }

        // 添加收藏
        private void AddBookmark_Click(object sender, EventArgs e)
        {
            if (tocListView.SelectedItemIndex == -1)
            {
                return;
            }
            string title = displayTitles[tocListView.SelectedItemIndex];
            // Titles are compared exactly, so the same title is never bookmarked twice.
            if (books_labels.Contains(title))
            {
                MessageBox.Show("收藏已存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            AddLabel(title);
        }
        #endregion

        #region 其他数据访问方法

        // 判断是否有config数据表是否有labels字段
        public bool HasLabelsColumn()
        {
            bool result = false;
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                // sqlite_master keeps each table's CREATE text, and ALTER TABLE ADD COLUMN updates
                // that text, so the LIKE test finds the column once it has been added. Any other
                // text in config's definition that contains labels also makes this true.
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT * from sqlite_master where name = 'config' and sql like '%labels%'", conn))
                {
                    conn.Open();
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        // 加载标签列表
        public void LoadBookmarks()
        {

            try
            {
                // When no row or a NULL value is read, labels ends up empty and no bookmarks are
                // added.
                string labels = "";
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {

                    using (SQLiteCommand cmd = new SQLiteCommand("select labels from config where id=1", conn))
                    {
                        conn.Open();

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    labels = reader["labels"].ToString();
                                }
                            }
                        }
                    }
                }

                // Each non-empty comma-separated piece is trimmed and appended to books_labels as
                // it stands. Exceptions, such as a missing labels column, are swallowed.
                foreach (string i in labels.Split(','))
                {
                    if (i != "")
                    {
                        books_labels.Add(i.Trim());
                    }
                }
                bookmarkListView.ItemCount = books_labels.Count;
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }

}
