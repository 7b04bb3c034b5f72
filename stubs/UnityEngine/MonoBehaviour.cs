// Stands in for the engine's MonoBehaviour: an empty base class; the engine itself is not rebuilt.
namespace UnityEngine
{
    public class MonoBehaviour
    {
    }
}
