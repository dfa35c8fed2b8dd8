/*
 * Drives the reading side of the main form. InitReader loads config row 1 from the SQLite book
 * database and prepares viewPanel for content type "0" (image pages), "1" (rich text) or "2" (PDF
 * pages). LoadChapters fills the id and title lists in id order and opens the start chapter.
 * LoadChapterData fetches one chapter's blob: chapters up to the free index are read as stored,
 * and later ones are unpacked through native calls that take the license code and series name. The
 * result is split into length-prefixed chunks, each passed through Invoke to the matching Add or
 * Append method, and BackToShelf_Click clears all of this again.
 */
using CCWin;
using CCWin.SkinControl;
using FastTreeNS;
using PdfiumViewer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Windows.Forms;

namespace VellaTro
{
    /// <summary>
    /// 主界面
    /// </summary>
    public partial class FormMain : Skin_Metro
    {
        #region 左侧导航按钮
        /// <summary>
        /// Leaves the reader and resets its state. The view cleanup below depends on contentType,
        /// which still holds the value set by the last LoadConfig.
        /// </summary>
        private void BackToShelf_Click(object sender, EventArgs e)
        {
            this.btn_global_search.Enabled = true;
            this.mainTabControl.SelectedIndex = 0;
            this.tabBooks.SelectedIndex = 0;
            this.readerGroupBox.Visible = false;
            this.shelfGroupBox.Visible = true;
            this.books_labels.Clear();
            this.bookmarkListView.ItemCount = 0;
            this.chapterTitleLabel.Text = "";
            Text = "时光图书馆经典珍藏系列";
            this.HideReaderButtons();
            // Each content type leaves different controls in viewPanel, so each branch calls the
            // cleanup that matches what its own load path added.
            if (this.contentType == "0")
            {
                Invoke(new InvokeHandle(this.ClearImagePages));
            }
            else if (this.contentType == "1")
            {
                // The saved zoom is reset before ClearRichText, which reapplies zoomFactor to the
                // box when the box still holds text.
                this.zoomFactor = 1f;
                // Passing true also empties viewPanel, which removes the rich text box created in
                // InitReader.
                Invoke(new ClearDocHandle(this.ClearRichText), true);
            }
            else if (this.contentType == "2")
            {
                Invoke(new InvokeHandle(this.ClearViewPanel));
            }
            // These lists are emptied because LoadChapters appends to chapterIds and chapterTitles
            // rather than replacing them, so the next book must start from empty lists.
            this.chapterTitles.Clear();
            this.displayTitles.Clear();
            this.chapterIds.Clear();
            this.displayIds.Clear();
            this.searchKey = "";
            this.tocListView.ItemCount = 0;
            this.RefreshShelf_Click(null, null);
            this.ShowBookShelf();
        }
        #endregion
        #region 初始化一些东西
        /// <summary>
        /// The config row is read first because every branch below depends on the contentType it
        /// sets. The slider starts at 20 for image pages, which gives a PageWidth of 20 × 21 = 420.
        /// Rich text and PDF start at 50, the value ResetZoom also uses and the value that paged
        /// PDF views divide by to get a zoom of 1.0.
        /// </summary>
        public void InitReader()
        {
            LoadConfig();
            if (contentType == "0")
            {
                zoomTrackBar.Value = 20;
                viewPanel.AutoScroll = true;
            }
            else if (contentType == "1")
            {
                // Rich text is shown in a single box sized to the panel and hidden until
                // AppendRichContent shows it. The panel itself stops scrolling because the box has
                // its own scroll bars.
                contentRichTextBox = new SkinChatRichTextBox
                {
                    Width = viewPanel.Width,
                    Height = viewPanel.Height,
                    Visible = false,
                    BackColor = Color.Bisque,
                    ScrollBars = RichTextBoxScrollBars.Both,
                    WordWrap = true,
                    PopoutImageWhenDoubleClick = false
                };
                SetCopyOnlyContextMenu(contentRichTextBox);
                // Double-clicks open images through RichTextBox_MouseDoubleClick, which is why the
                // box's own pop-out is turned off above.
                contentRichTextBox.MouseDoubleClick += RichTextBox_MouseDoubleClick;
                contentRichTextBox.MouseWheel += new MouseEventHandler(this.OnChatBoxMouseWheel);
                viewPanel.Controls.Add(contentRichTextBox);
                viewPanel.AutoScroll = false;
                zoomTrackBar.Value = 50;
            }
            else if (contentType == "2")
            {
                zoomTrackBar.Value = 50;
                viewPanel.AutoScroll = true;
            }
        }
        /// <summary>
        /// 禁止RichTextBox直接粘贴图片
        /// </summary>
        /// <param name="richTextBox"></param>
        void SetCopyOnlyContextMenu(RichTextBox richTextBox)
        {
            // The default context menu is replaced by one that holds only a copy item, so the menu
            // offers no paste entry.
            ContextMenu menu = new ContextMenu();//自定义菜单
            MenuItem copy = new MenuItem("复制");//　右键菜单增加复制功能
            copy.Click += (sender, eventArgs) =>
            {
                richTextBox.Copy();
            };
            menu.MenuItems.Add(copy);
            richTextBox.ContextMenu = menu;
        }
        /// <summary>
        /// 读取授权code、自定章节数、TAG标签
        /// </summary>
        private void LoadConfig()
        {
            // If config row 1 is missing, every field keeps its previous value and only the window
            // title changes, ending with an empty book name.
            string bookname = "";
            using (SQLiteConnection myConn = new SQLiteConnection(connectionString))
            {
                using (SQLiteCommand myCommand = new SQLiteCommand("select * from config where id=1", myConn))
                {
                    myConn.Open();
                    using (SQLiteDataReader myReader = myCommand.ExecuteReader())
                    {
                        if (myReader.HasRows)
                        {
                            while (myReader.Read())
                            {
                                licenseCode = myReader["license"].ToString();
                                bookname = myReader["name"].ToString();
                                seriesName = myReader["series"].ToString();
                                contentType = myReader["content_type"].ToString();
                                string alias = myReader["alias"].ToString();
                                // alias is the position of the chapter to open first. Empty,
                                // negative or unparsable values fall back to 0: "3" selects the
                                // fourth chapter in id order, and "-2" becomes 0.
                                try
                                {
                                    if (alias == "")
                                    {
                                        startChapterIndex = 0;
                                    }
                                    else
                                    {
                                        startChapterIndex = Convert.ToInt32(alias);
                                        if (startChapterIndex < 0)
                                        {
                                            startChapterIndex = 0;
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                    startChapterIndex = 0;
                                }
                                // tag1 sets freeChapterIndex, the position in chapterIds of the
                                // last chapter that can be read without a license. An empty or
                                // unparsable value falls back to 100. Negative values are not
                                // clamped here.
                                try
                                {
                                    string tag = myReader["tag1"].ToString();
                                    if (tag == "")
                                    {
                                        freeChapterIndex = 100;
                                    }
                                    else
                                    {
                                        freeChapterIndex = Convert.ToInt32(tag);
                                    }
                                }
                                catch (Exception)
                                {
                                    freeChapterIndex = 100;
                                }
                                // tag2 sets the PDF layout used by AddPdfPage. The value 0, which
                                // is also the fallback, gives stacked thumbnail pages; any other
                                // number gives a single paged view.
                                try
                                {
                                    string tag = myReader["tag2"].ToString();
                                    if (tag == "")
                                    {
                                        pdfPageMode = 0;
                                    }
                                    else
                                    {
                                        pdfPageMode = Convert.ToInt32(tag);
                                    }
                                }
                                catch (Exception)
                                {
                                    pdfPageMode = 0;
                                }
                            }
                        }
                    }
                }
            }
            this.Text = "时光图书馆经典珍藏系列----" + bookname;
        }
        /// <summary>
        /// 授权检测
        /// </summary>
        /// <returns></returns>
        private bool HasLicense(string dbPath)
        {
            // Opens the database at dbPath instead of connectionString and returns true when
            // config row 1 has a non-empty license. It also overwrites licenseCode, so that field
            // holds the value from the last database checked.
            bool bl = false;
            using (SQLiteConnection myConn = new SQLiteConnection("data source =" + dbPath))
            {
                using (SQLiteCommand myCommand = new SQLiteCommand("select * from config where id=1", myConn))
                {
                    myConn.Open();
                    using (SQLiteDataReader myReader = myCommand.ExecuteReader())
                    {
                        if (myReader.HasRows)
                        {
                            while (myReader.Read())
                            {
                                licenseCode = myReader["license"].ToString();
                                if (licenseCode != "")
                                {
                                    bl = true;
                                }
                            }
                        }
                    }
                }
            }
            return bl;
        }

        private void RichTextBox_MouseDoubleClick(object sender, EventArgs e)
        {
            // When the double-click lands on an image inserted by AppendRichContent, its picture
            // opens in a separate ImageDialog. Clicks on text leave SelectControl null and do
            // nothing.
            var textBox = sender as SkinChatRichTextBox;
            if (textBox.SelectControl != null)
            {
                var gif = textBox.SelectControl as GifBox;
                if (gif.Image != null)
                {
                    ImageDialog dialog = new ImageDialog();
                    dialog.Show();
                    dialog.ShowImage(gif.Image);
                }
            }
        }
        #endregion
        public void LoadChapters()
        {
            // Rows are collected into a dictionary keyed by id so they can be sorted by id
            // whatever order the query returns them in. A duplicate id throws and ends in the
            // catch below.
            Dictionary<int, string> tempDic = new Dictionary<int, string>();
            try
            {
                using (SQLiteConnection myConn = new SQLiteConnection(connectionString))
                {
                    using (SQLiteCommand myCommand = new SQLiteCommand("select title,id from content", myConn))
                    {
                        myConn.Open();
                        using (SQLiteDataReader myReader = myCommand.ExecuteReader())
                        {
                            if (myReader.HasRows)
                            {
                                while (myReader.Read())
                                {
                                     tempDic.Add(Convert.ToInt32(myReader["id"]), myReader["title"].ToString());
                                }
                            }
                            //根据key线性排序
                            foreach (KeyValuePair<int, string> entry in (from entry in tempDic orderby entry.Key ascending select entry))
                            {
                               
                                // Ids are stored as strings, and position i in chapterIds and
                                // chapterTitles describes the same chapter. LoadChapterData later
                                // compares ids numerically against chapterIds[freeChapterIndex].
                                chapterIds.Add(entry.Key.ToString());
                                chapterTitles.Add(entry.Value);                           
                            }
                            // BindChapterList receives chapterTitles itself, so its assignment
                            // keeps the same list object.
                            Invoke(new BindChapterListHandle(BindChapterList), chapterTitles);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A failure while reading or parsing stops here without opening any chapter.
                MessageBox.Show("当前书籍数据损坏，请重新下载！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                return;
            }
            // Opens the chapter at the configured start position after the list has been bound.
            Invoke(new SelectChapterHandle(SelectStartChapter), startChapterIndex);
        }

        private void SelectStartChapter(int targetindex)
        {
            // targetindex is a position in the id-sorted lists, not a chapter id. OpenChapter
            // receives the id stored at that position.
            this.chapterTitleLabel.Text = this.chapterTitles[targetindex];
            this.tocListView.SelectItem(targetindex, true);
            this.OpenChapter(this.chapterIds[targetindex]);
        }
        #region 章节列表
        /// <summary>
        /// 书籍章节名称数据 目录和子目录数据
        /// </summary>
        /// <param name="titles"></param>
        public void BindChapterList(List<string> titles)
        {
            //每一章的名称列表
            this.chapterTitles = titles;

            //将书内部章节名称绑定到listview中数据上去
            this.displayTitles.Clear();
            // displayTitles and displayIds start as full copies of the chapter lists. The list
            // view shows the display copies, so the originals stay intact as the full book order.
            this.chapterTitles.ForEach(i =>
            {
                this.displayTitles.Add(i);
            });

            this.displayIds.Clear();
            this.chapterIds.ForEach(j =>
            {
                this.displayIds.Add(j);
            });

            // Setting ItemCount makes the virtual list ask TocList_GetItemText for the text of
            // each visible row.
            this.tocListView.ItemCount = this.displayTitles.Count;
            this.isBindingChapters = false;
        }


        private void TocList_GetItemText(object sender, StringItemEventArgs e)
        {
            // The row index of the list view is used directly as a position in displayTitles.
            e.Result = this.displayTitles[e.ItemIndex];
        }
        #endregion
        /// <summary>
        /// Each image or PDF page subscribes its OnThumbnailZoom handler to this event, so raising
        /// it once reaches every page.
        /// </summary>
        public event ThumbnailDocEventHandler ThumbnailZoomChanged;

        private int PageWidth
        {
            get
            {
               // Page width in pixels grows linearly with the slider: a value of 20 gives 420 and
               // a value of 50 gives 1020.
               return 20 * (zoomTrackBar.Value + 1);                
            }
        }

        /// <summary>
        /// These attributes let a corrupted-state exception raised during the native calls reach
        /// the catch blocks below instead of ending the process. Most exits hide the loading form
        /// before returning.
        /// </summary>
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        public void LoadChapterData(object chapterId)
        {
            // The first query checks that the chapter exists and keeps its data blob in value,
            // which the licensed branch below unpacks.
            object value = new object();
            bool bl = false;
            using (SQLiteConnection myConn = new SQLiteConnection(connectionString))
            {
                using (SQLiteCommand myCommand = new SQLiteCommand("select  data from content where id=@id", myConn))
                {
                    myCommand.Parameters.AddWithValue("@id", chapterId);
                    myConn.Open();
                    using (SQLiteDataReader myReader = myCommand.ExecuteReader())
                    {
                        if (myReader.HasRows)
                        {
                            bl = true;
                            while (myReader.Read())
                            {
                                value = myReader["data"];
                            }
                        }
                        else
                        {
                            bl = false;
                        }
                    }
                }
            }
            if (!bl)
            {
                Invoke(new InvokeHandle(this.HideLoadingForm));
                MessageBox.Show("未找到该章节数据，可联系作者进行反馈！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            byte[] compressBytes = null;
            int UncompressedBytesLength = 0;
            // A chapter is free when its id is at or below the id stored at position
            // freeChapterIndex. For example, with ids 1 to 200 and freeChapterIndex 100, ids 1 to
            // 101 are free.
            if (Convert.ToInt32(chapterId) <= Convert.ToInt32(chapterIds[freeChapterIndex]))//体验章节
            {
                using (SQLiteConnection myConn = new SQLiteConnection(connectionString))
                {
                    using (SQLiteCommand myCommand = new SQLiteCommand("select data from content where id=@id", myConn))
                    {
                        myCommand.Parameters.AddWithValue("@id", chapterId);
                        myConn.Open();
                        using (SQLiteDataReader myReader = myCommand.ExecuteReader())
                        {
                            if (myReader.HasRows)
                            {
                                while (myReader.Read())
                                {
                                    compressBytes = (byte[])myReader["data"];
                                }
                            }
                        }
                    }
                }
                // The last four bytes of the blob hold the total length in big-endian order;
                // trailing bytes 00 00 01 00 give 256. The chunk loop below stops once it has
                // consumed that many bytes.
                UncompressedBytesLength = (compressBytes[compressBytes.Length - 1] & 255) | (compressBytes[compressBytes.Length - 2] & 255) << 8 | (compressBytes[compressBytes.Length - 3] & 255) << 16 | (compressBytes[compressBytes.Length - 4] & 255) << 24;
            }
            else
            {
                var licensing = false;
                // Only a license code exactly 356 characters long is passed to the check. Any
                // other length counts as unlicensed without making the call.
                if (string.IsNullOrEmpty(licenseCode) || licenseCode.Length != 356)
                    licensing = false;
                else
                {
                    try
                    {
                        // The license and the series name are both converted with the system
                        // default code page before the native check.
                        licensing = djasjfoweiraefjlsfd(Encoding.Default.GetBytes(licenseCode), Encoding.Default.GetBytes(seriesName));
                    }
                    catch (Exception)
                    {                       
                        MessageBox.Show("软件缺少skin.dll文件，请检查是否下载完整！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                // Without a license the loading form closes and the registration form opens with
                // the string from GetSkinBytesString. No content is shown.
                if (!licensing)//未授权
                {
                    Invoke(new InvokeHandle(this.HideLoadingForm));
                    try
                    {
                        string tijiao = GetSkinBytesString();
                        Invoke(new ShowRegisterHandle(ShowRegister), tijiao, true);
                    }
                    catch (Exception)
                    {
                    }
                    return;
                }
                else
                {
                    byte[] encryptedBytes = (byte[])value;
                    // For licensed chapters the length comes from the last four bytes of the
                    // stored blob, read big-endian as above. It sizes the buffer that the native
                    // result is copied into.
                    UncompressedBytesLength = (encryptedBytes[encryptedBytes.Length - 1] & 255) | (encryptedBytes[encryptedBytes.Length - 2] & 255) << 8 | (encryptedBytes[encryptedBytes.Length - 3] & 255) << 16 | (encryptedBytes[encryptedBytes.Length - 4] & 255) << 24;                 
                    compressBytes = new byte[UncompressedBytesLength];
                    try
                    {
                        // The native call returns a pointer to the unpacked bytes. Those bytes are
                        // copied into the managed buffer before the pointer is passed to
                        // djasjfoweidoafjlsfd, so compressBytes does not depend on that memory
                        // afterwards.
                        IntPtr ip = djasjfoweidoefjlsfd(Encoding.Default.GetBytes(chapterId.ToString()), Buffer.ByteLength(encryptedBytes), Encoding.Default.GetBytes(licenseCode), encryptedBytes, Encoding.Default.GetBytes(seriesName));
                        Marshal.Copy(ip, compressBytes, 0, UncompressedBytesLength);
                        djasjfoweidoafjlsfd(ip);
                    }
                    catch (Exception)
                    {                      
                        // A failure in the native step is handled like a missing license: the
                        // loading form closes and registration opens again.
                        Invoke(new InvokeHandle(this.HideLoadingForm));
                        string tijiao = GetSkinBytesString();
                        Invoke(new ShowRegisterHandle(ShowRegister), tijiao, true);
                        return;
                    }
                }
            }
            try
            {
                // The buffer is a sequence of chunks, each a 4-byte big-endian length followed by
                // that many bytes. For example, 00 00 00 05 followed by five bytes forms one chunk
                // and adds 9 to chunkLength.
                using (var subStream = new MemoryStream(compressBytes))
                {
                    var chunkLength = 0;
                    // The body runs before the test, so at least one chunk is always read. The
                    // loop ends when the consumed total reaches UncompressedBytesLength.
                    do
                    {
                        var ck = new byte[4];
                        subStream.Read(ck, 0, 4);
                        var subBytesLength = (ck[3] & 255) | (ck[2] & 255) << 8 | (ck[1] & 255) << 16 | (ck[0] & 255) << 24;
                        chunkLength += subBytesLength + 4;
                        var subBytes = new byte[subBytesLength];
                        subStream.Read(subBytes, 0, subBytesLength);
                        // Each chunk is routed by contentType. Image chunks that pass IsImage
                        // become pages, rich-text chunks are appended to the box, and each PDF
                        // chunk becomes its own document view.
                        if (contentType == "0")
                        {                            
                            if (CommonMethods.IsImage(subBytes))
                            {
                                // Invoke waits for AddImagePage to return before this using block
                                // ends.
                                using (MemoryStream stream = new MemoryStream())
                                {
                                    stream.Write(subBytes, 0, subBytes.Length);
                                    Invoke(new AddPageHandle(AddImagePage), stream);
                                }
                            }
                        }
                        else if (contentType == "1")
                        {
                            try
                            {
                                Invoke(new AppendContentHandle(AppendRichContent), subBytes);
                            }
                            catch (Exception)
                            {

                            }
                        }
                        else if (contentType == "2")
                        {
                            MemoryStream stream = new MemoryStream();
                            stream.Write(subBytes, 0, subBytes.Length);
                            Invoke(new AddPageHandle(AddPdfPage), stream);
                        }
                        subBytes = null;
                    } while (chunkLength < UncompressedBytesLength);
                    // The loading form is hidden only after every chunk has been added.
                    Invoke(new InvokeHandle(this.HideLoadingForm));
                }
            }
            catch (Exception)
            {                
                // An error while splitting or adding chunks shows a message, then opens
                // registration with false as its second argument instead of the true passed in the
                // branches above.
                Invoke(new InvokeHandle(this.HideLoadingForm));
                string tijiao = GetSkinBytesString();
                MessageBox.Show("读取书籍失败，如果已经注册，请关闭软件并重新打开！","提示");
                Invoke(new ShowRegisterHandle(ShowRegister), tijiao, false);
                return;
            }
        }

        private void AddImagePage(MemoryStream imageStream)
        {
            ImagePageView page = new ImagePageView
            {
                Dock = DockStyle.Bottom
            };
           
            // The zoom controls and search button become visible as soon as the first image page
            // arrives.
            btn_zoom_out.Visible = true;
            btn_zoom_in.Visible = true;
            zoomTrackBar.Visible = true;
            btn_global_search.Visible = true;
            // LoadImage returns the height-to-width ratio used to size the page. At a PageWidth of
            // 420 and a ratio of 1.5, the page is 630 pixels high.
            float ratio = page.LoadImage(imageStream);
            page.Width = PageWidth;
            page.Height =  Convert.ToInt32(Convert.ToDouble(PageWidth) * ratio);
            page.ImageBox.MouseMove += new MouseEventHandler(this.ViewPanel_MouseMove);
            // Each page subscribes to ThumbnailZoomChanged so that later zoom changes resize it.
            ThumbnailZoomChanged += new ThumbnailDocEventHandler(page.OnThumbnailZoom);
            viewPanel.Controls.Add(page);
            viewPanel.AutoScroll = true;
        }

        private void AddPdfPage(MemoryStream pdfStream)
        {
            var view = new PdfPageView
            {
                Dock = DockStyle.Bottom,
                ShowBookmarks=true,
                Document = PdfDocument.Load(pdfStream)
            };
            // The aspect ratio comes from the first page of the document alone, as its height
            // divided by its width.
            var ratio = view.Document.PageSizes[0].Height / view.Document.PageSizes[0].Width;
            // Mode 0 shows each document as a thumbnail view sized from PageWidth inside the
            // scrolling panel. Any other mode fills the panel with one paged view whose zoom is
            // the slider value / 50, so 50 gives 1.0 and 100 gives 2.0.
            if (pdfPageMode == 0)
            {
                btn_zoom_out.Visible = true;
                btn_zoom_in.Visible = true;
                zoomTrackBar.Visible = true;
                btn_global_search.Visible = false;
                view.Size = new Size(PageWidth, Convert.ToInt32(Convert.ToDouble(PageWidth) * ratio));
                // The view's fit-screen action calls ResetZoom, which returns the slider to 50.
                view.FitScreenClicked += new PdfPageView.fitScreenClick(ResetZoom);
                view.ShowToolbar = false;
                view.PagedMode = false;
                view.ThumbnailMode = true;
                viewPanel.AutoScroll = true;
            }
            else
            {
                btn_zoom_out.Visible = true;
                btn_zoom_in.Visible = true;
                zoomTrackBar.Visible = true;
                btn_global_search.Visible = false;
                view.Size = new Size(viewPanel.Size.Width,viewPanel.Size.Height);
                view.Renderer.Zoom =Convert.ToDouble(zoomTrackBar.Value)/50;
                view.FitScreenClicked += new PdfPageView.fitScreenClick(ResetZoom);
                view.ShowToolbar = false;
                view.PagedMode = true;
                view.ThumbnailMode = false;
                viewPanel.AutoScroll = false;
                view.GoToPage(0);
            }          
            view.Renderer.MouseMove += new MouseEventHandler(this.ViewPanel_MouseMove);
            // The view subscribes in both modes, so zoom changes also reach paged views.
            ThumbnailZoomChanged += new ThumbnailDocEventHandler(view.OnThumbnailZoom);
            viewPanel.Controls.Add(view);
        }

        private void ResetZoom()
        {
            // 50 is the starting slider value for rich text and PDF, and it gives a zoom of 1.0 in
            // paged PDF mode.
            this.zoomTrackBar.Value = 50;
        }

        private void AppendRichContent(byte[] data)
        {
            // The box and zoom controls are made visible on the first chunk, and every later chunk
            // sets them again.
            this.contentRichTextBox.Visible = true;
            btn_zoom_out.Visible = true;
            btn_zoom_in.Visible = true;
            zoomTrackBar.Visible = true;
            btn_global_search.Visible = true;
            // Data starting with one of these four signatures (JPEG, GIF, PNG, then a bitmap's
            // "BM", whose next bytes are its size) is inserted as an image. Everything else is
            // read as UTF-8 text.
            if (data[0] == 255 & data[1] == 216 & data[2] == 255 || data[0] == 71 & data[1] == 73 & data[2] == 70 || data[0] == 137 & data[1] == 80 & data[2] == 78 || data[0] == 66 & data[1] == 77)
            {
                MemoryStream memoryStream = new MemoryStream();
                memoryStream.Write(data, 0, data.Length);
                // An image is preceded by eight spaces and followed by a line break, matching the
                // trailing break that each text chunk gets.
                contentRichTextBox.AppendText("        ");
                GifBox picture = contentRichTextBox.InsertImage(Image.FromStream(memoryStream));
                // Images wider than the right pane of the reader are narrowed to its width; their
                // height is left as InsertImage set it.
                if (picture.Width > readerSplitContainer.Panel2.Width)
                {
                    picture.Width = readerSplitContainer.Panel2.Width;
                }
                contentRichTextBox.AppendText("\r\n");
                return;
            }
            // Any chunk that does not match an image signature is decoded as UTF-8 and ends with
            // its own line break.
            string text = Encoding.UTF8.GetString(data);
            contentRichTextBox.AppendText(text);
            contentRichTextBox.AppendText("\r\n");
        }

        private void ClearRichText(bool clearPanel)
        {
            // After clearing, zoom is set to 1 and then to the saved zoomFactor. Because
            // BackToShelf_Click sets zoomFactor to 1 first, both steps give 1 on that path.
            if (contentRichTextBox.Text != "")
            {
                contentRichTextBox.Clear();
                contentRichTextBox.ZoomFactor = 1f;
                contentRichTextBox.ZoomFactor = zoomFactor;
            }
            // With clearPanel the box is disposed and the panel emptied, so InitReader has to
            // create a new box before the next rich-text chapter is loaded.
            if (clearPanel)
            {
                contentRichTextBox.Dispose();
                viewPanel.Controls.Clear();
            }
        }


        private void ClearImagePages()
        {
            // Every ImagePageView releases its image first. The second loop then disposes every
            // control in the panel, including any that are not pages.
            foreach (object each in viewPanel.Controls)
            {
                var page = each as ImagePageView;
                if (page != null)
                {
                    page.ReleaseImage();
                }
            }
            // Disposing a control removes it from viewPanel.Controls. Iterating over a copied array
            // keeps the loop off the collection it is changing.
            foreach (Control page in viewPanel.Controls.Cast<Control>().ToArray())
            {
                page.Dispose();
            }
            viewPanel.Controls.Clear();
        }


    }
}
