/*
 * Replaces built-in gravity with a per-body scaled one. OnEnable turns off useGravity, and each
 * FixedUpdate adds globalGravity × gravityScale as an acceleration along up; for example, a scale
 * of 2 gives −19.62. globalGravity is static and shared by every instance.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
    [RequireComponent(typeof(Rigidbody))]
    public class CustomGravity : MonoBehaviour
    {
        private Rigidbody m_rb;
        public float gravityScale = 1.0f;
        public static float globalGravity = -9.81f;

        void OnEnable()
        {
            m_rb = GetComponent<Rigidbody>();
            m_rb.useGravity = false;
        }

        void FixedUpdate()
        {
            Vector3 gravity = globalGravity * gravityScale * Vector3.up;
            m_rb.AddForce(gravity, ForceMode.Acceleration);
        }
    }
}
