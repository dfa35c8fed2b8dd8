/*
 * Main reader window: when shown, it sets up the shelf and reader tabs, wires the two search
 * boxes, asks for an update check, builds the shelf and starts a worker thread that fetches a
 * notice and price list. LoadShelf reads the paths listed in config.txt and sends each file to
 * LoadBooks and each directory to LoadBooksInDir. Both turn .ts and .dat files into .db files,
 * read their chapter titles, record a Book in books_list keyed by file name, and marshal a
 * BookCard onto the shelf panel through Invoke. Opening a card points connectionString at its
 * database, so SaveCurrentChapter can store the selected chapter index there when the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using CCWin;
using CCWin.SkinControl;
using FastTreeNS;
using FSLib.App.SimpleUpdater;
using VellaTro.Properties;

namespace VellaTro
{
    public partial class FormMain : Skin_Metro
    {

        private int currentPageIndex;

        private int totalPages;

        /// <summary>
        /// Filled by ParseServerData from the server's books_price list, on the worker thread or
        /// from the local cache.
        /// </summary>
        private List<BookPrice> priceList;


        /// <summary>
        /// Set to true by ReadBook_Click just before the LoadChapters thread starts.
        /// </summary>
        public bool isBindingChapters;

        private SkinChatRichTextBox contentRichTextBox;

        private readonly bool isOldBooks = false;

        private Point mouseOffset;

        /// <summary>
        /// Win32 WM_VSCROLL message id (0x0115), used with PostMessage to scroll a window
        /// vertically.
        /// </summary>
        private const int WM_VSCROLL = 277;

        private int min;

        private int max;

        /// <summary>
        /// Win32 SB_VERT: selects the vertical scroll bar in the scroll position and range calls.
        /// </summary>
        private const int SB_VERT = 1;

        /// <summary>
        /// Win32 SB_THUMBPOSITION scroll code: the low word of a WM_VSCROLL wParam, with the
        /// position in the high word.
        /// </summary>
        private const int SB_THUMBPOSITION = 4;

        private IContainer components;

        private NotifyIcon notifyIcon1;

        private SkinTextBox txt_search;

        private SkinFlowLayoutPanel linksPanel;

        private SkinTrackBar zoomTrackBar;

        private FastList tocListView;

        private SkinSplitContainer readerSplitContainer;

        private Label chapterTitleLabel;

        private SkinGroupBox readerGroupBox;

        private SkinTabControl mainTabControl;

        private SkinTabPage shelfTabPage;

        private SkinTabPage readerTabPage;

        private SkinFlowLayoutPanel shelfPanel;

        private SkinButton btn_return;

        private SkinGroupBox shelfGroupBox;

        private SkinTextBox txt_chapter_search;

        private Label lbl_bInfo;

        private FastList bookmarkListView;

        private SkinTabControl tabBooks;

        private SkinTabPage contentsTabPage;

        private SkinTabPage bookmarksTabPage;

        private SkinButton btn_new_books;

        private SkinButton btn_zhongyi;

        private SkinButton btn_guji;

        private SkinButton btn_xianzhi;

        private SkinButton btn_books_update;

        private SkinFlowLayoutPanel readerToolbar;

        private PictureBox logoPictureBox;

        private TableLayoutPanel mainLayoutPanel;

        private TableLayoutPanel tableLayoutPanel_right;

        private SkinButton btn_download;

        private SkinButton btn_clear_book_search;

        private SkinButton btn_clear_chapter_search;

        private SkinToolStrip chapterToolStrip;

        private ToolStripButton btn_add_url;

        private ToolStripButton btn_add_label;

        private ToolStripButton btn_del_label;

        private ToolStripButton btn_chapter_up;

        private ToolStripButton btn_chapter_down;

        private ToolStripButton btn_prev_page;

        private ToolStripButton btn_next_page;

        private SkinToolStrip shelfToolStrip;

        private ToolStripButton btn_book_path;

        private ToolStripButton btn_refresh_sheld;

        private ToolStripButton btn_about;

        private ToolStripLabel lbl_notice;

        private SkinButton btnJiaPu;

        [DllImport("Skin.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr djasjfoweidoefjlsfd(byte[] resName, int resID, byte[] resPassword, byte[] algKey, byte[] algIV);

        [DllImport("Skin.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void djasjfoweidoafjlsfd(IntPtr resMM);

        [DllImport("Skin", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool djasjfoweiraefjlsfd(byte[] licName, byte[] licPass);

        [DllImport("Skin.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void djasjfoweiroefjlsfd([MarshalAs(UnmanagedType.LPArray), In][Out] byte[] hh);

        [DllImport("user32.dll", EntryPoint = "SetScrollPos")]
        private static extern int SetScrollPos(IntPtr hwnd, int nBar, int nPos, bool bRedraw);

        [DllImport("user32.dll", EntryPoint = "GetScrollPos")]
        private static extern int GetScrollPos(IntPtr hwnd, int nBar);

        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        private static extern bool PostMessage(IntPtr hWnd, int nBar, int wParam, int lParam);

        [DllImport("user32", EntryPoint = "GetScrollRange", CharSet = CharSet.Auto)]
        private static extern bool GetScrollRange(IntPtr hWnd, int nBar, out int lpMinPos, out int lpMaxPos);

        /// <summary>
        /// Empty until a book is opened; SaveCurrentChapter does nothing while it is empty.
        /// ReadBook_Click sets it to "data source =" plus the card's .db path.
        /// </summary>
        public string connectionString = "";

        private string btnUrl = "";

        private string middleIcon = "";

        private string user_id = "";

        private string openBookTitle = "";

        private int middleSize = 100;

        /// <summary>
        /// Written by ParseServerData and shown by ShowNotice once books exist.
        /// </summary>
        private string notice = "";

        private string searchKey = "";

        private List<string> paths = new List<string>();

        private List<string> books_infos = new List<string>();

        private List<string> books_labels = new List<string>();

        private List<string> books_contents = new List<string>();

        private List<string> types = new List<string>();

        /// <summary>
        /// One entry per loaded book; BookTag (the file name without .db) is the duplicate key
        /// checked by both loaders.
        /// </summary>
        private List<Book> books_list = new List<Book>();

        private loading_form loadingForm = new loading_form();

        private float zoomFactor = 1f;
        public FormMain()
        {
            InitializeComponent();
        }

        private void FrmMain_Shown(object sender, EventArgs e)
        {

            // The shelf tab comes first, so the reader group stays hidden until a card's read
            // button is pressed.
            mainTabControl.SelectedTab = shelfTabPage;//默认打开我的书柜

            readerGroupBox.Visible = false;

            readerSplitContainer.SplitterWidth = 20;

            mainTabControl.DrawType = DrawStyle.None;

            mainTabControl.Dock = DockStyle.Fill;

            mainTabControl.Appearance = TabAppearance.FlatButtons;

            mainTabControl.SizeMode = TabSizeMode.Fixed;

            linksPanel.AutoScroll = true;

            // Column 1 is the side column holding the notice; its width is kept at 0 until books
            // are found, and ShowSidePanel and ShowNotice later set it to 300.
            mainLayoutPanel.ColumnStyles[1].Width = 0;

            //输入搜索功能
            txt_search.SkinTxt.TextChanged += new EventHandler(this.BookSearchBox_TextChanged);

            txt_chapter_search.SkinTxt.TextChanged += new EventHandler(this.ChapterSearchBox_TextChanged);

            //更新检查
            Updater.CheckUpdateSimple("http://books.example/win_update/{0}", "update.xml");

            //加载书籍列表
            LoadShelf();

            // The request can wait up to its 5-second timeout, so it runs off the UI thread.
            // IsBackground lets the process exit without waiting for it.
            new Thread(new ThreadStart(LoadNetData)) { IsBackground = true }.Start();
        }

        private void ChapterSearchBox_TextChanged(object sender, EventArgs e)
        {
            // Clearing the text restores the full list through the clear handler and removes the
            // box's icon; any other text runs the filter.
            if (string.IsNullOrEmpty(txt_chapter_search.Text))
            {
                ClearChapterSearch_Click(null, null);
                txt_chapter_search.Icon = null;
            }
            else
            {
                FilterChapters();
            }
        }

        private void BookSearchBox_TextChanged(object sender, EventArgs e)
        {
            // Same pattern as the chapter box: empty text resets the shelf through the clear
            // handler, and other text searches by name.
            if (string.IsNullOrEmpty(txt_search.Text))
            {
                ClearBookSearch_Click(null, null);
                txt_search.Icon = null;
            }
            else
            {
                SearchBooksByName();
            }
        }

        /// <summary>
        /// Runs on the background thread started in FrmMain_Shown. A network, parse or write
        /// failure falls back to the cached data.config copy. An empty reply changes nothing.
        /// </summary>
        public void LoadNetData()
        {
            // 确认在工作线程中执行
            try
            {
                WebRequest request = WebRequest.Create(" http://books.example/data.txt");
                // Timeout is in milliseconds, so a stalled server gives up after 5 s and control
                // passes to LoadLocalData.
                request.Timeout = 5000;
                string data;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("utf-8")))
                {
                    data = reader.ReadToEnd();
                }

                // Only data that parses replaces the cache, so a bad answer keeps the last good copy.
                if (data != "")
                {
                    // Parsing comes before the write, so malformed JSON throws into the catch and
                    // data.config is never overwritten by it.
                    ParseServerData(data);
                    using (StreamWriter streamWriter = new StreamWriter("data.config", false, Encoding.Default))
                    {
                        streamWriter.Write(data);
                    }
                }
            }
            catch (Exception e)
            {
                // Reached on any exception above, including a failed parse or write, and reuses
                // the last saved reply.
                LoadLocalData();
            }
            // The window may have been closed while the request was pending.
            if (!IsDisposed)
            {
                // ShowNotice touches controls, so it is marshalled to the UI thread. Invoke blocks
                // this worker until it finishes.
                Invoke(new InvokeHandle(ShowNotice));
            }
        }

        /// <summary>
        /// Reads the cached reply written by LoadNetData. The relative path resolves against the
        /// process's current directory. A missing file or bad JSON is ignored, leaving notice and
        /// priceList as they were.
        /// </summary>
        public void LoadLocalData()
        {
            try
            {
                using (StreamReader streamReader = new StreamReader("data.config", Encoding.Default))
                {
                    string data = streamReader.ReadToEnd();
                    if (data != "")
                    {
                        ParseServerData(data);
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Deserializes the JSON into ServerData and copies its notice and price list into fields.
        /// Malformed input throws, and each caller catches it.
        /// </summary>
        public void ParseServerData(string json)
        {
            //创建json序列化对象
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            ServerData serverData = serializer.Deserialize<ServerData>(json);
            notice = serverData.notice;
            priceList = serverData.books_price;
            
        }

        public void ShowNotice()
        {
            // The notice is shown only when at least one book loaded. With an empty shelf the side
            // column collapses to 0 width whatever the server sent.
            if (books_list.Count > 0)
            {
                lbl_notice.Text = notice;
                mainLayoutPanel.ColumnStyles[1].Width = 300;
            }
            else
            {
                lbl_notice.Text = "";
                mainLayoutPanel.ColumnStyles[1].Width = 0;
            }
        }



        private void FrmMain_Closing(object sender, FormClosingEventArgs e)
        {
            // Any failure, including a database that cannot be opened, is swallowed so that
            // closing the window is never blocked.
            try
            {
                //更新保存目录节点索引
                SaveCurrentChapter();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds the shelf from config.txt in the application's base directory, one path per line.
        /// Lines are trimmed, and repeated paths are kept once. A missing config file is created
        /// empty, which leads to the "no books" message.
        /// </summary>
        public void LoadShelf()
        {
            List<string> configs = new List<string>();
            try
            {
                string appPath = AppDomain.CurrentDomain.BaseDirectory;
                if (File.Exists(appPath + "/config.txt"))
                {

                    using (StreamReader streamReader = new StreamReader(appPath + "/config.txt", Encoding.Default))
                    {
                        string line;
                        while ((line = streamReader.ReadLine()) != null)
                        {
                            if (!configs.Contains(line.Trim()))
                            {
                                configs.Add(line.Trim());
                            }
                        }
                    }
                }
                else
                {
                    //创建配置文件
                    try
                    {
                        // File.Create returns an open stream, and Close releases it so the file is
                        // not left locked.
                        File.Create(appPath + "/config.txt").Close();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            try
            {
                if (configs.Count == 0)
                {
                    MessageBox.Show("未找到书籍！请拖拽书籍文件或者书籍文件夹到软件界面", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // The panel and books_list are both emptied first, so a refresh rebuilds the shelf
                // rather than appending duplicates.
                Invoke(new InvokeHandle(ClearShelf));
                this.books_list.Clear();
                foreach (string config in configs)
                {
                    // An existing file is loaded as a single book; any other path is treated as a
                    // directory. LoadBooksInDir returns quietly if that directory does not exist.
                    if (File.Exists(config))
                    {
                        LoadBooks(config);//载入书籍
                    }
                    else
                    {
                        LoadBooksInDir(config);//目录中载入书籍
                    }
                }
                if (this.books_list.Count != 0)
                {
                    InvokeShowBookShelf(null);
                    Invoke(new InvokeHandle(ShowSidePanel));
                }
                else
                {
                    MessageBox.Show("未找到书籍！请拖拽书籍文件或者书籍文件夹到软件界面", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Works in three recursive passes: convert .ts files, convert .dat files, then load every
        /// .db file. Because conversion renames files to .db, the last pass also picks up books
        /// converted in the first two. Per-file errors are ignored, so one bad file does not stop
        /// the rest.
        /// </summary>
        private void LoadBooksInDir(string dir)
        {
            DirectoryInfo root = new DirectoryInfo(dir);
            if (!root.Exists)
            {
                return;
            }
            try
            {
                foreach (FileInfo file in root.GetFiles("*.ts", SearchOption.AllDirectories))
                {
                    try
                    {
                        ClearReadOnly(file.FullName);
                        // If a .db of the same name already exists, File.Move inside ConvertToDb
                        // throws, and the source keeps its old extension.
                        ConvertToDb(file.FullName, ".ts");
                    }
                    catch (Exception ex)
                    {
                    }
                }

            }
            catch
            {

            }
            //将dat格式文件转换为db格式
            try
            {
                foreach (FileInfo file in root.GetFiles("*.dat", SearchOption.AllDirectories))
                {
                    try
                    {
                        ClearReadOnly(file.FullName);
                        ConvertToDb(file.FullName, ".dat");
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch
            {

            }

            FileInfo[] files;
            try
            {
                // If the directory cannot be listed, nothing from it is added.
                files = root.GetFiles("*.db", SearchOption.AllDirectories);
                foreach (FileInfo file in files)
                {
                    try
                    {
                        ClearReadOnly(file.FullName);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception e)
            {
                return;
            }
            foreach (FileInfo file in files)
            {
                // For example, "Herbal.db" becomes the tag and title "Herbal".
                string name = file.Name.Replace(".db", "");
                Book book = new Book
                {
                    BookTag = name,
                    BookPath = file.FullName
                };
                // The first file with a given name wins: the same file name found in another
                // folder or config entry is skipped.
                if (this.books_list.FindAll(delegate (Book s)
                {
                    return s.BookTag.Equals(book.BookTag);
                }).Count <= 0)
                {
                    BookCard card = new BookCard
                    {
                        BookTitle = name,
                        BookPath = file.FullName
                    };
                    try
                    {
                        //加载目录树
                        card.ChapterTitles = LoadChapterTitles(card.BookPath);

                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(name + "-数据损坏，请删除后，重新下载！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        continue;
                    }

                    //添加书籍数据进入本地书籍列表
                    this.books_list.Add(book);
                    card.readButton.Click += new EventHandler(this.ReadBook_Click);
                    card.deleteButton.Click += new EventHandler(this.DeleteBook_Click);
                    if (isOldBooks)
                    {
                        card.BackColor = Color.White;
                        card.cataloguePanel.BackColor = Color.White;
                    }
                    // The card is added through Invoke because the panel belongs to the UI thread;
                    // when called on that thread, this runs immediately.
                    Invoke(new AddControlHandle(AddToShelf), new object[]
                    {
                        card
                    });
                }
            }
        }

        /// <summary>
        /// Loads one book file named directly in config.txt. .ts and .dat files are converted
        /// first, and anything that still does not end in .db is ignored. The suffix checks are
        /// case-sensitive.
        /// </summary>
        private void LoadBooks(string bookPath)
        {
            if (!File.Exists(bookPath))
            {
                return;
            }

            try
            {
                ClearReadOnly(bookPath);
            }
            catch
            {

            }
            // The last 3 characters are compared for ".ts" and the last 4 for ".dat"; for
            // "a/b.dat", Substring(len-4) gives ".dat".
            if (bookPath.Substring(bookPath.Length - 3) == ".ts")
            {
                try
                {
                    ConvertToDb(bookPath, ".ts");
                    // The path switches to .db only after conversion succeeds. On failure it keeps
                    // its old extension and the .db check below returns.
                    bookPath = Path.ChangeExtension(bookPath, ".db");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            else if (bookPath.Substring(bookPath.Length - 4) == ".dat")
            {
                try
                {
                    ConvertToDb(bookPath, ".dat");
                    bookPath = Path.ChangeExtension(bookPath, ".db");
                }
                catch (Exception ex2)
                {
                    MessageBox.Show(ex2.Message, "异常");
                }
            }
            if (bookPath.Substring(bookPath.Length - 3) != ".db")
            {
                return;
            }
            string name = Path.GetFileName(bookPath).Replace(".db", "");
            Book book = new Book
            {
                BookTag = name,
                BookPath = bookPath
            };
            //当前新载入书籍已存在则直接退出此函数
            if (this.books_list.FindAll(delegate (Book s)
            {
                return s.BookTag.Equals(book.BookTag);
            }).Count > 0)
            {
                // A book already loaded under the same tag is left alone, with no card or message.
                return;
            }
            BookCard card = new BookCard
            {
                BookTitle = name,
                BookPath = bookPath
            };
            try
            {
                //加载目录树
                card.ChapterTitles = LoadChapterTitles(card.BookPath);

            }
            catch (Exception e)
            {
                MessageBox.Show(name + "-数据损坏，请删除后，重新下载！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            //添加书籍数据进入本地书籍列表
            this.books_list.Add(book);
            card.readButton.Click += new EventHandler(this.ReadBook_Click);
            card.deleteButton.Click += new EventHandler(this.DeleteBook_Click);
            Invoke(new AddControlHandle(AddToShelf), new object[]
            {
                card
            });
            // Shown after each single file, so one valid book is enough to open the side column.
            Invoke(new InvokeHandle(ShowSidePanel));
        }

        /// <summary>
        /// Overwrites the file's first four bytes in place, then renames it to the same name with
        /// .db. From then on it is opened as an SQLite database. The header is written before the
        /// move, so a failed move leaves the rewritten bytes under the original extension.
        /// </summary>
        private void ConvertToDb(string filename, string type)
        {
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                fs.Position = 0L;
                fs.WriteByte(0x53);
                fs.WriteByte(0x51);
                fs.WriteByte(0x4c);
                fs.WriteByte(0x69);
            }
            File.Move(filename, Path.ChangeExtension(filename, ".db"));
        }

        private void ClearReadOnly(string fileName)
        {
            // The read-only flag is cleared so that ConvertToDb can open the file for writing and
            // DeleteBook_Click can delete it.
            if ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                File.SetAttributes(fileName, File.GetAttributes(fileName) & ~FileAttributes.ReadOnly);
            }
        }
        /// <summary>
        /// Called through Invoke from the loaders so the panel is changed only on the UI thread.
        /// </summary>
        private void AddToShelf(Control control)
        {
            shelfPanel.Controls.Add(control);
        }
        private void ClearShelf()
        {
            shelfPanel.Controls.Clear();
        }
        /// <summary>
        /// Sets the shelf background and opens the 300-pixel side column.
        /// </summary>
        private void ShowSidePanel()
        {
            shelfPanel.BackgroundImage = Resources.bk;
            mainLayoutPanel.ColumnStyles[1].Width = 300;
        }
        private void RefreshShelf_Click(object sender, EventArgs e)
        {
            LoadShelf();
        }

        /// <summary>
        /// Finds the card as the parent of the clicked button. After confirmation it deletes the
        /// .db file and rebuilds the whole shelf from config.txt. A book listed as a single file
        /// then fails its File.Exists check and disappears from the shelf.
        /// </summary>
        private void DeleteBook_Click(object sender, EventArgs e)//删除按钮
        {
            BookCard card = (sender as SkinButton).Parent as BookCard;
            if (MessageBox.Show("确定删除：" + card.BookTitle + "？", "提示",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                //删除本地书籍
                try
                {
                    if (File.Exists(card.BookPath))
                    {
                        File.Delete(card.BookPath);
                        RefreshShelf_Click(null, null);
                    }
                }
                catch (IOException x)
                {
                    MessageBox.Show("错误：" + x.Message, "删除书籍失败");
                }
            }
        }

        private void ReadBook_Click(object sender, EventArgs e)//继续阅读按钮
        {
            // Resets the side tabs to the contents page and swaps the shelf group for the reader
            // group before loading the book.
            tabBooks.SelectedIndex = 0;

            shelfGroupBox.Visible = false;
            readerGroupBox.Visible = true;

            mainTabControl.SelectedIndex = 1;

            BookCard card = (sender as SkinButton).Parent as BookCard;
            // Set before any loading starts, so SaveCurrentChapter and the code below all work on
            // this card's file.
            this.connectionString = "data source =" + card.BookPath;
            openBookTitle = card.BookTitle;

            InitReader();//列表选项加载
            isBindingChapters = true;
            LoadBookmarks();
            // Chapters load on a background thread, with isBindingChapters already true, while
            // bookmarks load here on the UI thread.
            new Thread(new ThreadStart(LoadChapters)) { IsBackground = true }.Start();

            HideReaderButtons();
        }

        /// <summary>
        /// Stores the contents list's selected index as text in the alias column of config row id 1
        /// of the open book's database. For example, a selection of 12 stores "12". Errors from the
        /// update are swallowed, but a failed Open propagates to the caller.
        /// </summary>
        public void SaveCurrentChapter()
        {

            if (connectionString == "")
            {
                return;
            }
            else
            {
                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {

                        try
                        {
                            command.CommandText = "update config set alias= :alias  where id=1";
                            // The parameter name "alias" binds to the ":alias" placeholder in the
                            // statement above.
                            SQLiteParameter title = command.Parameters.Add("alias", DbType.String);
                            title.Value = this.tocListView.SelectedItemIndex.ToString();
                            command.ExecuteNonQuery();
                            return;
                        }
                        catch (Exception x)
                        {
                            return;
                        }
                    }
                }

            }
        }

    }
}
