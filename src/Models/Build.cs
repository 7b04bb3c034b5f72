namespace Models
{
    /// <summary>
    /// Base of every stored item that has a build state; Project, Module, Field and Relation share
    /// this one enum.
    /// </summary>
    public class Build
    {
        // UnBuild comes first, so a fresh object is UnBuild like a fresh database row.
        public enum BuildEnum
        {
            UnBuild,
            New
        }
    }
}
