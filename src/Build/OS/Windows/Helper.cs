using System.Linq;
using System.Text.RegularExpressions;

namespace Build.OS.Windows
{
    /// <summary>
    /// Derives the names Laravel expects from a module or field name.
    /// </summary>
    public static class Helper
    {
        /**
         * "BlogPost" 与 "blogPost" 均得 "blog_post"
         */
        public static string MakeSnakelike(string name)
        {
            return Regex.Replace(name, "(.)(?=[A-Z])", "$1_").ToLowerInvariant();
        }

        /**
         * "BlogPost" 得 "blogPost"
         */
        public static string MakeSmallHump(string name)
        {
            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }

        /**
         * "view_count" 得 "ViewCount"
         */
        public static string MakeBigHump(string name)
        {
            return string.Concat(name.Split('_').Select(p => char.ToUpperInvariant(p[0]) + p.Substring(1)));
        }

        /**
         * 英文复数："category" 得 "categories"，"box" 得 "boxes"
         */
        public static string MakePlural(string name)
        {
            if (Regex.IsMatch(name, "[^aeiouAEIOU]y$")) return name.Substring(0, name.Length - 1) + "ies";
            if (Regex.IsMatch(name, "(s|x|z|ch|sh)$")) return name + "es";
            return name + "s";
        }

        /**
         * 两个名字按序号顺序连接，("Tag", "Post") 得 "PostTag"
         */
        public static string SortName(string name, string aimName)
        {
            return string.CompareOrdinal(name, aimName) <= 0 ? name + aimName : aimName + name;
        }
    }
}
