using System.Collections.Generic;

namespace VellaTro
{
    // 服务器数据（data.txt）：公告与价格表
    public class ServerData
    {
        public string notice { get; set; }

        public List<BookPrice> books_price { get; set; }
    }

    // 价格：k 系列名，v 价格
    public class BookPrice
    {
        public string k { get; set; }

        /// <summary>
        /// Untyped, so whoever reads it converts the value.
        /// </summary>
        public object v { get; set; }
    }
}
