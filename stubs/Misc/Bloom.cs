// Stand-in for the camera bloom effects (Kino.Bloom, FastMobileBloom): rendering is not done headless, so they are empty.
using UnityEngine;

namespace Kino
{
    public class Bloom : MonoBehaviour
    {
    }
}

public class FastMobileBloom : MonoBehaviour
{
}
