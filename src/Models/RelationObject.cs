namespace Models
{
    public class RelationObject
    {
        // The module the relation belongs to, and the related module.
        public ModuleObject moduleObject;
        public ModuleObject aimModuleObject;
        public Relation.TypeEnum type;
        public Build.BuildEnum build;
        // Set on the side the relation was described from, so a pair yields one link table.
        public bool original;
    }
}
