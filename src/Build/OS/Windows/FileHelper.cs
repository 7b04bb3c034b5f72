/*
 * Writes generated files as UTF-8 with no byte order mark. One call writes or replaces a whole
 * file; the other reads a file, puts each text before every match of its tag and writes it back.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Build.OS.Windows
{
    public static class FileHelper
    {
        // UTF-8 without a byte order mark, which PHP would print before "<?php".
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        /**
         * 创建文件，已有的文件被替换
         */
        public static void CreateNewFile(string path, string content)
        {
            File.WriteAllText(path, content, Utf8);
        }

        /**
         * 在每个标记之前插入内容
         */
        public static void InsertContentToFile(string path, List<FileInsertContent> contents)
        {
            var fileContent = File.ReadAllText(path, Utf8);
            // Contents apply in list order on the running text, so a tag found twice gets the text
            // before both, and an absent tag leaves the file unchanged.
            contents.ForEach(c => { fileContent = fileContent.Replace(c.tagString, c.insertContent + c.tagString); });
            File.WriteAllText(path, fileContent, Utf8);
        }
    }
}
