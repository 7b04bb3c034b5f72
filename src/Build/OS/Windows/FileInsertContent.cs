namespace Build.OS.Windows
{
    /// <summary>
    /// Text to put into a file just before its tag.
    /// </summary>
    public class FileInsertContent
    {
        public string insertContent;
        public string tagString;
    }
}
