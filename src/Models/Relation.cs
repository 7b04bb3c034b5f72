/*
 * Shares the build-state enum and lists the six Eloquent relation kinds a module may have.
 */
namespace Models
{
    public class Relation : Build
    {
        public enum TypeEnum
        {
            HasOne,
            BelongsTo,
            HasMany,
            BelongsToMany,
            HasOneThrough,
            HasManyThrough
        }
    }
}
