using System;

namespace Models
{
    /// <summary>
    /// Wraps the fields, since JsonUtility cannot serialise a bare array.
    /// </summary>
    [Serializable]
    public class FieldsObject
    {
        public FieldObject[] fieldObjects;
    }
}
