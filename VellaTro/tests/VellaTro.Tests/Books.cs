using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace VellaTro.Tests
{
    // Book files in the format the program reads. Chapter ids are 10, 20, 30 ... so that an id is
    // never mistaken for a position.
    public static class Books
    {
        /// <summary>
        /// Eight hex characters from a new GUID under the temp folder. Nothing here deletes the
        /// folder.
        /// </summary>
        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "vt-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Chunks of [4-byte big-endian length][bytes], then the big-endian sum of (4 + length).</summary>
        public static byte[] Blob(params byte[][] chunks)
        {
            var s = new MemoryStream();
            // Writes the low 32 bits, high byte first; the byte casts drop the upper bits.
            Action<int> be = n => s.Write(new[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n }, 0, 4);
            foreach (byte[] c in chunks)
            {
                be(c.Length);
                s.Write(c, 0, c.Length);
            }
            // The trailer equals the byte count before it. Chunks of 3 and 5 bytes give 4+3+4+5 =
            // 16, and 20 bytes in all.
            be(chunks.Sum(c => 4 + c.Length));
            return s.ToArray();
        }

        public static byte[] Png(int w, int h)
        {
            // A 24-bit source, the format the viewers copy to 32 bits before showing it.
            using (var b = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            using (var s = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(Color.SteelBlue);
                }
                b.Save(s, ImageFormat.Png);
                return s.ToArray();
            }
        }

        /// <summary>A PDF of blank pages 200 x 300 points.</summary>
        public static byte[] Pdf(int pages = 1)
        {
            // Object 1 is the catalog, 2 the page tree, and 3 onward the pages. Two pages give
            // Kids[3 0 R 4 0 R] and Size 5.
            var objs = new List<string>
            {
                "<</Type/Catalog/Pages 2 0 R>>",
                "<</Type/Pages/Kids[" + string.Join(" ", Enumerable.Range(3, pages).Select(i => i + " 0 R")) + "]/Count " + pages + ">>"
            };
            objs.AddRange(Enumerable.Repeat("<</Type/Page/Parent 2 0 R/MediaBox[0 0 200 300]>>", pages));
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objs.Count; i++)
            {
                // The string length is used as the byte offset, which holds only because the text
                // is ASCII.
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj").Append(objs[i]).Append("endobj\n");
            }
            int xref = pdf.Length;
            // Entry 0 is the required free entry, so Size is the object count plus one. Each entry
            // ends in a space and a newline to reach 20 bytes.
            pdf.Append("xref\n0 ").Append(objs.Count + 1).Append("\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append(o.ToString("D10")).Append(" 00000 n \n"));
            pdf.Append("trailer<</Size ").Append(objs.Count + 1).Append("/Root 1 0 R>>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        public static byte[][] Chunks(string contentType, int chapter)
        {
            // Type 0 is images only, type 1 mixes text and an image, and any other value gives PDF
            // chunks. The chapter number makes each chapter's text differ.
            switch (contentType)
            {
                case "0": return new[] { Png(60, 90), Png(60, 30) };
                case "1": return new[] { Encoding.UTF8.GetBytes("第" + chapter + "章正文"), Png(120, 80), Encoding.UTF8.GetBytes("后文") };
                default: return new[] { Pdf(), Pdf(2) };
            }
        }

        public static string Make(string path, string contentType = "1", int chapters = 3, string tag1 = "2", string tag2 = "0",
            string alias = "", string labels = null, bool search = false, string license = "")
        {
            using (var conn = new SQLiteConnection("data source =" + path))
            {
                conn.Open();
                // The labels column exists only when labels are given, so books without it can
                // also be tested.
                Exec(conn, "create table config(id integer, name text, series text, license text, content_type text, alias text, tag1 text, tag2 text"
                    + (labels != null ? ", labels text)" : ")"));
                Exec(conn, "insert into config(id, name, series, license, content_type, alias, tag1, tag2) values(1, @p0, 'S1', @p1, @p2, @p3, @p4, @p5)",
                    Path.GetFileNameWithoutExtension(path), license, contentType, alias, tag1, tag2);
                if (labels != null)
                {
                    Exec(conn, "update config set labels=@p0", labels);
                }
                Exec(conn, "create table content(id integer, title text, data blob)");
                // Inserted in reverse so that the file order is not the id order.
                for (int i = chapters; i >= 1; i--)
                {
                    // Ids are 10, 20, 30 and so on, and the titles follow the id number.
                    Exec(conn, "insert into content values(@p0, @p1, @p2)", i * 10, "第" + i + "章", Blob(Chunks(contentType, i)));
                }
                if (search)
                {
                    Exec(conn, "create table search_data(title text, content text)");
                    // One fixed row, so a search for 关键字 finds exactly chapter 2.
                    Exec(conn, "insert into search_data values('第2章', '这里说到关键字和别的')");
                }
            }
            return path;
        }

        public static void Exec(SQLiteConnection conn, string sql, params object[] values)
        {
            using (var cmd = new SQLiteCommand(sql, conn))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Values bind by position to @p0, @p1 and so on, in the order the SQL names
                    // them.
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                cmd.ExecuteNonQuery();
            }
        }

        public static string Config(string path, string column)
        {
            // The column name is pasted into the SQL, so it must come from test code. The result
            // is null only when row 1 is missing; a NULL value gives an empty string.
            using (var conn = new SQLiteConnection("data source =" + path))
            using (var cmd = new SQLiteCommand("select " + column + " from config where id=1", conn))
            {
                conn.Open();
                return cmd.ExecuteScalar()?.ToString();
            }
        }
    }
}
