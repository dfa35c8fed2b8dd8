using System.Drawing;
using System.Windows.Forms;

namespace VellaTro
{
    // 阅读视图：上下停靠的页面超出面板高度时可滚动
    public class ViewPanel : Panel
    {
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Only top- or bottom-docked pages stack vertically, so only their heights add to the
            // scroll height.
            int height = 0;
            foreach (Control page in Controls)
            {
                if (page.Dock == DockStyle.Top || page.Dock == DockStyle.Bottom)
                {
                    height += page.Height;
                }
            }
            // Set only when it changes, because assigning it asks for another layout pass.
            if (AutoScroll && AutoScrollMinSize.Height != height)
            {
                AutoScrollMinSize = new Size(0, height);
            }
            base.OnLayout(levent);
        }
    }
}
