/*
 * A project kind that carries only the shared build-state enum.
 */
namespace Models
{
    public class Project : Build
    {
    }
}
