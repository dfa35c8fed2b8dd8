namespace VellaTro
{
    /// <summary>
    /// Plain holder with no checks; either property may be null.
    /// </summary>
    public class Book
    {
        public string BookTag { get; set; }

        public string BookPath { get; set; }
    }
}
