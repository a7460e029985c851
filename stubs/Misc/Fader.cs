// Stand-in for the scene-fade asset's Fader component: fades to FadeColor, loads FadeScene, fades back, then removes itself.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Fader : MonoBehaviour
{
    public bool Start = false;
    public float FadeDamp = 0f;
    public string FadeScene;
    public Color FadeColor;
    public Action OnFadeFinished;

    // Opacity of the full-screen colour (nothing is drawn headless).
    public float Alpha { get; private set; }
    private bool fadingOut;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        if (!Start) return;
        float step = FadeDamp * Time.unscaledDeltaTime;
        if (!fadingOut)
        {
            Alpha = Mathf.Min(1f, Alpha + step);
            if (Alpha >= 1f)
            {
                fadingOut = true;
                SceneManager.LoadScene(FadeScene);
            }
        }
        else
        {
            Alpha = Mathf.Max(0f, Alpha - step);
            if (Alpha <= 0f)
            {
                Start = false;
                OnFadeFinished?.Invoke();
                Destroy(gameObject);
            }
        }
    }
}
