using System.Collections.Generic;

namespace Models
{
    /// <summary>
    /// One module with its fields and relations, as the builders take it.
    /// </summary>
    public class ModuleCollection
    {
        public ModuleObject moduleObject;
        public List<FieldObject> fieldObjects;
        public List<RelationObject> relationObjects;
    }
}
