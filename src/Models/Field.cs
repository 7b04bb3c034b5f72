/*
 * Gives fields the shared build state and lists the column kinds, in the order their numbers
 * serialise.
 */
namespace Models
{
    public class Field : Build
    {
        public enum TypeEnum
        {
            Primary,
            Integer,
            IntegerIndex,
            String,
            StringIndex,
            TinyInteger,
            Text,
            Storage,
            Decimal,
            Datetime,
            Array,
            Timestamps,
            SoftDelete
        }
    }
}
