using System.Drawing;
using System.Windows.Forms;
using CCWin;
using CCWin.SkinControl;
using FastTreeNS;

namespace VellaTro
{
    public partial class FormMain : Skin_Metro
    {
        private ViewPanel viewPanel;

        private SkinButton btn_zoom_out;

        private SkinButton btn_zoom_in;

        private SkinButton btn_global_search;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.shelfToolStrip = new SkinToolStrip();
            this.btn_book_path = new ToolStripButton();
            this.btn_refresh_sheld = new ToolStripButton();
            this.btn_about = new ToolStripButton();
            this.lbl_notice = new ToolStripLabel();
            this.chapterTitleLabel = new Label();
            this.mainLayoutPanel = new TableLayoutPanel();
            this.mainTabControl = new SkinTabControl();
            this.shelfTabPage = new SkinTabPage();
            this.readerTabPage = new SkinTabPage();
            this.shelfGroupBox = new SkinGroupBox();
            this.txt_search = new SkinTextBox();
            this.btn_clear_book_search = new SkinButton();
            this.shelfPanel = new SkinFlowLayoutPanel();
            this.readerGroupBox = new SkinGroupBox();
            this.readerSplitContainer = new SkinSplitContainer();
            this.tabBooks = new SkinTabControl();
            this.contentsTabPage = new SkinTabPage();
            this.bookmarksTabPage = new SkinTabPage();
            this.txt_chapter_search = new SkinTextBox();
            this.btn_clear_chapter_search = new SkinButton();
            this.tocListView = new FastList();
            this.bookmarkListView = new FastList();
            this.readerToolbar = new SkinFlowLayoutPanel();
            this.btn_return = new SkinButton();
            this.btn_zoom_out = new SkinButton();
            this.zoomTrackBar = new SkinTrackBar();
            this.btn_zoom_in = new SkinButton();
            this.btn_global_search = new SkinButton();
            this.chapterToolStrip = new SkinToolStrip();
            this.btn_chapter_up = new ToolStripButton();
            this.btn_chapter_down = new ToolStripButton();
            this.btn_add_label = new ToolStripButton();
            this.btn_del_label = new ToolStripButton();
            this.viewPanel = new ViewPanel();
            this.linksPanel = new SkinFlowLayoutPanel();
            this.logoPictureBox = new PictureBox();
            this.btn_new_books = new SkinButton();
            this.btn_books_update = new SkinButton();
            this.btn_xianzhi = new SkinButton();
            this.btn_guji = new SkinButton();
            this.btn_zhongyi = new SkinButton();
            this.btnJiaPu = new SkinButton();
            this.btn_download = new SkinButton();
            this.SuspendLayout();
            // 
            // shelfToolStrip（书柜工具栏）
            // 
            this.btn_book_path.Text = "书籍目录";
            this.btn_book_path.Click += new System.EventHandler(this.OnAddFolderClick);
            this.btn_refresh_sheld.Text = "刷新书柜";
            this.btn_refresh_sheld.Click += new System.EventHandler(this.RefreshShelf_Click);
            this.btn_about.Text = "关于";
            this.btn_about.Click += new System.EventHandler(this.About_Click);
            this.lbl_notice.Alignment = ToolStripItemAlignment.Right;
            this.shelfToolStrip.Dock = DockStyle.Top;
            this.shelfToolStrip.Items.AddRange(new ToolStripItem[] { this.btn_book_path, this.btn_refresh_sheld, this.btn_about, this.lbl_notice });
            // 
            // chapterTitleLabel（当前章节标题）
            // 
            this.chapterTitleLabel.AutoSize = true;
            this.chapterTitleLabel.Location = new Point(400, 8);
            // 
            // shelfGroupBox（书柜）
            // 
            this.btn_clear_book_search.Text = "清空";
            this.btn_clear_book_search.Dock = DockStyle.Right;
            this.btn_clear_book_search.Width = 50;
            this.btn_clear_book_search.Click += new System.EventHandler(this.OnClearFilterClick);
            this.txt_search.Dock = DockStyle.Top;
            this.txt_search.Height = 28;
            this.txt_search.Controls.Add(this.btn_clear_book_search);
            this.txt_search.SizeChanged += new System.EventHandler(this.BookSearchBox_SizeChanged);
            this.txt_search.LocationChanged += new System.EventHandler(this.BookSearchBox_LocationChanged);
            this.shelfPanel.Dock = DockStyle.Fill;
            this.shelfPanel.AutoScroll = true;
            this.shelfGroupBox.Text = "我的书柜";
            this.shelfGroupBox.Dock = DockStyle.Fill;
            this.shelfGroupBox.Controls.Add(this.shelfPanel);
            this.shelfGroupBox.Controls.Add(this.txt_search);
            this.shelfTabPage.Text = "书柜";
            this.shelfTabPage.Controls.Add(this.shelfGroupBox);
            // 
            // tabBooks（目录、收藏）
            // 
            this.btn_clear_chapter_search.Text = "清空";
            this.btn_clear_chapter_search.Dock = DockStyle.Right;
            this.btn_clear_chapter_search.Width = 50;
            this.btn_clear_chapter_search.Click += new System.EventHandler(this.OnClearSearchClick);
            this.txt_chapter_search.Dock = DockStyle.Top;
            this.txt_chapter_search.Height = 28;
            this.txt_chapter_search.Controls.Add(this.btn_clear_chapter_search);
            this.tocListView.Dock = DockStyle.Fill;
            this.tocListView.ItemTextNeeded += new System.EventHandler<StringItemEventArgs>(this.TocList_GetItemText);
            this.tocListView.MouseClick += new MouseEventHandler(this.ChapterList_MouseClick);
            this.tocListView.MouseMove += new MouseEventHandler(this.ChapterList_MouseMove);
            this.contentsTabPage.Text = "目录";
            this.contentsTabPage.Controls.Add(this.tocListView);
            this.contentsTabPage.Controls.Add(this.txt_chapter_search);
            this.bookmarkListView.Dock = DockStyle.Fill;
            this.bookmarkListView.ShowCheckBoxes = true;
            this.bookmarkListView.ItemTextNeeded += new System.EventHandler<StringItemEventArgs>(this.OnLabelListItemNeeded);
            this.bookmarkListView.MouseDoubleClick += new MouseEventHandler(this.BookmarkList_MouseDoubleClick);
            this.bookmarksTabPage.Text = "收藏";
            this.bookmarksTabPage.Controls.Add(this.bookmarkListView);
            this.tabBooks.Dock = DockStyle.Fill;
            this.tabBooks.Controls.Add(this.contentsTabPage);
            this.tabBooks.Controls.Add(this.bookmarksTabPage);
            // 
            // readerToolbar（阅读工具条）
            // 
            this.btn_return.Text = "返回书柜";
            this.btn_return.Width = 90;
            this.btn_return.Click += new System.EventHandler(this.BackToShelf_Click);
            this.btn_zoom_out.Text = "－";
            this.btn_zoom_out.Width = 32;
            this.btn_zoom_out.Click += new System.EventHandler(this.ZoomOut_Click);
            this.zoomTrackBar.Minimum = 10;
            this.zoomTrackBar.Maximum = 100;
            this.zoomTrackBar.Value = 50;
            this.zoomTrackBar.TickStyle = TickStyle.None;
            this.zoomTrackBar.Width = 200;
            this.zoomTrackBar.ValueChanged += new System.EventHandler(this.ZoomTrackBar_ValueChanged);
            this.btn_zoom_in.Text = "＋";
            this.btn_zoom_in.Width = 32;
            this.btn_zoom_in.Click += new System.EventHandler(this.ZoomIn_Click);
            this.btn_global_search.Text = "全局搜索";
            this.btn_global_search.Width = 90;
            this.btn_global_search.Click += new System.EventHandler(this.GlobalSearch_Click);
            this.readerToolbar.Dock = DockStyle.Top;
            this.readerToolbar.Height = 36;
            this.readerToolbar.Controls.AddRange(new Control[] { this.btn_return, this.btn_zoom_out, this.zoomTrackBar, this.btn_zoom_in, this.btn_global_search });
            // 
            // chapterToolStrip（章节与收藏）
            // 
            this.btn_chapter_up.Text = "上一章";
            this.btn_chapter_up.Click += new System.EventHandler(this.PrevChapter_Click);
            this.btn_chapter_down.Text = "下一章";
            this.btn_chapter_down.Click += new System.EventHandler(this.NextChapter_Click);
            this.btn_add_label.Text = "添加收藏";
            this.btn_add_label.Click += new System.EventHandler(this.AddBookmark_Click);
            this.btn_del_label.Text = "删除收藏";
            this.btn_del_label.Click += new System.EventHandler(this.DeleteBookmarks_Click);
            this.chapterToolStrip.Dock = DockStyle.Top;
            this.chapterToolStrip.Items.AddRange(new ToolStripItem[] { this.btn_chapter_up, this.btn_chapter_down, this.btn_add_label, this.btn_del_label });
            // 
            // viewPanel（阅读视图）
            // 
            this.viewPanel.Dock = DockStyle.Fill;
            this.viewPanel.BackColor = Color.Gray;
            this.viewPanel.MouseMove += new MouseEventHandler(this.ViewPanel_MouseMove);
            this.viewPanel.SizeChanged += new System.EventHandler(this.ViewPanel_SizeChanged);
            this.viewPanel.Resize += new System.EventHandler(this.OnBookPanelResize);
            // 
            // readerSplitContainer
            // 
            this.readerSplitContainer.Dock = DockStyle.Fill;
            this.readerSplitContainer.Size = new Size(1180, 700);
            this.readerSplitContainer.FixedPanel = FixedPanel.Panel1;
            this.readerSplitContainer.SplitterDistance = 240;
            this.readerSplitContainer.Panel1.Controls.Add(this.tabBooks);
            this.readerSplitContainer.Panel2.Controls.Add(this.viewPanel);
            this.readerSplitContainer.Panel2.Controls.Add(this.chapterToolStrip);
            this.readerSplitContainer.Panel2.Controls.Add(this.readerToolbar);
            this.readerSplitContainer.SplitterMoved += new SplitterEventHandler(this.Splitter_SplitterMoved);
            this.readerGroupBox.Dock = DockStyle.Fill;
            this.readerGroupBox.Controls.Add(this.readerSplitContainer);
            this.readerTabPage.Text = "阅读";
            this.readerTabPage.Controls.Add(this.readerGroupBox);
            this.mainTabControl.ItemSize = new Size(100, 30);
            this.mainTabControl.Controls.Add(this.shelfTabPage);
            this.mainTabControl.Controls.Add(this.readerTabPage);
            // 
            // linksPanel（右侧栏：网站链接）
            // 
            this.logoPictureBox.Size = new Size(260, 80);
            this.logoPictureBox.Cursor = Cursors.Hand;
            this.logoPictureBox.Click += new System.EventHandler(this.OnHomeClick);
            this.btn_new_books.Text = "新书上架";
            this.btn_new_books.Click += new System.EventHandler(this.OnNewBooksClick);
            this.btn_books_update.Text = "书籍更新";
            this.btn_books_update.Click += new System.EventHandler(this.OnBooksUpdateClick);
            this.btn_xianzhi.Text = "县志";
            this.btn_xianzhi.Click += new System.EventHandler(this.OnXianzhiClick);
            this.btn_guji.Text = "古籍";
            this.btn_guji.Click += new System.EventHandler(this.OnGujiClick);
            this.btn_zhongyi.Text = "中医";
            this.btn_zhongyi.Click += new System.EventHandler(this.OnZhongyiClick);
            this.btnJiaPu.Text = "家谱";
            this.btnJiaPu.Click += new System.EventHandler(this.OnJiapuClick);
            this.btn_download.Text = "下载书籍";
            this.btn_download.Click += new System.EventHandler(this.OnDownloadClick);
            this.linksPanel.Dock = DockStyle.Fill;
            this.linksPanel.FlowDirection = FlowDirection.TopDown;
            this.linksPanel.Controls.Add(this.logoPictureBox);
            foreach (SkinButton link in new[] { this.btn_new_books, this.btn_books_update, this.btn_xianzhi, this.btn_guji, this.btn_zhongyi, this.btnJiaPu, this.btn_download })
            {
                link.Size = new Size(260, 36);
                this.linksPanel.Controls.Add(link);
            }
            // 
            // mainLayoutPanel
            // 
            this.mainLayoutPanel.Dock = DockStyle.Fill;
            this.mainLayoutPanel.ColumnCount = 2;
            this.mainLayoutPanel.RowCount = 1;
            this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 0F));
            this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.mainLayoutPanel.Controls.Add(this.mainTabControl, 0, 0);
            this.mainLayoutPanel.Controls.Add(this.linksPanel, 1, 0);
            // 
            // FormMain
            // 
            this.ClientSize = new Size(1200, 800);
            this.Padding = new Padding(0, 32, 0, 0);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "时光图书馆经典珍藏系列";
            this.AllowDrop = true;
            this.Controls.Add(this.mainLayoutPanel);
            this.Controls.Add(this.shelfToolStrip);
            this.Controls.Add(this.chapterTitleLabel);
            this.chapterTitleLabel.BringToFront();
            this.Shown += new System.EventHandler(this.FrmMain_Shown);
            this.FormClosing += new FormClosingEventHandler(this.FrmMain_Closing);
            this.DragEnter += new DragEventHandler(this.OnBookDragEnter);
            this.DragDrop += new DragEventHandler(this.OnBookDragDrop);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
