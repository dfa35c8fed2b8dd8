using System.IO;
using System.Linq;
using Xunit;

namespace VellaTro.Tests
{
    public class ShelfTests
    {
        [Fact]
        public void D1_OpensOnTheShelfWithACardForEachBook() => Ui.Run(() =>
        {
            string dir = Books.NewDir();
            FormMain form = Ui.Open(Books.Make(Path.Combine(dir, "甲.db")), Books.Make(Path.Combine(dir, "乙.db")));
            Assert.Equal(new[] { "甲", "乙" }, Ui.Cards(form).Select(c => c.fTitle));
            Assert.Equal(new[] { "第1章", "第2章", "第3章" }, Ui.Cards(form)[0].skinTreeView1);
            Assert.False(Ui.Said("未找到书籍"));
        });

        [Fact]
        public void D1_EmptyOrMissingConfigSaysNoBooks() => Ui.Run(() =>
        {
            Ui.Open();
            Assert.True(Ui.Said("未找到书籍"));
            File.Delete(Path.Combine(Ui.AppDir, "config.txt"));
            Ui.Reset();
            var form = new FormMain();
            form.Show();
            Ui.Pump(300);
            form.Hide();
            Assert.True(File.Exists(Path.Combine(Ui.AppDir, "config.txt")));
            Assert.True(Ui.Said("未找到书籍"));
        });
    }
}
