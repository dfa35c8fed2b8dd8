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

        private List<books_price> books;


        public bool is_currentChapter;

        private SkinChatRichTextBox rtxbChat;

        private readonly bool isOldBooks = false;

        private Point mouseOffset;

        private const int WM_VSCROLL = 277;

        private int min;

        private int max;

        private const int SB_VERT = 1;

        private const int SB_THUMBPOSITION = 4;

        private IContainer components;

        private NotifyIcon notifyIcon1;

        private SkinTextBox txt_search;

        private SkinFlowLayoutPanel details;

        private SkinTrackBar trackBar1;

        private FastList treeView1;

        private SkinSplitContainer splitContainer1;

        private Label label1;

        private SkinGroupBox groupBox2;

        private SkinTabControl skinTabControl2;

        private SkinTabPage skinTabPage1;

        private SkinTabPage skinTabPage2;

        private SkinFlowLayoutPanel big_panel;

        private SkinButton btn_return;

        private SkinGroupBox groupBox1;

        private SkinTextBox txt_bInfo;

        private Label lbl_bInfo;

        private FastList skinTreeView1;

        private SkinTabControl tabBooks;

        private SkinTabPage skinTabPage3;

        private SkinTabPage skinTabPage4;

        private SkinButton btn_new_books;

        private SkinButton btn_zhongyi;

        private SkinButton btn_guji;

        private SkinButton btn_xianzhi;

        private SkinButton btn_books_update;

        private SkinFlowLayoutPanel skinFlowLayoutPanel1;

        private PictureBox pictureBox1;

        private TableLayoutPanel tableLayoutPanel1;

        private TableLayoutPanel tableLayoutPanel_right;

        private SkinButton btn_download;

        private SkinButton skinButton1;

        private SkinButton skinButton2;

        private SkinToolStrip skinToolStrip1;

        private ToolStripButton btn_add_url;

        private ToolStripButton btn_add_label;

        private ToolStripButton btn_del_label;

        private ToolStripButton btn_chapter_up;

        private ToolStripButton btn_chapter_down;

        private ToolStripButton btn_prev_page;

        private ToolStripButton btn_next_page;

        private SkinToolStrip skinToolStrip2;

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

        public string cs = "";

        private string btnUrl = "";

        private string middleIcon = "";

        private string user_id = "";

        private string dbfileopen = "";

        private int middleSize = 100;

        private string notice = "";

        private string searchKey = "";

        private List<string> paths = new List<string>();

        private List<string> books_infos = new List<string>();

        private List<string> books_labels = new List<string>();

        private List<string> books_contents = new List<string>();

        private List<string> types = new List<string>();

        private List<Book> books_list = new List<Book>();

        private loading_form frmloading = new loading_form();

        private float currentScale = 1f;
        public FormMain()
        {
            InitializeComponent();
        }

        private void FrmMain_Shown(object sender, EventArgs e)
        {

            skinTabControl2.SelectedTab = skinTabPage1;//默认打开我的书柜

            groupBox2.Visible = false;

            splitContainer1.SplitterWidth = 20;

            skinTabControl2.DrawType = DrawStyle.None;

            skinTabControl2.Dock = DockStyle.Fill;

            skinTabControl2.Appearance = TabAppearance.FlatButtons;

            skinTabControl2.SizeMode = TabSizeMode.Fixed;

            details.AutoScroll = true;

            tableLayoutPanel1.ColumnStyles[1].Width = 0;

            //输入搜索功能
            txt_search.SkinTxt.TextChanged += new EventHandler(this.txt_search2);

            txt_bInfo.SkinTxt.TextChanged += new EventHandler(this.txt_bInfo2);

            //更新检查
            Updater.CheckUpdateSimple("http://books.example/win_update/{0}", "update.xml");

            //加载书籍列表
            searchBooks();

            new Thread(new ThreadStart(LoadNetData)) { IsBackground = true }.Start();
        }

        private void txt_bInfo2(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txt_bInfo.Text))
            {
                ClearChapterSearch_Click(null, null);
                txt_bInfo.Icon = null;
            }
            else
            {
                FilterChapters();
            }
        }

        private void txt_search2(object sender, EventArgs e)
        {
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

        public void LoadNetData()
        {
            // 确认在工作线程中执行
            try
            {
                WebRequest request = WebRequest.Create(" http://books.example/data.txt");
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
                    serializerData(data);
                    using (StreamWriter streamWriter = new StreamWriter("data.config", false, Encoding.Default))
                    {
                        streamWriter.Write(data);
                    }
                }
            }
            catch (Exception e)
            {
                showLocalData();
            }
            // The window may have been closed while the request was pending.
            if (!IsDisposed)
            {
                Invoke(new SolveDataDispaly(ShowUIControl));
            }
        }

        public void showLocalData()
        {
            try
            {
                using (StreamReader streamReader = new StreamReader("data.config", Encoding.Default))
                {
                    string data = streamReader.ReadToEnd();
                    if (data != "")
                    {
                        serializerData(data);
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        public void serializerData(string strData)
        {
            //创建json序列化对象
            JavaScriptSerializer jsS = new JavaScriptSerializer();
            data d = jsS.Deserialize<data>(strData);
            notice = d.notice;
            books = d.books_price;
            
        }

        public void ShowUIControl()
        {
            if (books_list.Count > 0)
            {
                lbl_notice.Text = notice;
                tableLayoutPanel1.ColumnStyles[1].Width = 300;
            }
            else
            {
                lbl_notice.Text = "";
                tableLayoutPanel1.ColumnStyles[1].Width = 0;
            }
        }



        private void FrmMain_Closing(object sender, FormClosingEventArgs e)
        {
            try
            {
                //更新保存目录节点索引
                cur_chapter();
            }
            catch (Exception ex)
            {
            }
        }

        public void searchBooks()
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
                Invoke(new SolveDataDispaly(clear_label));
                this.books_list.Clear();
                foreach (string config in configs)
                {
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
                    lv_click(null);
                    Invoke(new SolveDataDispaly(ShowButton));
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
                        File_Attributes_ReadOnly(file.FullName);
                        UpdateTopstuff(file.FullName, ".ts");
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
                        File_Attributes_ReadOnly(file.FullName);
                        UpdateTopstuff(file.FullName, ".dat");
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
                files = root.GetFiles("*.db", SearchOption.AllDirectories);
                foreach (FileInfo file in files)
                {
                    try
                    {
                        File_Attributes_ReadOnly(file.FullName);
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
            foreach (FileInfo file2 in files)
            {
                string name = file2.Name.Replace(".db", "");
                Book book = new Book
                {
                    BookTag = name,
                    BookPath = file2.FullName
                };
                if (this.books_list.FindAll(delegate (Book s)
                {
                    return s.BookTag.Equals(book.BookTag);
                }).Count <= 0)
                {
                    bk list_book = new bk
                    {
                        fTitle = name,
                        fbkpath = file2.FullName
                    };
                    try
                    {
                        //加载目录树
                        list_book.skinTreeView1 = LoadCatalogueTree(list_book.fbkpath);

                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(name + "-数据损坏，请删除后，重新下载！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        continue;
                    }

                    //添加书籍数据进入本地书籍列表
                    this.books_list.Add(book);
                    list_book.skinButton1.Click += new EventHandler(this.SKinButton1_Click);
                    list_book.skinButton2.Click += new EventHandler(this.SkinButton2_Click);
                    if (isOldBooks)
                    {
                        list_book.BackColor = Color.White;
                        list_book.skinFlowLayoutPanel1.BackColor = Color.White;
                    }
                    Invoke(new RefreshPaihangBang(AddControlsToMore), new object[]
                    {
                        list_book
                    });
                }
            }
        }

        private void LoadBooks(string bookPath)
        {
            if (!File.Exists(bookPath))
            {
                return;
            }

            try
            {
                File_Attributes_ReadOnly(bookPath);
            }
            catch
            {

            }
            if (bookPath.Substring(bookPath.Length - 3) == ".ts")
            {
                try
                {
                    UpdateTopstuff(bookPath, ".ts");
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
                    UpdateTopstuff(bookPath, ".dat");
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
                return;
            }
            bk list_book = new bk
            {
                fTitle = name,
                fbkpath = bookPath
            };
            try
            {
                //加载目录树
                list_book.skinTreeView1 = LoadCatalogueTree(list_book.fbkpath);

            }
            catch (Exception e)
            {
                MessageBox.Show(name + "-数据损坏，请删除后，重新下载！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            //添加书籍数据进入本地书籍列表
            this.books_list.Add(book);
            list_book.skinButton1.Click += new EventHandler(this.SKinButton1_Click);
            list_book.skinButton2.Click += new EventHandler(this.SkinButton2_Click);
            Invoke(new RefreshPaihangBang(AddControlsToMore), new object[]
            {
                list_book
            });
            Invoke(new SolveDataDispaly(ShowButton));
        }

        private void UpdateTopstuff(string filename, string type)
        {
            using (System.IO.FileStream fs = new FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
            {
                fs.Position = 0L;
                fs.WriteByte(0x53);
                fs.WriteByte(0x51);
                fs.WriteByte(0x4c);
                fs.WriteByte(0x69);
            }
            File.Move(filename, Path.ChangeExtension(filename, ".db"));
        }

        private void File_Attributes_ReadOnly(string fileName)
        {
            if ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                File.SetAttributes(fileName, File.GetAttributes(fileName) & ~FileAttributes.ReadOnly);
            }
        }
        private void AddControlsToMore(Control control)
        {
            big_panel.Controls.Add(control);
        }
        private void clear_label()
        {
            big_panel.Controls.Clear();
        }
        private void ShowButton()
        {
            big_panel.BackgroundImage = Resources.bk;
            tableLayoutPanel1.ColumnStyles[1].Width = 300;
        }
        private void btn_perch_Click(object sender, EventArgs e)
        {
            searchBooks();
        }

        private void SkinButton2_Click(object sender, EventArgs e)//删除按钮
        {
            bk mid = (sender as SkinButton).Parent as bk;
            if (MessageBox.Show("确定删除：" + mid.fTitle + "？", "提示",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                //删除本地书籍
                try
                {
                    if (System.IO.File.Exists(mid.fbkpath))
                    {
                        System.IO.File.Delete(mid.fbkpath);
                        btn_perch_Click(null, null);
                    }
                }
                catch (System.IO.IOException x)
                {
                    MessageBox.Show("错误：" + x.Message, "删除书籍失败");
                }
            }
        }

        private void SKinButton1_Click(object sender, EventArgs e)//继续阅读按钮
        {
            tabBooks.SelectedIndex = 0;

            groupBox1.Visible = false;
            groupBox2.Visible = true;

            skinTabControl2.SelectedIndex = 1;

            bk ext = (sender as SkinButton).Parent as bk;
            this.cs = "data source =" + ext.fbkpath;
            dbfileopen = ext.fTitle;

            InitReader();//列表选项加载
            is_currentChapter = true;
            LoadBookmarks();
            new Thread(new ThreadStart(LoadChapters)) { IsBackground = true }.Start();

            HideReaderButtons();
        }

        public void cur_chapter()
        {

            if (cs == "")
            {
                return;
            }
            else
            {
                using (SQLiteConnection connection = new SQLiteConnection(cs))
                {
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {

                        try
                        {
                            command.CommandText = "update config set alias= :alias  where id=1";
                            SQLiteParameter title = command.Parameters.Add("alias", DbType.String);
                            title.Value = this.treeView1.SelectedItemIndex.ToString();
                            command.ExecuteNonQuery();
                            return;
                        }
                        catch (System.Exception x)
                        {
                            return;
                        }
                    }
                }

            }
        }

    }
}
