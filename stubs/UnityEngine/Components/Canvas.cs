// Stand-in for the engine's Canvas (UnityEngine): a root for UI objects; draws nothing.
namespace UnityEngine
{
    public class Canvas : Behaviour { }
}
