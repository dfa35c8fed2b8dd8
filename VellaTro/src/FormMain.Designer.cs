using System.Drawing;
using System.Windows.Forms;
using CCWin;
using CCWin.SkinControl;
using FastTreeNS;

namespace VellaTro
{
    public partial class FormMain : Skin_Metro
    {
        private ViewPanel panel4;

        private SkinButton btn_Comment;

        private SkinButton btn_Info;

        private SkinButton btn_TopicPage;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.skinToolStrip2 = new SkinToolStrip();
            this.btn_book_path = new ToolStripButton();
            this.btn_refresh_sheld = new ToolStripButton();
            this.btn_about = new ToolStripButton();
            this.lbl_notice = new ToolStripLabel();
            this.label1 = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.skinTabControl2 = new SkinTabControl();
            this.skinTabPage1 = new SkinTabPage();
            this.skinTabPage2 = new SkinTabPage();
            this.groupBox1 = new SkinGroupBox();
            this.txt_search = new SkinTextBox();
            this.skinButton1 = new SkinButton();
            this.big_panel = new SkinFlowLayoutPanel();
            this.groupBox2 = new SkinGroupBox();
            this.splitContainer1 = new SkinSplitContainer();
            this.tabBooks = new SkinTabControl();
            this.skinTabPage3 = new SkinTabPage();
            this.skinTabPage4 = new SkinTabPage();
            this.txt_bInfo = new SkinTextBox();
            this.skinButton2 = new SkinButton();
            this.treeView1 = new FastList();
            this.skinTreeView1 = new FastList();
            this.skinFlowLayoutPanel1 = new SkinFlowLayoutPanel();
            this.btn_return = new SkinButton();
            this.btn_Comment = new SkinButton();
            this.trackBar1 = new SkinTrackBar();
            this.btn_Info = new SkinButton();
            this.btn_TopicPage = new SkinButton();
            this.skinToolStrip1 = new SkinToolStrip();
            this.btn_chapter_up = new ToolStripButton();
            this.btn_chapter_down = new ToolStripButton();
            this.btn_add_label = new ToolStripButton();
            this.btn_del_label = new ToolStripButton();
            this.panel4 = new ViewPanel();
            this.details = new SkinFlowLayoutPanel();
            this.pictureBox1 = new PictureBox();
            this.btn_new_books = new SkinButton();
            this.btn_books_update = new SkinButton();
            this.btn_xianzhi = new SkinButton();
            this.btn_guji = new SkinButton();
            this.btn_zhongyi = new SkinButton();
            this.btnJiaPu = new SkinButton();
            this.btn_download = new SkinButton();
            this.SuspendLayout();
            // 
            // skinToolStrip2（书柜工具栏）
            // 
            this.btn_book_path.Text = "书籍目录";
            this.btn_book_path.Click += new System.EventHandler(this.OnAddFolderClick);
            this.btn_refresh_sheld.Text = "刷新书柜";
            this.btn_refresh_sheld.Click += new System.EventHandler(this.btn_perch_Click);
            this.btn_about.Text = "关于";
            this.btn_about.Click += new System.EventHandler(this.About_Click);
            this.lbl_notice.Alignment = ToolStripItemAlignment.Right;
            this.skinToolStrip2.Dock = DockStyle.Top;
            this.skinToolStrip2.Items.AddRange(new ToolStripItem[] { this.btn_book_path, this.btn_refresh_sheld, this.btn_about, this.lbl_notice });
            // 
            // label1（当前章节标题）
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(400, 8);
            // 
            // groupBox1（书柜）
            // 
            this.skinButton1.Text = "清空";
            this.skinButton1.Dock = DockStyle.Right;
            this.skinButton1.Width = 50;
            this.skinButton1.Click += new System.EventHandler(this.OnClearFilterClick);
            this.txt_search.Dock = DockStyle.Top;
            this.txt_search.Height = 28;
            this.txt_search.Controls.Add(this.skinButton1);
            this.txt_search.SizeChanged += new System.EventHandler(this.BookSearchBox_SizeChanged);
            this.txt_search.LocationChanged += new System.EventHandler(this.BookSearchBox_LocationChanged);
            this.big_panel.Dock = DockStyle.Fill;
            this.big_panel.AutoScroll = true;
            this.groupBox1.Text = "我的书柜";
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Controls.Add(this.big_panel);
            this.groupBox1.Controls.Add(this.txt_search);
            this.skinTabPage1.Text = "书柜";
            this.skinTabPage1.Controls.Add(this.groupBox1);
            // 
            // tabBooks（目录、收藏）
            // 
            this.skinButton2.Text = "清空";
            this.skinButton2.Dock = DockStyle.Right;
            this.skinButton2.Width = 50;
            this.skinButton2.Click += new System.EventHandler(this.OnClearSearchClick);
            this.txt_bInfo.Dock = DockStyle.Top;
            this.txt_bInfo.Height = 28;
            this.txt_bInfo.Controls.Add(this.skinButton2);
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.ItemTextNeeded += new System.EventHandler<StringItemEventArgs>(this.TocList_GetItemText);
            this.treeView1.MouseClick += new MouseEventHandler(this.ChapterList_MouseClick);
            this.treeView1.MouseMove += new MouseEventHandler(this.ChapterList_MouseMove);
            this.skinTabPage3.Text = "目录";
            this.skinTabPage3.Controls.Add(this.treeView1);
            this.skinTabPage3.Controls.Add(this.txt_bInfo);
            this.skinTreeView1.Dock = DockStyle.Fill;
            this.skinTreeView1.ShowCheckBoxes = true;
            this.skinTreeView1.ItemTextNeeded += new System.EventHandler<StringItemEventArgs>(this.OnLabelListItemNeeded);
            this.skinTreeView1.MouseDoubleClick += new MouseEventHandler(this.BookmarkList_MouseDoubleClick);
            this.skinTabPage4.Text = "收藏";
            this.skinTabPage4.Controls.Add(this.skinTreeView1);
            this.tabBooks.Dock = DockStyle.Fill;
            this.tabBooks.Controls.Add(this.skinTabPage3);
            this.tabBooks.Controls.Add(this.skinTabPage4);
            // 
            // skinFlowLayoutPanel1（阅读工具条）
            // 
            this.btn_return.Text = "返回书柜";
            this.btn_return.Width = 90;
            this.btn_return.Click += new System.EventHandler(this.BackToShelf_Click);
            this.btn_Comment.Text = "－";
            this.btn_Comment.Width = 32;
            this.btn_Comment.Click += new System.EventHandler(this.ZoomOut_Click);
            this.trackBar1.Minimum = 10;
            this.trackBar1.Maximum = 100;
            this.trackBar1.Value = 50;
            this.trackBar1.TickStyle = TickStyle.None;
            this.trackBar1.Width = 200;
            this.trackBar1.ValueChanged += new System.EventHandler(this.ZoomTrackBar_ValueChanged);
            this.btn_Info.Text = "＋";
            this.btn_Info.Width = 32;
            this.btn_Info.Click += new System.EventHandler(this.ZoomIn_Click);
            this.btn_TopicPage.Text = "全局搜索";
            this.btn_TopicPage.Width = 90;
            this.btn_TopicPage.Click += new System.EventHandler(this.GlobalSearch_Click);
            this.skinFlowLayoutPanel1.Dock = DockStyle.Top;
            this.skinFlowLayoutPanel1.Height = 36;
            this.skinFlowLayoutPanel1.Controls.AddRange(new Control[] { this.btn_return, this.btn_Comment, this.trackBar1, this.btn_Info, this.btn_TopicPage });
            // 
            // skinToolStrip1（章节与收藏）
            // 
            this.btn_chapter_up.Text = "上一章";
            this.btn_chapter_up.Click += new System.EventHandler(this.PrevChapter_Click);
            this.btn_chapter_down.Text = "下一章";
            this.btn_chapter_down.Click += new System.EventHandler(this.NextChapter_Click);
            this.btn_add_label.Text = "添加收藏";
            this.btn_add_label.Click += new System.EventHandler(this.AddBookmark_Click);
            this.btn_del_label.Text = "删除收藏";
            this.btn_del_label.Click += new System.EventHandler(this.DeleteBookmarks_Click);
            this.skinToolStrip1.Dock = DockStyle.Top;
            this.skinToolStrip1.Items.AddRange(new ToolStripItem[] { this.btn_chapter_up, this.btn_chapter_down, this.btn_add_label, this.btn_del_label });
            // 
            // panel4（阅读视图）
            // 
            this.panel4.Dock = DockStyle.Fill;
            this.panel4.BackColor = Color.Gray;
            this.panel4.MouseMove += new MouseEventHandler(this.ViewPanel_MouseMove);
            this.panel4.SizeChanged += new System.EventHandler(this.ViewPanel_SizeChanged);
            this.panel4.Resize += new System.EventHandler(this.OnBookPanelResize);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Size = new Size(1180, 700);
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.SplitterDistance = 240;
            this.splitContainer1.Panel1.Controls.Add(this.tabBooks);
            this.splitContainer1.Panel2.Controls.Add(this.panel4);
            this.splitContainer1.Panel2.Controls.Add(this.skinToolStrip1);
            this.splitContainer1.Panel2.Controls.Add(this.skinFlowLayoutPanel1);
            this.splitContainer1.SplitterMoved += new SplitterEventHandler(this.Splitter_SplitterMoved);
            this.groupBox2.Dock = DockStyle.Fill;
            this.groupBox2.Controls.Add(this.splitContainer1);
            this.skinTabPage2.Text = "阅读";
            this.skinTabPage2.Controls.Add(this.groupBox2);
            this.skinTabControl2.ItemSize = new Size(100, 30);
            this.skinTabControl2.Controls.Add(this.skinTabPage1);
            this.skinTabControl2.Controls.Add(this.skinTabPage2);
            // 
            // details（右侧栏：网站链接）
            // 
            this.pictureBox1.Size = new Size(260, 80);
            this.pictureBox1.Cursor = Cursors.Hand;
            this.pictureBox1.Click += new System.EventHandler(this.OnHomeClick);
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
            this.details.Dock = DockStyle.Fill;
            this.details.FlowDirection = FlowDirection.TopDown;
            this.details.Controls.Add(this.pictureBox1);
            foreach (SkinButton link in new[] { this.btn_new_books, this.btn_books_update, this.btn_xianzhi, this.btn_guji, this.btn_zhongyi, this.btnJiaPu, this.btn_download })
            {
                link.Size = new Size(260, 36);
                this.details.Controls.Add(link);
            }
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 0F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.skinTabControl2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.details, 1, 0);
            // 
            // FormMain
            // 
            this.ClientSize = new Size(1200, 800);
            this.Padding = new Padding(0, 32, 0, 0);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "时光图书馆经典珍藏系列";
            this.AllowDrop = true;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.skinToolStrip2);
            this.Controls.Add(this.label1);
            this.label1.BringToFront();
            this.Shown += new System.EventHandler(this.FrmMain_Shown);
            this.FormClosing += new FormClosingEventHandler(this.FrmMain_Closing);
            this.DragEnter += new DragEventHandler(this.OnBookDragEnter);
            this.DragDrop += new DragEventHandler(this.OnBookDragDrop);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
