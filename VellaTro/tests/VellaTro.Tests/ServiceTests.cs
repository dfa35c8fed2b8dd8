/*
 * Covers FormMain features beyond plain reading: bookmarks, global search, paid-chapter
 * registration, server data and its cache, the update check, and outbound links. Server tests call
 * Ui.Server before Ui.Open so that the form's web requests reach a local HTTP server through the
 * default proxy. Dialogs are driven by Ui.OnDialog handlers and message boxes by Ui.Answer, and
 * the texts they showed are checked with Ui.Said. State that must persist is read back from the
 * book file with Books.Config.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CCWin.SkinControl;
using FastTreeNS;
using Xunit;

namespace VellaTro.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Served as data.txt. It holds a notice and a price entry whose k is the series name S1
        /// and whose v is the price 99; the registration test expects both.
        /// </summary>
        private const string Data = "{\"notice\":\"公告甲\",\"books_price\":[{\"k\":\"S1\",\"v\":99}]}";

        /// <summary>
        /// Takes an existing book path so that the test can later read that book's stored config.
        /// </summary>
        private static FormMain Read(string book)
        {
            FormMain form = Ui.Open(book);
            Ui.Read(form);
            return form;
        }

        [Fact]
        public void BookmarksAddListOpenDeleteAndPersist() => Ui.Run(() =>
        {
            string book = Books.Make(Path.Combine(Books.NewDir(), "书.db"));
            FormMain form = Read(book);
            var list = Ui.Get<FastList>(form, "tocListView");
            var marks = Ui.Get<FastList>(form, "bookmarkListView");
            // Adding the same chapter twice must succeed once and then report that the bookmark
            // exists. Labels are stored with a comma before each title.
            Ui.ClickRow(list, 1);
            Ui.Until(() => Ui.Idle(form));
            Ui.Click(Ui.Get<ToolStripItem>(form, "btn_add_label"));
            Ui.Click(Ui.Get<ToolStripItem>(form, "btn_add_label"));
            Assert.True(Ui.Said("添加收藏成功") && Ui.Said("收藏已存在"));
            Assert.Equal(",第2章", Books.Config(book, "labels"));
            Assert.Equal(1, marks.ItemCount);
            Ui.ClickRow(list, 0);
            Ui.Until(() => Ui.Idle(form));
            // Double-clicking the bookmark from chapter 1 must open chapter 2.
            Ui.ClickRow(marks, 0, 2);
            Ui.Until(() => Ui.Get<RichTextBox>(form, "contentRichTextBox").Text.Contains("第2章正文") && Ui.Idle(form));
            // After that double-click no bookmark is selected, so delete only reports that none
            // was chosen.
            Ui.Click(Ui.Get<ToolStripItem>(form, "btn_del_label"));
            Assert.True(Ui.Said("没有选择收藏"));
            // A single click at x 5 selects the row. The OK answer then confirms the delete, which
            // empties both the stored labels and the list.
            Ui.ClickRow(marks, 0, x: 5);
            Ui.Answer = DialogResult.OK;
            Ui.Click(Ui.Get<ToolStripItem>(form, "btn_del_label"));
            Assert.Equal("", Books.Config(book, "labels"));
            Assert.Equal(0, marks.ItemCount);
        });

        [Fact]
        public void BookmarkThatNamesNoChapterOpensNothing() => Ui.Run(() =>
        {
            // A title with a comma is stored comma-joined and comes back in pieces.
            FormMain form = Read(Books.Make(Path.Combine(Books.NewDir(), "书.db"), labels: ",第2章,上"));
            // Row 1 is the piece "上", which matches no chapter title, so the first chapter stays
            // open.
            Ui.ClickRow(Ui.Get<FastList>(form, "bookmarkListView"), 1, 2);
            Assert.Equal("第1章", Ui.Get<Label>(form, "chapterTitleLabel").Text);
        });

        [Fact]
        public void GlobalSearchPicksAndOpensTheFirstMatch() => Ui.Run(() =>
        {
            // search: true makes a book that supports global search. The dialog handler types the
            // keyword and clicks the first result row.
            FormMain form = Read(Books.Make(Path.Combine(Books.NewDir(), "书.db"), search: true));
            var button = Ui.Get<SkinButton>(form, "btn_global_search");
            Form dialog = null;
            Ui.OnDialog = d =>
            {
                dialog = d;
                d.Controls.OfType<TextBox>().Single().Text = "关键字";
                Ui.ClickRow(((GlobalSearchForm)d).ResultList, 0);
            };
            Ui.Click(button);
            // The button stays disabled while the search dialog is open.
            Assert.False(button.Enabled);
            Ui.Until(() => Ui.Strings(form, "displayTitles").SequenceEqual(new[] { "第2章" }) && Ui.Get<RichTextBox>(form, "contentRichTextBox").Text.Contains("第2章正文") && Ui.Idle(form));
            // The handler runs on the dialog's thread, so the close is posted there with
            // BeginInvoke. Closing must restore all three chapter titles.
            dialog.BeginInvoke(new Action(dialog.Close));
            Ui.Until(() => Ui.Strings(form, "displayTitles").Count == 3);

            // A book made without search support must refuse global search with a message.
            form = Read(Books.Make(Path.Combine(Books.NewDir(), "书.db")));
            Ui.Click(Ui.Get<SkinButton>(form, "btn_global_search"));
            Assert.True(Ui.Said("当前书籍暂不支持全局搜索"));
        });

        [Fact]
        public void PaidChapterAsksToRegisterAndStaysRefused() => Ui.Run(() =>
        {
            // tag1 "0" with alias "1" opens at a chapter beyond the free ones, so reading it
            // triggers registration.
            string book = Books.Make(Path.Combine(Books.NewDir(), "书.db"), tag1: "0", alias: "1");
            Ui.Server("data.txt", Data);
            FormMain form = Ui.Open(book);
            register shown = null;
            string code = new string('K', 356);
            Ui.OnDialog = d =>
            {
                shown = (register)d;
                // The handler answers No to the later message boxes, enters a 356-character code
                // in the editable box, and presses the dialog's only button.
                Ui.Answer = DialogResult.No;
                d.Controls.OfType<TextBox>().Single(t => !t.ReadOnly).Text = code;
                d.Controls.OfType<Button>().Single().PerformClick();
            };
            Ui.Click(Ui.Cards(form)[0].readButton);
            // The free-chapters refusal is expected twice.
            Ui.Until(() => Ui.Messages.Count(m => m.Contains("前0章节免费")) == 2);
            Assert.Equal(code, Books.Config(book, "license"));
            // The submitted text is the machine id followed by the series name S1. The price and
            // notice come from the served data.
            Assert.Equal(File.ReadAllText("/etc/machine-id").Trim() + "S1", shown.SubmitText);
            Assert.Equal("99", shown.Price);
            Assert.Equal("公告甲", shown.Notice);
            Assert.Equal(0, shown.FreeChapters);
            // Nothing visible with text may be shown in the view panel, so the refused chapter
            // stays hidden.
            Assert.Empty(Ui.Get<Panel>(form, "viewPanel").Controls.OfType<Control>().Where(c => c.Visible && c.Text != ""));

            // A series with no price entry must leave Price null.
            Ui.Set(form, "seriesName", "S9");
            Ui.OnDialog = d => { shown = (register)d; d.Close(); };
            Ui.Call(form, "ShowRegister", "x", false);
            Assert.Null(shown.Price);
        });

        [Fact]
        public void ServerDataIsShownAndCachedCacheReadWhenDown() => Ui.Run(() =>
        {
            string book = Books.Make(Path.Combine(Books.NewDir(), "书.db"));
            Ui.Server("data.txt", Data);
            FormMain form = Ui.Open(book);
            var notice = Ui.Get<ToolStripItem>(form, "lbl_notice");
            Ui.Until(() => notice.Text == "公告甲");
            // Served data also sets the second column of the main layout to 300 and is cached in
            // data.config.
            Assert.Equal(300, Ui.Get<TableLayoutPanel>(form, "mainLayoutPanel").ColumnStyles[1].Width);
            Assert.Contains("公告甲", File.ReadAllText("data.config"));

            File.WriteAllText("data.config", Data.Replace("公告甲", "缓存公告"));
            // The server started for the first Open is killed by this second Open, and the proxy
            // falls back to a closed port. The notice must therefore come from the edited cache.
            form = Ui.Open(book);
            notice = Ui.Get<ToolStripItem>(form, "lbl_notice");
            Ui.Until(() => notice.Text == "缓存公告");
        });

        [Theory]
        [InlineData("9.0.0.0", true)]
        [InlineData("1.0.0.0", false)]
        public void UpdateCheckTellsOfANewerVersion(string version, bool told) => Ui.Run(() =>
        {
            Ui.Server("win_update/update.xml", "<UpdateInfo><version>" + version + "</version></UpdateInfo>");
            Ui.Open(Books.Make(Path.Combine(Books.NewDir(), "书.db")));
            // A fixed wait is used because the negative case has no event to wait for.
            Ui.Pump(1500);
            Assert.Equal(told, Ui.Said("发现新版本 " + version + "（当前版本 1.0.0.0）"));
        });

        [Fact]
        public void AboutAndLinksOpen() => Ui.Run(() =>
        {
            string log = Path.Combine(Books.NewDir(), "urls.log");
            // The repository's stubs/browser directory goes first on PATH, so each opened address
            // is appended as one line to the log named by XDG_OPEN_LOG.
            Environment.SetEnvironmentVariable("XDG_OPEN_LOG", log);
            Environment.SetEnvironmentVariable("PATH", Ui.Repo + "/stubs/browser:" + Environment.GetEnvironmentVariable("PATH"));
            FormMain form = Ui.Open(Books.Make(Path.Combine(Books.NewDir(), "书.db")));
            Ui.Click(Ui.Get<ToolStripItem>(form, "btn_about"));
            Assert.True(Ui.Said("About"));
            foreach (string link in new[] { "btn_new_books", "btn_books_update", "btn_xianzhi", "btn_guji", "btn_zhongyi", "btnJiaPu", "btn_download" })
            {
                Ui.Click(Ui.Get<SkinButton>(form, link));
            }
            Ui.Call(Ui.Get<PictureBox>(form, "logoPictureBox"), "OnClick", EventArgs.Empty);
            // Seven link buttons plus the logo click make eight lines. The logo's address is the
            // last one.
            Ui.Until(() => File.Exists(log) && File.ReadAllLines(log).Length == 8);
            Assert.Contains("https://jiapu.library.example/", File.ReadAllLines(log));
            Assert.Equal("https://library.example/", File.ReadAllLines(log).Last());
        });
    }
}
