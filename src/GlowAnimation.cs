/*
 * Pulses a material's emission color. Start saves the original emission color and replaces the
 * curve with an ease-in-out from 0.5 to 1.2. Update scales the saved color by that curve every
 * frame, and OnDestroy writes the saved color back.
 */
using UnityEngine;

public class GlowAnimation : MonoBehaviour
{
    [SerializeField] private Material glowMaterial;
    [SerializeField] private AnimationCurve curve;
    private Color originalColor;
    
    private const float FREQUENCY = 1.7f;
    
    void Start()
    {
        originalColor = glowMaterial.GetColor("_EmissionColor");
        
        float minIntensity = 0.5f;
        float maxIntensity = 1.2f;
        
        curve = AnimationCurve.EaseInOut(0, minIntensity, 1, maxIntensity);
    }
    
    void Update()
    {
        if (glowMaterial != null)
        {
            // Ping-pongs t between 0 and 1; at 1.7 per second, one full cycle takes about 2 / 1.7
            // ≈ 1.18 s.
            float t = Mathf.PingPong(Time.time * FREQUENCY, 1);
            float intensity = curve.Evaluate(t);
            
            var newValue = originalColor * Mathf.LinearToGammaSpace(intensity);
            glowMaterial.SetColor("_EmissionColor", newValue);
        }
    }
    
    void OnDestroy()
    {
        if (glowMaterial != null)
        {
            glowMaterial.SetColor("_EmissionColor", originalColor);
        }
    }
}
