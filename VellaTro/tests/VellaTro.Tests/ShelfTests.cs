/*
 * Tests the shelf tab: which books FormMain lists from config.txt, whose lines may name book files
 * or folders, and how adding, refreshing, searching and deleting change both the cards and
 * config.txt. Each test writes config.txt through Ui.Open and reads results from the BookCard
 * controls in shelfPanel. Titles are sorted where order is not what is being tested.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace VellaTro.Tests
{
    public class ShelfTests
    {
        [Fact]
        public void OpensOnTheShelfWithACardForEachBook() => Ui.Run(() =>
        {
            string dir = Books.NewDir();
            FormMain form = Ui.Open(Books.Make(Path.Combine(dir, "甲.db")), Books.Make(Path.Combine(dir, "乙.db")));
            // Cards follow config order, and each card is titled by its file name without
            // extension.
            Assert.Equal(new[] { "甲", "乙" }, Ui.Cards(form).Select(c => c.BookTitle));
            Assert.Equal(new[] { "第1章", "第2章", "第3章" }, Ui.Cards(form)[0].ChapterTitles);
            Assert.False(Ui.Said("未找到书籍"));
        });

        [Fact]
        public void EmptyOrMissingConfigSaysNoBooks() => Ui.Run(() =>
        {
            // An Open with no lines writes an empty config.txt, which must report that no books
            // were found.
            Ui.Open();
            Assert.True(Ui.Said("未找到书籍"));
            File.Delete(Path.Combine(Ui.AppDir, "config.txt"));
            // A FormMain is built directly here because Ui.Open would rewrite config.txt. Reset
            // clears the earlier message so that the second check sees a new one.
            Ui.Reset();
            var form = new FormMain();
            form.Show();
            Ui.Pump(300);
            // This form is not in Ui's opened list, so it is hidden here by hand.
            form.Hide();
            Assert.True(File.Exists(Path.Combine(Ui.AppDir, "config.txt")));
            Assert.True(Ui.Said("未找到书籍"));
        });
    
        private static string Make(string dir, string name) => Books.Make(Path.Combine(dir, name + ".db"));

        private static string[] Titles(FormMain form) => Ui.Cards(form).Select(c => c.BookTitle).OrderBy(t => t).ToArray();

        private static string[] Config() => File.ReadAllLines(Path.Combine(Ui.AppDir, "config.txt"));

        // A book saved as .ts or .dat has a header that is not SQLite's.
        private static string Disguise(string book, string suffix)
        {
            // Renames the book to the given suffix and overwrites its first four bytes in place;
            // the rest of the file is unchanged.
            string path = Path.ChangeExtension(book, suffix);
            File.Move(book, path);
            using (var f = File.OpenWrite(path))
            {
                f.Write(new byte[] { 1, 2, 3, 4 }, 0, 4);
            }
            return path;
        }

        [Fact]
        public void TsAndDatBooksArePatchedAndListed() => Ui.Run(() =>
        {
            string dir = Books.NewDir(), folder = Books.NewDir();
            string ts = Disguise(Make(dir, "甲"), ".ts");
            Disguise(Make(folder, "乙"), ".dat");
            Disguise(Make(folder, "丙"), ".ts");
            // Config names one .ts file directly and one folder holding a .dat and a .ts. All
            // three must be listed, and .db files must appear beside them.
            FormMain form = Ui.Open(ts, folder);
            Assert.Equal(new[] { "丙", "乙", "甲" }, Titles(form));
            Assert.True(File.Exists(Path.Combine(dir, "甲.db")) && File.Exists(Path.Combine(folder, "乙.db")));
            Assert.False(Ui.Said("数据损坏"));
        });

        [Fact]
        public void DuplicateNamesOnceDamagedBooksReportedAndSkipped() => Ui.Run(() =>
        {
            string a = Books.NewDir(), b = Books.NewDir();
            Make(a, "甲");
            Make(b, "甲");
            File.WriteAllText(Path.Combine(b, "坏.db"), "not a book");
            // The same name in two folders gives a single card. The text file is reported by name
            // and dash with the damage message, then skipped.
            FormMain form = Ui.Open(a, b, Path.Combine(b, "坏.db"));
            Assert.Equal(new[] { "甲" }, Titles(form));
            Assert.True(Ui.Said("坏-数据损坏"));
        });

        [Fact]
        public void DroppedBooksAreSavedWrongSuffixRefusedMissingEntriesDropped() => Ui.Run(() =>
        {
            string dir = Books.NewDir();
            string gone = Path.Combine(dir, "无.db");
            // Config names a file that doesn't exist.
            FormMain form = Ui.Open(gone);
            var data = new DataObject(DataFormats.FileDrop, new[] { Make(dir, "甲"), Path.Combine(dir, "乙.txt") });
            var enter = new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
            Ui.Call(form, "OnDragEnter", enter);
            // Dragging files over the form must offer a Link effect.
            Assert.Equal(DragDropEffects.Link, enter.Effect);
            // Dropping a .db and a .txt must reject the .txt with a message. config.txt is then
            // left holding only the dropped book, because the missing entry has been removed.
            Ui.Call(form, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None));
            Assert.True(Ui.Said("书籍格式不正确"));
            Assert.Equal(new[] { Path.Combine(dir, "甲.db") }, Config());
            Assert.Equal(new[] { "甲" }, Titles(form));
        });

        [Fact]
        public void FolderButtonAddsTheChosenFolderCancelAddsNothing() => Ui.Run(() =>
        {
            string dir = Books.NewDir();
            Make(dir, "甲");
            FormMain form = Ui.Open();
            // Cancelling the folder dialog must leave config.txt empty.
            Ui.OnDialog = d => d.DialogResult = DialogResult.Cancel;
            Ui.Click(Ui.Get<ToolStripItem>(form, "btn_book_path"));
            Ui.Pump(300);
            Assert.Empty(Config());
            Ui.OnDialog = d =>
            {
                ((FolderBrowserDialog)Ui.Get<CommonDialog>(d, "owner")).SelectedPath = dir;
                d.DialogResult = DialogResult.OK;
            };
            Ui.Click(Ui.Get<ToolStripItem>(form, "btn_book_path"));
            Ui.Until(() => Ui.Cards(form).Count == 1);
            Assert.Equal(new[] { dir }, Config());
        });

        [Fact]
        public void RefreshReloadsFromConfig() => Ui.Run(() =>
        {
            string dir = Books.NewDir();
            FormMain form = Ui.Open(Make(dir, "甲"));
            // An entry appended to config.txt after opening must appear after a refresh.
            File.AppendAllLines(Path.Combine(Ui.AppDir, "config.txt"), new[] { Make(dir, "乙") });
            Ui.Click(Ui.Get<ToolStripItem>(form, "btn_refresh_sheld"));
            Assert.Equal(new[] { "乙", "甲" }, Titles(form));
        });

        [Fact]
        public void SearchShowsMatchingCardsClearShowsAll() => Ui.Run(() =>
        {
            string dir = Books.NewDir();
            FormMain form = Ui.Open(Make(dir, "甲书"), Make(dir, "乙书"));
            var box = Ui.Get<Control>(form, "txt_search");
            // Typing filters the cards by title, and clearing the box shows them all again.
            box.Text = "乙";
            Assert.Equal(new[] { "乙书" }, Titles(form));
            box.Text = "";
            Assert.Equal(new[] { "乙书", "甲书" }, Titles(form));
            // Reading from a card after the filter is cleared must still bind all three chapters.
            Ui.Read(form, 1);
            Assert.Equal(3, Ui.Strings(form, "chapterTitles").Count);
        });

        [Fact]
        public void DeleteAsksThenRemovesTheBook() => Ui.Run(() =>
        {
            string dir = Books.NewDir();
            string book = Make(dir, "甲");
            FormMain form = Ui.Open(book, Make(dir, "乙"));
            Ui.Answer = DialogResult.No;
            // Answering No to the confirmation keeps the file. Answering Yes deletes the file and
            // the card, and the confirmation names the book.
            Ui.Click(Ui.Cards(form)[0].deleteButton);
            Assert.True(File.Exists(book));
            Ui.Answer = DialogResult.Yes;
            Ui.Click(Ui.Cards(form)[0].deleteButton);
            Assert.True(Ui.Said("确定删除：甲"));
            Assert.False(File.Exists(book));
            Assert.Equal(new[] { "乙" }, Titles(form));
        });
    }
}
