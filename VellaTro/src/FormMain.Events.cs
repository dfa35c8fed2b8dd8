/*
 * Handles the main form's events: saving bookmark labels to a SQLite config table, keeping PDF
 * page views sized to their panel, adding folders or dropped book files to the path list in
 * config.txt and then reloading the shelf, opening web pages in the shell, and scrolling the text
 * view by the mouse wheel. The path list is rebuilt in SaveBookPaths from new paths, the file's
 * lines and the loaded books, so it stays in step with books_list. Bookmark labels live both in
 * the database row with id 1 and in books_labels, which feeds the virtual bookmark list.
 */
using CCWin;
using CCWin.SkinControl;
using FastTreeNS;
using QRCoder;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace VellaTro
{
	public partial class FormMain : Skin_Metro
	{
		public void AddLabel(string label)
		{
			using (SQLiteConnection conn = new SQLiteConnection(this.connectionString))
			{
				conn.Open();
				using (SQLiteCommand cmd = new SQLiteCommand(conn))
				{
					try
					{
						// The labels column is added on demand, so older databases gain it on
						// first use.
						if (!HasLabelsColumn())
						{
							cmd.CommandText = "alter table config add column labels text";
							cmd.ExecuteNonQuery();
						}
						string labels = "";
						// The loop keeps the last row read; with no row, labels stays empty.
						cmd.CommandText = "select labels from config where id=1";
						using (SQLiteDataReader reader = cmd.ExecuteReader())
						{
							if (reader.HasRows)
							{
								while (reader.Read())
								{
									labels = reader["labels"].ToString();
								}
							}
						}
						cmd.CommandText = "update config set labels= :labels  where id=1";
						// Labels are stored as one comma-joined string: "a" plus "b" gives "a,b",
						// and an empty start gives ",b".
						cmd.Parameters.Add("labels", DbType.String).Value = labels + "," + label;
						cmd.ExecuteNonQuery();
						// The in-memory list and its count change only after the update succeeds.
						// Any exception above is reported and leaves them as they were.
						this.books_labels.Add(label);
						this.bookmarkListView.ItemCount = this.books_labels.Count;
						MessageBox.Show("添加收藏成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					catch (Exception)
					{
						MessageBox.Show("添加收藏失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
		}
		private void OnLabelListItemNeeded(object sender, StringItemEventArgs e)
		{
			// The virtual list asks for items by index; ItemCount, set from books_labels.Count in
			// AddLabel, keeps the index inside the list.
			e.Result = this.books_labels[e.ItemIndex];
		}
		private void OnBookPanelResize(object sender, EventArgs e)
		{
			// Only in page mode 1 does each page view fill the whole panel.
			if (pdfPageMode == 1)
			{
				foreach (Control current in this.viewPanel.Controls)
				{
					if (current is PdfPageView view)
					{
						view.Size = this.viewPanel.Size;
					}
				}
			}
		}
		private void OnAddFolderClick(object sender, EventArgs e)
		{
			FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
			folderBrowserDialog.Description = "请选择书籍存放的文件夹，并按Enter按键确认";
			string path = "";
			if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
			{
				// A cancelled dialog leaves path empty, which SaveBookPaths drops because no file
				// or folder exists under it.
				path = folderBrowserDialog.SelectedPath;
			}
			this.SaveBookPaths(new List<string>
			{
				path
			});
			// LoadShelf runs on a background thread here, but on the UI thread after a drop.
			new Thread(new ThreadStart(this.LoadShelf))
			{
				IsBackground = true
			}.Start();
		}
		private void SaveBookPaths(List<string> paths)
		{
			// Entries are merged in order: new paths, then config.txt lines, then paths of books
			// already in books_list.
			string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
			List<string> entries = new List<string>();
			if (paths != null && paths.Count != 0)
			{
				entries.AddRange(paths);
			}
			using (StreamReader streamReader = new StreamReader(baseDirectory + "/config.txt", Encoding.Default))
			{
				string line;
				while ((line = streamReader.ReadLine()) != null)
				{
					entries.Add(line.Trim());
				}
			}
			foreach (Book book in this.books_list)
			{
				entries.Add(book.BookPath);
			}
			// Only paths that exist as a file or folder are kept, first occurrence wins, with
			// case-sensitive matching. Example: new "D:\a", file lines "D:\a" and a missing
			// "D:\x", book "D:\b" writes "D:\a" and "D:\b".
			List<string> kept = new List<string>();
			foreach (string current in entries)
			{
				if (File.Exists(current))
				{
					if (!kept.Contains(current))
					{
						kept.Add(current);
					}
				}
				else if (Directory.Exists(current) && !kept.Contains(current))
				{
					kept.Add(current);
				}
			}
			try
			{
				// The file is overwritten, not appended, so it holds only the kept list.
				using (StreamWriter streamWriter = new StreamWriter(baseDirectory + "/config.txt", false, Encoding.Default))
				{
					foreach (string current in kept)
					{
						streamWriter.WriteLine(current);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}
		private void OnNewBooksClick(object sender, EventArgs e)
		{
			// UseShellExecute lets the shell open the address with the default handler.
			StartUrl(new ProcessStartInfo
			{
				FileName = "https://library.example/new_books",
				UseShellExecute = true
			});
		}
		private void OnBooksUpdateClick(object sender, EventArgs e)
		{
			StartUrl(new ProcessStartInfo
			{
				FileName = "https://library.example/books_update",
				UseShellExecute = true
			});
		}
		private void OnXianzhiClick(object sender, EventArgs e)
		{
			StartUrl(new ProcessStartInfo
			{
				FileName = "https://xianzhi.library.example/",
				UseShellExecute = true
			});
		}
		private void OnGujiClick(object sender, EventArgs e)
		{
			StartUrl(new ProcessStartInfo
			{
				FileName = "https://guji.library.example/",
				UseShellExecute = true
			});
		}
		private void OnZhongyiClick(object sender, EventArgs e)
		{
			StartUrl(new ProcessStartInfo
			{
				FileName = "https://zhongyi.library.example/",
				UseShellExecute = true
			});
		}
		private void OnJiapuClick(object sender, EventArgs e)
		{
			StartUrl(new ProcessStartInfo
			{
				FileName = "https://jiapu.library.example/",
				UseShellExecute = true
			});
		}
		private void OnDownloadClick(object sender, EventArgs e)
		{
			StartUrl(new ProcessStartInfo
			{
				FileName = "https://library.example/download",
				UseShellExecute = true
			});
		}
		private void OnHomeClick(object sender, EventArgs e)
		{
			StartUrl(new ProcessStartInfo
			{
				FileName = "https://library.example/",
				UseShellExecute = true
			});
		}
		private void OnBookDragDrop(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Copy;
			string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, true);
			List<string> books = new List<string>();
			// Each rejected file shows its own message, and accepted files are still saved and
			// loaded.
			for (int i = 0; i < files.Length; i++)
			{
				string file = files[i];
				// The suffix test is case-sensitive, so ".DAT" is rejected.
				if (file.Substring(file.Length - 4) == ".dat" || file.Substring(file.Length - 3) == ".ts" || file.Substring(file.Length - 3) == ".db")
				{
					books.Add(file);
				}
				else
				{
					MessageBox.Show("书籍格式不正确，请检查是否下载完整！\r\n正常文件后缀为ts、dat、db。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			this.SaveBookPaths(books);
			this.LoadShelf();
		}
		private void OnBookDragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				// Link allows the drop; OnBookDragDrop then sets Copy.
				e.Effect = DragDropEffects.Link;
				return;
			}
			e.Effect = DragDropEffects.None;
		}
		private void OnClearSearchClick(object sender, EventArgs e)
		{
			this.txt_chapter_search.Text = string.Empty;
		}
		private void OnClearFilterClick(object sender, EventArgs e)
		{
			this.txt_search.Text = string.Empty;
		}
		private void OnChatBoxMouseWheel(object sender, MouseEventArgs e)
		{
			HandledMouseEventArgs handledArgs = e as HandledMouseEventArgs;
			if (handledArgs != null)
			{
				// Marking the event handled stops the default wheel scroll from also moving the
				// text.
				handledArgs.Handled = true;
			}
			int position = GetScrollPos(this.contentRichTextBox.Handle, SB_VERT);
			int mouseWheelScrollLines = SystemInformation.MouseWheelScrollLines;
			GetScrollRange(this.contentRichTextBox.Handle, SB_VERT, out this.min, out this.max);
			// Each wheel event moves MouseWheelScrollLines steps of 100, clamped to the range
			// stored in min and max. With 3 lines and position 500, scrolling up gives 400, 300,
			// 200.
			for (int i = 0; i < mouseWheelScrollLines; i++)
			{
				if (e.Delta > 0)
				{
					position -= 100;
					if (position < this.min)
					{
						position = this.min;
					}
				}
				else
				{
					position += 100;
					if (position > this.max)
					{
						position = this.max;
					}
				}
				// SetScrollPos moves only the bar; the posted message makes the control scroll its
				// content to match.
				SetScrollPos(this.contentRichTextBox.Handle, SB_VERT, position, true);
				// The low word 4 is SB_THUMBPOSITION and the high word carries the position. For
				// example, position = 300 gives 4 + 300 × 65536 = 19660804.
				PostMessage(this.contentRichTextBox.Handle, WM_VSCROLL, SB_THUMBPOSITION + 65536 * position, 0);
			}
		}
		protected override void Dispose(bool disposing)
		{
			// components holds designer-created parts, so it is released only when disposing
			// managed objects.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
