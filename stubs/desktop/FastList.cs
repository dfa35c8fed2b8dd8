// Stand-in for FastTreeNS.FastList, which no registry serves: a virtual list that asks for the
// text of each row it draws, with one selected row and optional check boxes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FastTreeNS
{
    public class StringItemEventArgs : EventArgs
    {
        public StringItemEventArgs(int itemIndex)
        {
            ItemIndex = itemIndex;
        }

        public int ItemIndex { get; }

        public string Result { get; set; }
    }

    public class FastList : ScrollableControl
    {
        private int itemCount;

        public FastList()
        {
            DoubleBuffered = true;
            AutoScroll = true;
            BackColor = SystemColors.Window;
            SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        public event EventHandler<StringItemEventArgs> ItemTextNeeded;

        private const int ItemHeight = 22;

        public bool ShowCheckBoxes { get; set; }

        public int SelectedItemIndex { get; private set; } = -1;

        public List<int> CheckedItemIndex { get; } = new List<int>();

        public int ItemCount
        {
            get { return itemCount; }
            set
            {
                itemCount = Math.Max(0, value);
                if (SelectedItemIndex >= itemCount)
                {
                    SelectedItemIndex = -1;
                }
                CheckedItemIndex.RemoveAll(i => i >= itemCount);
                AutoScrollMinSize = new Size(0, itemCount * ItemHeight);
                Invalidate();
            }
        }

        private string GetItemText(int index)
        {
            var e = new StringItemEventArgs(index);
            ItemTextNeeded?.Invoke(this, e);
            return e.Result ?? "";
        }

        public void SelectItem(int index, bool scrollToItem)
        {
            if (index < 0 || index >= itemCount)
            {
                return;
            }
            SelectedItemIndex = index;
            if (scrollToItem)
            {
                int top = index * ItemHeight, offset = -AutoScrollPosition.Y;
                if (top < offset || top + ItemHeight > offset + ClientSize.Height)
                {
                    AutoScrollPosition = new Point(0, top);
                }
            }
            Invalidate();
        }

        public void SelectNext(bool scrollToItem)
        {
            if (SelectedItemIndex >= 0)
            {
                SelectItem(SelectedItemIndex + 1, scrollToItem);
            }
        }

        public void SelectPrev(bool scrollToItem)
        {
            if (SelectedItemIndex > 0)
            {
                SelectItem(SelectedItemIndex - 1, scrollToItem);
            }
        }

        private int ItemIndexAt(Point p)
        {
            int index = (p.Y - AutoScrollPosition.Y) / ItemHeight;
            return p.Y >= 0 && index < itemCount ? index : -1;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            int index = ItemIndexAt(e.Location);
            if (index >= 0)
            {
                if (ShowCheckBoxes && e.X < ItemHeight)
                {
                    if (!CheckedItemIndex.Remove(index))
                    {
                        CheckedItemIndex.Add(index);
                        CheckedItemIndex.Sort();
                    }
                }
                SelectItem(index, false);
            }
            base.OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int first = Math.Max(0, -AutoScrollPosition.Y / ItemHeight);
            for (int i = first; i < itemCount; i++)
            {
                int y = i * ItemHeight + AutoScrollPosition.Y;
                if (y > ClientSize.Height)
                {
                    break;
                }
                var row = new Rectangle(0, y, ClientSize.Width, ItemHeight);
                bool selected = i == SelectedItemIndex;
                if (selected)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, row);
                }
                int x = 4;
                if (ShowCheckBoxes)
                {
                    ControlPaint.DrawCheckBox(e.Graphics, 4, y + 4, ItemHeight - 8, ItemHeight - 8,
                        CheckedItemIndex.Contains(i) ? ButtonState.Checked : ButtonState.Normal);
                    x = ItemHeight + 2;
                }
                TextRenderer.DrawText(e.Graphics, GetItemText(i), Font, new Rectangle(x, y, row.Width - x, ItemHeight),
                    selected ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }
    }
}
