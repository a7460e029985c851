/*
 * Deactivates its own GameObject in Start, before its first Update runs.
 */
using UnityEngine;
using _TheGame.Scripts;

public class DisableOnStart : MonoBehaviour
{
    void Start()
    {
        this.gameObject.SetActive(false);
    }

    void Update()
    {
    }
}
