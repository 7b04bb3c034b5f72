namespace Models
{
    public class ModuleObject
    {
        // Big-hump name, for example "BlogPost".
        public string name;
        public string description;
        public Build.BuildEnum build;
    }
}
