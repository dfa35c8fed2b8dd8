using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace VellaTro
{
    /// <summary>
    /// Wraps parameterless methods for Control.Invoke, as InvokeShowBookShelf does.
    /// </summary>
    public delegate void InvokeHandle();

    public delegate void AddControlHandle(Control control);

    public delegate void ClearDocHandle(bool clearPanel);

    public delegate void BindChapterListHandle(List<string> titles);

    public delegate void SelectChapterHandle(int index);

    public delegate void AddPageHandle(MemoryStream stream);

    public delegate void AppendContentHandle(byte[] data);

    public delegate void ShowRegisterHandle(string caption, bool askFirst);

    public delegate void OpenKeywordHandle(string keyword);

    /// <summary>
    /// Matches OnThumbnailZoom on both ImagePageView and PdfPageView.
    /// </summary>
    public delegate void ThumbnailDocEventHandler(object sender, ThumbnailDocEventArgs e);
}
