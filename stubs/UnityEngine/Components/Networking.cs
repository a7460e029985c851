// Stand-in for the engine's UnityEngine.Networking namespace: the scripts import it but call nothing in it.
namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}
