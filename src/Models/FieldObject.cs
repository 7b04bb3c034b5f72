/*
 * One field of a module: name, description, column kind and build state.
 */
using System;

namespace Models
{
    [Serializable]
    public class FieldObject
    {
        public int id;
        public string name;
        public string description;
        public Field.TypeEnum type;
        public Build.BuildEnum build;
    }
}
