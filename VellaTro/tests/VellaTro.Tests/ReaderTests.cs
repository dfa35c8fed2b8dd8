/*
 * Exercises FormMain's reading view end to end on generated book files. Each test builds a book
 * with Books.Make, opens it with Ui.Open and presses a shelf card's read button through Ui.Read.
 * It then checks private controls and lists by name through Ui.Get and Ui.Strings. The tests treat
 * a content type of "0" as image pages, "1" as text with pictures and "2" as PDF pages. Every body
 * runs inside Ui.Run on the shared UI thread, and chapter loads are awaited with Ui.Until on
 * Ui.Idle before anything is asserted.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CCWin.SkinControl;
using FastTreeNS;
using Xunit;

namespace VellaTro.Tests
{
    public class ReaderTests
    {
        /// <summary>
        /// Makes a fresh book in a new directory and opens the reader on it. The arguments mean the
        /// following: alias is the saved chapter index, labels is the comma-joined bookmark titles,
        /// and tag2 picks the PDF layout. The returned form already shows its saved chapter,
        /// because Ui.Read waits until binding has finished and Idle holds.
        /// </summary>
        private static FormMain OpenBook(string contentType = "1", string alias = "", string labels = null, string tag2 = "0", int chapters = 3)
        {
            string book = Books.Make(Path.Combine(Books.NewDir(), "书.db"), contentType, chapters, alias: alias, labels: labels, tag2: tag2);
            FormMain form = Ui.Open(book);
            Ui.Read(form);
            return form;
        }

        /// <summary>
        /// The tests use the chapter title label to tell which chapter is open.
        /// </summary>
        private static string Title(FormMain form) => Ui.Get<Label>(form, "chapterTitleLabel").Text;

        [Fact]
        public void ReadButtonOpensContentsAtSavedChapterWithBookmarks() => Ui.Run(() =>
        {
            // An alias of "2" selects row 2, the third chapter. The leading comma in labels yields
            // an empty first piece that is not counted, so two bookmarks are expected. The chapter
            // ids are ten times the chapter number, as Books.Make stores them. Tab index 1 is the
            // reader; index 0 is the shelf.
            FormMain form = OpenBook(alias: "2", labels: ",第1章,第3章");
            Assert.Equal(new[] { "10", "20", "30" }, Ui.Strings(form, "chapterIds"));
            Assert.Equal(3, Ui.Get<FastList>(form, "tocListView").ItemCount);
            Assert.Equal(2, Ui.Get<FastList>(form, "tocListView").SelectedItemIndex);
            Assert.Equal("第3章", Title(form));
            Assert.Contains("第3章正文", Ui.Get<RichTextBox>(form, "contentRichTextBox").Text);
            Assert.Equal(new[] { "第1章", "第3章" }, Ui.Strings(form, "books_labels"));
            Assert.Equal(2, Ui.Get<FastList>(form, "bookmarkListView").ItemCount);
            Assert.EndsWith("书", form.Text);
            Assert.Equal(1, Ui.Get<TabControl>(form, "mainTabControl").SelectedIndex);
        });

        /// <summary>
        /// An empty, negative or non-numeric saved alias must fall back to row 0, while "1" selects
        /// row 1.
        /// </summary>
        [Theory]
        [InlineData("", 0)]
        [InlineData("-3", 0)]
        [InlineData("abc", 0)]
        [InlineData("1", 1)]
        public void AliasFallsBackToTheFirstChapter(string alias, int index) => Ui.Run(() =>
        {
            FormMain form = OpenBook(alias: alias);
            Assert.Equal(index, Ui.Get<FastList>(form, "tocListView").SelectedItemIndex);
        });

        [Fact]
        public void ImageChapterShowsEachChunkAsAPage() => Ui.Run(() =>
        {
            // Two image chunks become two ImagePageView pages, 630 and 210 pixels high. They are
            // sorted in the check so that the order they were added to the panel doesn't matter.
            FormMain form = OpenBook("0");
            var pages = Ui.Get<Panel>(form, "viewPanel").Controls.OfType<ImagePageView>().ToList();
            Assert.Equal(2, pages.Count);
            Assert.Equal(new[] { 630, 210 }, pages.Select(p => p.Height).OrderByDescending(h => h));
            Assert.True(Ui.Get<SkinTrackBar>(form, "zoomTrackBar").Visible);
        });

        [Fact]
        public void TextChapterShowsTextAndPictures() => Ui.Run(() =>
        {
            // The chapter text and the text after the embedded picture must both be present, with
            // exactly one GifBox in between.
            FormMain form = OpenBook("1");
            var text = Ui.Get<SkinChatRichTextBox>(form, "contentRichTextBox");
            Assert.Contains("第1章正文", text.Text);
            Assert.Contains("后文", text.Text);
            GifBox box = text.Controls.OfType<GifBox>().Single();
            // Sampling the centre pixel of a screen shot checks that the picture is really painted
            // in SteelBlue, not merely placed.
            Assert.Equal(Color.SteelBlue.ToArgb(), Ui.Shot(box).GetPixel(box.Width / 2, box.Height / 2).ToArgb());
        });

        /// <summary>
        /// With tag2 "0" each PdfPageView is 1530 pixels high, one after the other. With "1" each
        /// view is in paged mode and as tall as the panel.
        /// </summary>
        [Theory]
        [InlineData("0")]
        [InlineData("1")]
        public void PdfChapterAsListOrSinglePage(string tag2) => Ui.Run(() =>
        {
            FormMain form = OpenBook("2", tag2: tag2);
            var panel = Ui.Get<Panel>(form, "viewPanel");
            var views = panel.Controls.OfType<PdfPageView>().ToList();
            Assert.Equal(2, views.Count);
            Assert.All(views, v => Assert.Equal(tag2 != "0", v.PagedMode));
            Assert.All(views, v => Assert.Equal(tag2 == "0" ? 1530 : panel.Height, v.Height));
            // Global search is hidden for PDF chapters.
            Assert.False(Ui.Get<SkinButton>(form, "btn_global_search").Visible);
            Ui.Click(Ui.Get<ToolStripItem>(form, "btn_chapter_down"));
            // The title change alone is not enough, since the load runs asynchronously; Idle also
            // waits for the loading form to hide.
            Ui.Until(() => Ui.Idle(form) && Title(form) == "第2章");
            // Moving to another chapter must dispose the previous chapter's page views rather than
            // leave them behind.
            Assert.All(views, v => Assert.True(v.IsDisposed));
        });

        [Fact]
        public void ClickPrevNextOpenChapters() => Ui.Run(() =>
        {
            FormMain form = OpenBook();
            var list = Ui.Get<FastList>(form, "tocListView");
            var text = Ui.Get<RichTextBox>(form, "contentRichTextBox");
            // Row 2 opens chapter 3, up then goes to chapter 2, and down returns to chapter 3.
            Ui.ClickRow(list, 2);
            Ui.Until(() => text.Text.Contains("第3章正文") && Ui.Idle(form));
            Ui.Click(Ui.Get<ToolStripItem>(form, "btn_chapter_up"));
            Ui.Until(() => text.Text.Contains("第2章正文") && Ui.Idle(form));
            Ui.Click(Ui.Get<ToolStripItem>(form, "btn_chapter_down"));
            Ui.Until(() => text.Text.Contains("第3章正文") && Ui.Idle(form));
            Assert.Equal("第3章", Title(form));
            // Resetting ItemCount to 0 and back is expected to drop the list's selection. Next
            // then has no selected row and must show the message that no chapter is selected on
            // the left.
            list.ItemCount = 0;
            list.ItemCount = 3;
            Ui.Click(Ui.Get<ToolStripItem>(form, "btn_chapter_down"));
            Assert.True(Ui.Said("左侧未选择章节"));
        });

        [Fact]
        public void ChapterSearchFiltersAndKeepsIdsAligned() => Ui.Run(() =>
        {
            FormMain form = OpenBook();
            var box = Ui.Get<SkinTextBox>(form, "txt_chapter_search");
            var list = Ui.Get<FastList>(form, "tocListView");
            // Typing "3" leaves only the third chapter. displayIds must shrink with displayTitles,
            // so that clicking filtered row 0 opens id 30 and not the first chapter.
            box.Text = "3";
            Assert.Equal(new[] { "第3章" }, Ui.Strings(form, "displayTitles"));
            Assert.Equal(new[] { "30" }, Ui.Strings(form, "displayIds"));
            Ui.ClickRow(list, 0);
            Ui.Until(() => Ui.Get<RichTextBox>(form, "contentRichTextBox").Text.Contains("第3章正文") && Ui.Idle(form));
            // Clearing the search restores all three rows and ids in their original order.
            box.Text = "";
            Assert.Equal(3, list.ItemCount);
            Assert.Equal(new[] { "10", "20", "30" }, Ui.Strings(form, "displayIds"));
        });

        [Fact]
        public void ZoomResizesImagesTextAndPdf() => Ui.Run(() =>
        {
            FormMain form = OpenBook("0");
            var bar = Ui.Get<SkinTrackBar>(form, "zoomTrackBar");
            // Images start at zoom 20, and one step in gives 21, which grows the 630-pixel page to
            // 660.
            Ui.Click(Ui.Get<SkinButton>(form, "btn_zoom_in"));
            Assert.Equal(21, bar.Value);
            Assert.Contains(Ui.Get<Panel>(form, "viewPanel").Controls.OfType<ImagePageView>(), p => p.Height == 660);

            form = OpenBook("1");
            bar = Ui.Get<SkinTrackBar>(form, "zoomTrackBar");
            var text = Ui.Get<SkinChatRichTextBox>(form, "contentRichTextBox");
            // Returns the y position of the first character after the first newline. This scales
            // with the line height, which makes it a measure of text zoom.
            System.Func<int> line = () => text.GetPositionFromCharIndex(text.Text.IndexOf('\n') + 1).Y;
            int normal = line();
            // For text, a zoom value of 60 means ZoomFactor 2 and 50 means normal size.
            bar.Value = 60;
            Assert.Equal(2f, text.ZoomFactor);
            // The zoom must carry over to the next chapter: lines there are about twice as far
            // apart (within 3 pixels) and the picture is 240 wide instead of 120.
            Ui.Click(Ui.Get<ToolStripItem>(form, "btn_chapter_down"));
            Ui.Until(() => text.Text.Contains("第2章正文") && Ui.Idle(form));
            Assert.InRange(line(), 2 * normal - 3, 2 * normal + 3);
            Assert.Equal(240, text.Controls.OfType<GifBox>().Single().Width);
            bar.Value = 50;
            Assert.Equal(normal, line());
            Assert.Equal(120, text.Controls.OfType<GifBox>().Single().Width);
            // Zooming out from the normal text value of 50 gives 49.
            Ui.Click(Ui.Get<SkinButton>(form, "btn_zoom_out"));
            Assert.Equal(49, bar.Value);

            form = OpenBook("2");
            var panel = Ui.Get<Panel>(form, "viewPanel");
            // Counts near-white pixels (blue above 250) along row 40 of the panel, which tracks
            // how wide the rendered PDF page is on screen.
            System.Func<int> white = () => { Bitmap shot = Ui.Shot(panel); return Enumerable.Range(0, shot.Width).Count(x => shot.GetPixel(x, 40).B > 250); };
            Assert.InRange(white(), 500, 2000);
            // At zoom 20 the page narrows to about 420 white pixels.
            Ui.Get<SkinTrackBar>(form, "zoomTrackBar").Value = 20;
            Assert.InRange(white(), 415, 425);

            form = OpenBook("2", tag2: "1");
            // In paged mode, a value of 100 sets every page renderer's Zoom to 2.0.
            Ui.Get<SkinTrackBar>(form, "zoomTrackBar").Value = 100;
            Assert.All(Ui.Get<Panel>(form, "viewPanel").Controls.OfType<PdfPageView>(), v => Assert.Equal(2.0, v.Renderer.Zoom));
        });

        [Fact]
        public void DragWheelAndPictureDialog() => Ui.Run(() =>
        {
            FormMain form = OpenBook("0");
            var panel = Ui.Get<Panel>(form, "viewPanel");
            var page = panel.Controls.OfType<ImagePageView>().First();
            // The drag is measured from Cursor.Position, because the event coordinates are all
            // zero. The first move with no button held sets the start point. Then a left-button
            // move 100 pixels up is expected to scroll the panel down 100, which
            // AutoScrollPosition reports as -100.
            Cursor.Position = new Point(300, 600);
            Ui.Call(page.ImageBox, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
            Cursor.Position = new Point(300, 500);
            Ui.Pump(50);
            Ui.Call(page.ImageBox, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
            Assert.Equal(-100, panel.AutoScrollPosition.Y);

            form = OpenBook("1");
            var text = Ui.Get<SkinChatRichTextBox>(form, "contentRichTextBox");
            // A delta of -120 is one wheel notch down, and the text box must mark it handled.
            var wheel = new HandledMouseEventArgs(MouseButtons.None, 0, 0, 0, -120);
            Ui.Call(text, "OnMouseWheel", wheel);
            Assert.True(wheel.Handled);
            Form dialog = null;
            Ui.OnDialog = d => dialog = d;
            // Double-clicking the embedded picture must open an ImageDialog that shows the same
            // SteelBlue picture.
            Ui.Call(text.Controls.OfType<GifBox>().Single(), "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 1, 1, 0));
            Ui.Until(() => dialog != null);
            Assert.IsType<ImageDialog>(dialog);
            Bitmap shot = Ui.Shot(dialog);
            Assert.Equal(Color.SteelBlue.ToArgb(), shot.GetPixel(shot.Width / 2, shot.Height / 2).ToArgb());
            dialog.Close();
        });

        [Fact]
        public void BackToShelfClearsAndClosingSavesTheChapter() => Ui.Run(() =>
        {
            // The book starts with one bookmark so that clearing books_labels can be seen.
            string book = Books.Make(Path.Combine(Books.NewDir(), "书.db"), "1", labels: ",第2章");
            FormMain form = Ui.Open(book);
            Ui.Read(form);
            Ui.ClickRow(Ui.Get<FastList>(form, "tocListView"), 1);
            Ui.Until(() => Ui.Get<RichTextBox>(form, "contentRichTextBox").Text.Contains("第2章正文") && Ui.Idle(form));
            // Returning to the shelf must switch to tab 0 and empty the view panel, the chapter
            // and bookmark lists, and the contents list.
            Ui.Click(Ui.Get<SkinButton>(form, "btn_return"));
            Assert.Equal(0, Ui.Get<TabControl>(form, "mainTabControl").SelectedIndex);
            Assert.Empty(Ui.Get<Panel>(form, "viewPanel").Controls);
            Assert.Empty(Ui.Strings(form, "chapterTitles"));
            Assert.Empty(Ui.Strings(form, "books_labels"));
            Assert.Equal(0, Ui.Get<FastList>(form, "tocListView").ItemCount);

            // Reading again after the clear must rebind all three chapters.
            Ui.Read(form);
            Assert.Equal(3, Ui.Strings(form, "chapterTitles").Count);
            Ui.ClickRow(Ui.Get<FastList>(form, "tocListView"), 1);
            Ui.Until(() => Ui.Get<RichTextBox>(form, "contentRichTextBox").Text.Contains("第2章正文") && Ui.Idle(form));
            Ui.Pump(500);
            // Closing the form must store the open row, 1, as the book's alias.
            form.Close();
            Assert.Equal("1", Books.Config(book, "alias"));
        });
    }
}
