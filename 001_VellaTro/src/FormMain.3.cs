using CCWin;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace VellaTro
{
    public partial class FormMain : CCWin.Skin_Metro
    {
        #region 窗口事件

        // 清空面板 
        private void ClearViewPanel()
        {
            foreach (var i in aYT9ETLFGL4P5A6e4kHkv.Controls)
            {
                // PdfiumViewer controls get their own call before any control in the panel is
                // disposed.
                var j = i as PdfiumViewer.aAp3e8JHikkhIxLB8pTwQ;
                if (j != null)
                {
                    j.a2EVe2xB0uK9dLogq5Ppf();
                }
            }

            foreach (Control i in aYT9ETLFGL4P5A6e4kHkv.Controls)
            {
                i.Dispose();
            }
            // The panel is emptied explicitly after disposal, so the next chapter starts with no
            // children.
            aYT9ETLFGL4P5A6e4kHkv.Controls.Clear();
        }

        // 获取字节数组的字符串
        string GetSkinBytesString()
        {
            byte[] buffer = new byte[32];
            VellaTro.FormMain.djasjfoweiroefjlsfd(buffer);
            // Encoding.Default is the machine's ANSI code page, so the same 32 bytes can produce
            // different text under different regional settings.
            return Encoding.Default.GetString(buffer);
        }

        // 注册
        private void ShowRegister(string caption, bool askFirst)
        {
            // When askFirst is set, answering No leaves without opening the dialog.
            if (askFirst)
            {
                if (MessageBox.Show("前" + aVPqM0AVONrKDwyxwlgYq.ToString() + "章节免费，后续为收费章节，是否进行注册？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return;
                }
            }

            register registerForm = new register();

            registerForm.atvyYStVJ3vbxCzLKYM0z = caption + aGWdjE8ONVRcDDDicf7lC;
            registerForm.aQaP0HtbRa92nRCsee9pD = aGWdjE8ONVRcDDDicf7lC;
            registerForm.aiqtYJAmDUaWiLv1qsEC5 = aVPqM0AVONrKDwyxwlgYq;
            // The list is filled on first use before it is walked.
            if (axYLWSlcA0DL7WyKWYWVz == null)
            {
                ajN9cO0XeM1mkdLuy5q31();
            }
            // Only the first matching entry sets the price. A failure here is swallowed, so the
            // dialog still opens without one.
            try
            {
                foreach (var i in axYLWSlcA0DL7WyKWYWVz)
                {
                    if (i.k == aGWdjE8ONVRcDDDicf7lC)
                    {
                        registerForm.Price = i.v.ToString();
                        registerForm.aJxAezObE9xAn7YFJLfRB = aSYxYmWmjjvPMp0RuK9QD;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            registerForm.aWGwdU8uqauO5OCsJUYYz = aBnd8GXIoguRuNr687wd3;
            registerForm.aISXtizA10FcjOykwJbfe = ajv5axhAjr6vRUa5tXbCN;
            registerForm.FormClosing += new FormClosingEventHandler(RegisterForm_FormClosing);

            registerForm.ShowDialog();
        }

        // 关闭注册时刷新（避免重复注册）
        private void RegisterForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The selected chapter is reopened once the registration dialog closes, after the
            // refresh call.
            a61N42HeqxjR7IvDkf8B9();
            int index = a4DRi7loAtHjaHrruQQMl.SelectedItemIndex;
            OpenChapter(agzTEDINzmV4705d42mx8[index]);
        }

        // 关闭显示加载画面
        private void CloseLoading()
        {
            HideLoadingForm();
        }

        // 列表单击
        private void ChapterList_MouseClick(object sender, MouseEventArgs e)
        {

            // Clicks are ignored while the loading overlay is visible, so a second load cannot
            // start over a running one.
            if (a4DRi7loAtHjaHrruQQMl.SelectedItemIndex == -1 || aP9FSs7rMv4EDM0cXiQrM.Visible)
            {
                return;
            }

            string title = aPwLKzXrqserI456Dwp5E[a4DRi7loAtHjaHrruQQMl.SelectedItemIndex];
            if (!aXzOJ2kb95EvhCFnHQv2f)
            {
                a8cAEQ3tNbywKy2VQgJrG.Text = title;
                string chapterKey = agzTEDINzmV4705d42mx8[a4DRi7loAtHjaHrruQQMl.SelectedItemIndex];
                OpenChapter(chapterKey);
            }
        }
        #endregion

        #region 子方法
        // 打开章节  用于点击列表或者搜索进入

        private void OpenChapter(string chapterKey)
        {

            // Each mode clears its own view on the UI thread through Invoke. Any other mode value
            // clears nothing.
            if (aql7N3e8m2ntflHHYf5mS == "0")  //  排版
            {
                Invoke(new akhKj7ijl9ekogyeyae4O(agQ4hiKGEcspPgnlfRjcv));
            }
            else if (aql7N3e8m2ntflHHYf5mS == "1")   // 漫画
            {
                Invoke(new awThSyJznUQmVBEUlOXsD(a2ElqMrTQfJV8tR1gkSBF), false);
            }
            else if (aql7N3e8m2ntflHHYf5mS == "2")   // pdf
            {
                Invoke(new akhKj7ijl9ekogyeyae4O(ClearViewPanel));
            }
            // 显示加载画面

            SizeF titleSize = this.a4DRi7loAtHjaHrruQQMl.CreateGraphics().MeasureString(a8cAEQ3tNbywKy2VQgJrG.Text, a4DRi7loAtHjaHrruQQMl.Font);
            var titleWidth = (int)titleSize.Width;
            // Centres the title. With a width of 1000 and a title of 200, x is 500 - 100 = 400.
            a8cAEQ3tNbywKy2VQgJrG.Location = new Point(this.Width / 2 - titleWidth / 2, 8);

            // The overlay is shown before the loader thread starts, so it is up before any content
            // arrives. The thread gets the key as its start argument.
            ShowLoadingForm();
            new Thread(agm9rkwg05na1F0IdzFbc)
            {
                IsBackground = true
            }.Start(chapterKey);
        }

        // 显示加载动画
        private void ShowLoadingForm()
        {
            if (!aOjFihDJ6oM1ve7IUcKL7)
            {
                aP9FSs7rMv4EDM0cXiQrM.Show();
                aP9FSs7rMv4EDM0cXiQrM.Visible = true;
            }

        }

        // 关闭加载动画
        private void HideLoadingForm()
        {
            aP9FSs7rMv4EDM0cXiQrM.Visible = false;
        }
        #endregion

        #region 界面事件
        // 清空搜索框并执行一次搜索（还原列表）
        private void ClearChapterSearch_Click(object sender, EventArgs e)
        {
            aYcx7VyrVB9iqjPmYuYQH.Text = "";
            FilterChapters();
        }

        // 执行一次搜索 （显示章节）
        private void FilterChapters()
        {
            // An empty keyword with every chapter already shown leaves nothing to rebuild.
            if (aYcx7VyrVB9iqjPmYuYQH.Text.Trim() == "" && a4DRi7loAtHjaHrruQQMl.aoHPhBsb9OLuYGj8G86vl == a5fspaiz4Piomg9k5UgRE.Count)
            {
                return;
            }
            // 搜索未填任何关键字  但是显示不完全章节时  显示所有章节
            if (aYcx7VyrVB9iqjPmYuYQH.Text.Trim() == "" && a4DRi7loAtHjaHrruQQMl.aoHPhBsb9OLuYGj8G86vl != a5fspaiz4Piomg9k5UgRE.Count)
            {

                // The count is dropped to 0 before the backing lists are emptied and restored only
                // after they are refilled. The list never reports more rows than the lists hold.
                a4DRi7loAtHjaHrruQQMl.aoHPhBsb9OLuYGj8G86vl = 0;

                aPwLKzXrqserI456Dwp5E.Clear();
                agzTEDINzmV4705d42mx8.Clear();
                a5fspaiz4Piomg9k5UgRE.ForEach(i =>
                {
                    aPwLKzXrqserI456Dwp5E.Add(i);
                });

                a3u3YFQL5erfo6mmanNRq.ForEach(i =>
                {
                    agzTEDINzmV4705d42mx8.Add(i);
                });
                a4DRi7loAtHjaHrruQQMl.aoHPhBsb9OLuYGj8G86vl = aPwLKzXrqserI456Dwp5E.Count;
                return;
            }
            a4DRi7loAtHjaHrruQQMl.aoHPhBsb9OLuYGj8G86vl = 0;
            aPwLKzXrqserI456Dwp5E.Clear();
            agzTEDINzmV4705d42mx8.Clear();

            // The index walks the full title list so each kept title gets the key at the same
            // position. The displayed titles and keys must stay index-aligned for the click
            // handlers.
            int index = 0;
            foreach (var i in a5fspaiz4Piomg9k5UgRE)
            {
                // String.Contains is ordinal and case-sensitive, and it uses the untrimmed box
                // text, unlike the blank test above.
                if (i.Contains(aYcx7VyrVB9iqjPmYuYQH.Text))
                {
                    aPwLKzXrqserI456Dwp5E.Add(i);
                    agzTEDINzmV4705d42mx8.Add(a3u3YFQL5erfo6mmanNRq[index]);
                }
                index++;
            }
            a4DRi7loAtHjaHrruQQMl.aoHPhBsb9OLuYGj8G86vl = aPwLKzXrqserI456Dwp5E.Count;
        }

        // 缩放
        private void ZoomTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (aql7N3e8m2ntflHHYf5mS == "0" && aYT9ETLFGL4P5A6e4kHkv.Controls.Count > 0)
            {
                aXzIyxGdyXyDe4DKu0HeR.Invoke(this, new ThumbnailDocEventArgs(aDkbLDnzxlF959nWGBEPv));
            }
            else if (aql7N3e8m2ntflHHYf5mS == "1" && aYT9ETLFGL4P5A6e4kHkv.Controls.Count > 0)
            {
                if (aWjEr6lXQbtTI2M06ULhk.Value - 50 > 0)
                {
                    // Above the midpoint each 5 steps add 0.5: a value of 60 gives 1 + 10/5*0.5 =
                    // 2.0.
                    aKwQEwMtdc8h99MAcKken = 1 + (aWjEr6lXQbtTI2M06ULhk.Value - 50f) / 5 * 0.5f;
                }
                else
                {
                    // At or below the midpoint each 5 steps take off only 0.1: 50 gives 1.0 and 40
                    // gives 0.8, so zooming in is five times steeper than zooming out.
                    aKwQEwMtdc8h99MAcKken = 1 - (50f - aWjEr6lXQbtTI2M06ULhk.Value) / 5 * 0.1f;
                }
                aGBS4clgnfGSEumPsIhqq.ZoomFactor = aKwQEwMtdc8h99MAcKken;
            }
            else if (aql7N3e8m2ntflHHYf5mS == "2" && aYT9ETLFGL4P5A6e4kHkv.Controls.Count > 0)
            {

                if (aIg5w4bXpj91WliXkna1y == 0)
                {
                    aXzIyxGdyXyDe4DKu0HeR.Invoke(this, new ThumbnailDocEventArgs(aDkbLDnzxlF959nWGBEPv));
                }
                else
                {
                    aXzIyxGdyXyDe4DKu0HeR.Invoke(this, new ThumbnailDocEventArgs(aWjEr6lXQbtTI2M06ULhk.Value, aIg5w4bXpj91WliXkna1y));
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
            aYT9ETLFGL4P5A6e4kHkv.Focus();
            Point mouse = System.Windows.Forms.Control.MousePosition;
            if (e.Button == MouseButtons.Left)
            {
                Point _move = new Point(mouse.X - auq36W6putNec2OyP5sXK.X
    , mouse.Y - auq36W6putNec2OyP5sXK.Y);
                if (mouse.X != auq36W6putNec2OyP5sXK.X || mouse.Y != auq36W6putNec2OyP5sXK.Y)
                {
                    // AutoScrollPosition reads back negative offsets but takes positive ones when
                    // set, so the current value is negated before the pointer delta is subtracted.
                    // Dragging 10 px right moves the offset 10 px left, and the content follows
                    // the pointer.
                    aYT9ETLFGL4P5A6e4kHkv.AutoScrollPosition = new Point(-aYT9ETLFGL4P5A6e4kHkv.AutoScrollPosition.X - _move.X
                        , -aYT9ETLFGL4P5A6e4kHkv.AutoScrollPosition.Y - _move.Y);
                }

            }
            // The last pointer position is stored even when no button is held, so a new drag
            // measures from where the pointer really was and does not jump.
            auq36W6putNec2OyP5sXK.X = mouse.X;
            auq36W6putNec2OyP5sXK.Y = mouse.Y;
        }

        // 缩小一档
        private void ZoomOut_Click(object sender, EventArgs e)
        {
            // The bounds check keeps Value inside Minimum..Maximum, which the setter requires.
            if (aWjEr6lXQbtTI2M06ULhk.Value > aWjEr6lXQbtTI2M06ULhk.Minimum)
            {
                this.aWjEr6lXQbtTI2M06ULhk.Value--;
            }

        }

        // 放大一档
        private void ZoomIn_Click(object sender, EventArgs e)
        {
            if (aWjEr6lXQbtTI2M06ULhk.Value < aWjEr6lXQbtTI2M06ULhk.Maximum)
            {
                this.aWjEr6lXQbtTI2M06ULhk.Value++;
            }
        }

        // 拖动分割线
        private void Splitter_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // The splitter can move before this view exists, hence the null check.
            if (aGBS4clgnfGSEumPsIhqq != null)
            {
                aGBS4clgnfGSEumPsIhqq.Width = aYT9ETLFGL4P5A6e4kHkv.Width;
                aGBS4clgnfGSEumPsIhqq.Height = aYT9ETLFGL4P5A6e4kHkv.Height;
            }
        }

        // 判断鼠标应经是否进入列表  用于响应上下页键
        private void ChapterList_MouseMove(object sender, MouseEventArgs e)
        {
            // Focus moves on hover so page-up and page-down keys reach the list.
            a4DRi7loAtHjaHrruQQMl.Focus();
        }

        // 清空书名搜索，显示全部结果
        private void ClearBookSearch_Click(object sender, EventArgs e)
        {

            ach5S061gugxkbQE9Hqzq.Text = "";
            ar0HfTc2Gjaug3MdI8m2N.Controls.Clear();
            foreach (var i in apXCXqvQQqSctoDLxhzFu)
            {
                // Each rebuilt item gets both click handlers wired, the same way as in the name
                // search below.
                a5kfK2twiqsyeiX1SytXo item = new a5kfK2twiqsyeiX1SytXo();
                item.aICjvgUu2xwGffPXPKeAB = i.a7J9rjaSw2s2bGj8hpSGh;
                item.acpSINkgCFGHonKz6eJwm = i.ac2mpLF8MvAH2p7PItVou;
                item.aOWWsQcSYIC6nlqShWDqI = aeTuFNy0W1MA9BSCHs05E(item.acpSINkgCFGHonKz6eJwm);
                item.aNRquDcAjouMIpuMGIioX.Click += aVMtRxkEMNGofA3qPyk2s;

                item.ajyPCV8wTyOhukAa6sBET.Click += abqzPaLrClOYjRbWy9Tgv;
                ar0HfTc2Gjaug3MdI8m2N.Controls.Add(item);
            }
        }

        // 搜索书名关键字
        private void SearchBooksByName()
        {
            // A blank name keeps the current results rather than clearing them.
            if (ach5S061gugxkbQE9Hqzq.Text.Trim() == "")
            {
                return;
            }
            ar0HfTc2Gjaug3MdI8m2N.Controls.Clear();
            // Matching is a case-sensitive substring test on the name.
            List<andlP0Xt57YzCAMIUXlfF> matches = apXCXqvQQqSctoDLxhzFu.FindAll(s => s.a7J9rjaSw2s2bGj8hpSGh.Contains(ach5S061gugxkbQE9Hqzq.Text));
            foreach (var i in matches)
            {
                a5kfK2twiqsyeiX1SytXo item = new a5kfK2twiqsyeiX1SytXo();
                item.aICjvgUu2xwGffPXPKeAB = i.a7J9rjaSw2s2bGj8hpSGh;
                item.acpSINkgCFGHonKz6eJwm = i.ac2mpLF8MvAH2p7PItVou;
                item.aOWWsQcSYIC6nlqShWDqI = aeTuFNy0W1MA9BSCHs05E(item.acpSINkgCFGHonKz6eJwm);
                item.aNRquDcAjouMIpuMGIioX.Click += aVMtRxkEMNGofA3qPyk2s;

                item.ajyPCV8wTyOhukAa6sBET.Click += abqzPaLrClOYjRbWy9Tgv;
                ar0HfTc2Gjaug3MdI8m2N.Controls.Add(item);
            }
        }

        // 全局搜索
        private void GlobalSearch_Click(object sender, EventArgs e)
        {
            if (SupportsGlobalSearch())
            {
                // The button stays disabled while the search window is open. It is enabled again
                // either on close or when a result is opened.
                aQSzFtyzn4HtrWvflyHzV.Enabled = false;
                // The search dialog runs modally on its own background thread. Its events arrive
                // there, which is why the close and pick handlers go through Invoke.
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
            bool result = false;
            using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(aBnd8GXIoguRuNr687wd3))
            {
                conn.Open();
                try
                {
                    using (System.Data.SQLite.SQLiteCommand cmd = conn.CreateCommand())
                    {
                        // HasRows is already true with one row, so a single title is enough
                        // despite LIMIT 10. A missing table throws and leaves the result false.
                        cmd.CommandText = "select title from search_data LIMIT 10";
                        using (System.Data.SQLite.SQLiteDataReader reader = cmd.ExecuteReader())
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
            var searchForm = new aBeAySq0TYFKSAbftHNmD();
            searchForm.a60KjXrsR9h7WonMhdjF8.MouseUp += new MouseEventHandler(SearchResultList_MouseUp);
            searchForm.FormClosed += new FormClosedEventHandler(GlobalSearchForm_FormClosed);
            searchForm.aUK1ElfkeFXQudvFKQL8G = aBnd8GXIoguRuNr687wd3;
            searchForm.ShowDialog();
        }

        // 关闭全局搜索窗口后事件
        private void GlobalSearchForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The dialog closes on its own thread, so the UI update is marshalled back with
            // Invoke.
            Invoke(new akhKj7ijl9ekogyeyae4O(RestoreAfterGlobalSearch));
        }

        // 关闭全局搜索窗口  刷新界面
        private void RestoreAfterGlobalSearch()
        {
            aQSzFtyzn4HtrWvflyHzV.Enabled = true;
            ClearChapterSearch_Click(null, null);
        }

        // 双击列表  搜索关联数据库章节
        private void SearchResultList_MouseUp(object sender, MouseEventArgs e)
        {
            FastTreeNS.FastList list = sender as FastTreeNS.FastList;
            List<string> keys = new List<string>();
            keys = list.Tag as List<string>;
            if (list.SelectedItemIndex != -1)
            {
                // Each tag entry holds the keyword before the first ':'. For example, "abc:12"
                // yields "abc".
                string keyword = keys[list.SelectedItemIndex].Split(':')[0];
                // Picking the same keyword as last time is ignored, so repeated mouse-ups do not
                // reload the list.
                if (keyword != anYNrfWpxl35Bhyz9YULz)
                {
                    Invoke(new a7yYHCTsb8S7mvLmbFBiv(OpenFirstMatch), keyword);
                }
                anYNrfWpxl35Bhyz9YULz = keyword;
            }
        }

        //  搜索关键字 加载列表 打开第一个章节
        private void OpenFirstMatch(string keyword)
        {
            aQSzFtyzn4HtrWvflyHzV.Enabled = true;
            aYcx7VyrVB9iqjPmYuYQH.Text = keyword;
            FilterChapters();
            // The first filtered row is selected. If nothing matched, the index stays -1 and no
            // chapter opens.
            a4DRi7loAtHjaHrruQQMl.SelectItem(0, true);
            if (a4DRi7loAtHjaHrruQQMl.SelectedItemIndex != -1)
            {
                string chapterKey = agzTEDINzmV4705d42mx8[a4DRi7loAtHjaHrruQQMl.SelectedItemIndex];
                OpenChapter(chapterKey);
            }
        }

        // 漫画模式下文本框随视图调整大小
        private void ViewPanel_SizeChanged(object sender, EventArgs e)
        {
            // Only comic mode keeps this view the same size as the panel.
            if (aql7N3e8m2ntflHHYf5mS == "1")
            {
                aGBS4clgnfGSEumPsIhqq.Width = aYT9ETLFGL4P5A6e4kHkv.Width;
                aGBS4clgnfGSEumPsIhqq.Height = aYT9ETLFGL4P5A6e4kHkv.Height;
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
                // With nothing selected, the index is -1 and the list indexer throws. That lands
                // in the catch and shows the "no chapter selected" message.
                a4DRi7loAtHjaHrruQQMl.SelectPrev(true);
                int index = a4DRi7loAtHjaHrruQQMl.SelectedItemIndex;
                a8cAEQ3tNbywKy2VQgJrG.Text = aPwLKzXrqserI456Dwp5E[index];
                a4DRi7loAtHjaHrruQQMl.SelectItem(index, true);
                OpenChapter(agzTEDINzmV4705d42mx8[index]);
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
                a4DRi7loAtHjaHrruQQMl.SelectNext(true);
                int index = a4DRi7loAtHjaHrruQQMl.SelectedItemIndex;
                a8cAEQ3tNbywKy2VQgJrG.Text = aPwLKzXrqserI456Dwp5E[index];
                a4DRi7loAtHjaHrruQQMl.SelectItem(index, true);
                OpenChapter(agzTEDINzmV4705d42mx8[index]);

            }
            catch (Exception)
            {
                MessageBox.Show("左侧未选择章节！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        // 删除收藏
        private void DeleteBookmarks_Click(object sender, EventArgs e)
        {
            if (aO4zDxJJqFVm7XhkWG1PP.Count == 0)
            {
                return;
            }
            // Bookmarks are deleted by checked items, not by the highlighted row.
            if (abmCRgcC9wycf7tJ7Wjbe.CheckedItemIndex.Count == 0)
            {
                MessageBox.Show("没有选择收藏！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (MessageBox.Show("是否要删除所选收藏？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
            {
                List<string> selected = new List<string>();

                foreach (var i in abmCRgcC9wycf7tJ7Wjbe.CheckedItemIndex)
                {
                    selected.Add(aO4zDxJJqFVm7XhkWG1PP[i]);
                }
                List<string> remaining = new List<string>();
                // Labels are stored joined with a trailing comma, e.g. "A,B,". The loader skips
                // the empty last piece.
                string labels = "";
                foreach (string label in aO4zDxJJqFVm7XhkWG1PP)
                {
                    if (!selected.Contains(label))
                    {
                        remaining.Add(label);
                        labels = labels + label + ",";

                    }
                }
                using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(aBnd8GXIoguRuNr687wd3))
                {
                    conn.Open();

                    using (System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand(conn))
                    {
                        try
                        {
                            // Databases whose config table has no labels column get one before the
                            // update.
                            if (!HasLabelsColumn())
                            {
                                cmd.CommandText = "alter table config add column labels text";
                                cmd.ExecuteNonQuery();
                            }
                            // Only the row with id 1 holds the labels. If that row is absent, the
                            // update changes nothing.
                            cmd.CommandText = "update config set labels= :labels  where id=1";
                            cmd.Parameters.Add("labels", System.Data.DbType.String).Value = labels;
                            cmd.ExecuteNonQuery();
                            // The in-memory list is swapped only after the update succeeds. On an
                            // exception the method returns with the old list intact.
                            aO4zDxJJqFVm7XhkWG1PP.Clear();
                            abmCRgcC9wycf7tJ7Wjbe.aoHPhBsb9OLuYGj8G86vl = 0;
                            aO4zDxJJqFVm7XhkWG1PP = remaining;
                            abmCRgcC9wycf7tJ7Wjbe.aoHPhBsb9OLuYGj8G86vl = aO4zDxJJqFVm7XhkWG1PP.Count;
                        }
                        catch (Exception)
                        {
                            return;
                        }
                    }
                }
            }
        }

        // 双击收藏
        private void BookmarkList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (abmCRgcC9wycf7tJ7Wjbe.SelectedItemIndex == -1)
            {
                return;
            }
            string title = aO4zDxJJqFVm7XhkWG1PP[abmCRgcC9wycf7tJ7Wjbe.SelectedItemIndex];
            if (!aXzOJ2kb95EvhCFnHQv2f)
            {
                a8cAEQ3tNbywKy2VQgJrG.Text = title;
                // The title is looked up in the full chapter list rather than the filtered one, so
                // a bookmark opens whatever filter is active.
                int index = a5fspaiz4Piomg9k5UgRE.IndexOf(title);
                string chapterKey = a3u3YFQL5erfo6mmanNRq[index];
                OpenChapter(chapterKey);
            }
        }

        // 添加收藏
        private void AddBookmark_Click(object sender, EventArgs e)
        {
            if (a4DRi7loAtHjaHrruQQMl.SelectedItemIndex == -1)
            {
                return;
            }
            string title = aPwLKzXrqserI456Dwp5E[a4DRi7loAtHjaHrruQQMl.SelectedItemIndex];
            // The same title is never bookmarked twice.
            if (aO4zDxJJqFVm7XhkWG1PP.Contains(title))
            {
                MessageBox.Show("收藏已存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            aaEChjd0f91NEGa5xzsEt(title);
        }
        #endregion

        #region 其他数据访问方法

        // 判断是否有config数据表是否有labels字段
        public bool HasLabelsColumn()
        {
            bool result = false;
            using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(aBnd8GXIoguRuNr687wd3))
            {
                // Matches by text in the stored CREATE statement, so any occurrence of "labels" in
                // the config definition counts. SQLite LIKE ignores ASCII case.
                using (System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand("SELECT * from sqlite_master where name = 'config' and sql like '%labels%'", conn))
                {
                    conn.Open();
                    using (System.Data.SQLite.SQLiteDataReader reader = cmd.ExecuteReader())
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

            // Any failure, such as a missing labels column, leaves the bookmark list as it was.
            try
            {
                string labels = "";
                using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(aBnd8GXIoguRuNr687wd3))
                {

                    using (System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand("select labels from config where id=1", conn))
                    {
                        conn.Open();

                        using (System.Data.SQLite.SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    // A NULL labels value turns into an empty string here, which
                                    // yields no bookmarks.
                                    labels = reader["labels"].ToString();
                                }
                            }
                        }
                    }
                }

                // Empty pieces are skipped and the rest trimmed, so "A, B," loads as "A" and "B".
                foreach (string i in labels.Split(','))
                {
                    if (i != "")
                    {
                        aO4zDxJJqFVm7XhkWG1PP.Add(i.Trim());
                    }
                }
                abmCRgcC9wycf7tJ7Wjbe.aoHPhBsb9OLuYGj8G86vl = aO4zDxJJqFVm7XhkWG1PP.Count;
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }

}
