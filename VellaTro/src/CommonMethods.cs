namespace VellaTro
{
    public static class CommonMethods
    {
        // 根据文件头判断是否为图片（JPEG、GIF、PNG、BMP）
        public static bool IsImage(byte[] data)
        {
            // Null or fewer than three bytes counts as not an image, so the first three indexes
            // below are always in range.
            if (data == null || data.Length < 3)
            {
                return false;
            }
            return data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF
                || data[0] == 0x47 && data[1] == 0x49 && data[2] == 0x46
                || data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E
                || data[0] == 0x42 && data[1] == 0x4D;
        }
    }
}
