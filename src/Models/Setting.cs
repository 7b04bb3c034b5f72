namespace Models
{
    public class Setting
    {
        public enum ProgramLanguageEnum
        {
            Laravel
        }

        // AllForMiddle links every relation through a middle table; RealRelation uses columns
        // for HasOne and link tables only for the many-to-many and through kinds.
        public enum ModuleRelationTypeEnum
        {
            AllForMiddle,
            RealRelation
        }

        public string authorName;
        public ModuleRelationTypeEnum moduleRelationType;
    }
}
