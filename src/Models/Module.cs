/*
 * A module kind that carries only the shared build-state enum.
 */
namespace Models
{
    public class Module : Build
    {
    }
}
