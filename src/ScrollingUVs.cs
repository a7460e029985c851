/*
 * Scrolls a texture on one material of this object's renderer by adding uvAnimationRate times
 * frame time to an offset that is applied every LateUpdate.
 */
using UnityEngine;

public class ScrollingUVs : MonoBehaviour
{
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);

    public string textureName = "_MainTex";
    public int materialIndex;

    [SerializeField] private Renderer rendererComponent;

    private Vector2 uvOffset = Vector2.zero;

    private void Start()
    {
        if (rendererComponent == null) rendererComponent = GetComponent<Renderer>();
    }

    private void LateUpdate()
    {
        uvOffset += uvAnimationRate * Time.deltaTime;
        // Mathf.Repeat keeps x in 0..1, so 1.25 becomes 0.25.
        uvOffset = new Vector2(Mathf.Repeat(uvOffset.x, 1), 0);


        if (rendererComponent.enabled) rendererComponent.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
    }
}
