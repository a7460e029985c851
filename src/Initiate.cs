using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Functional.Maybe.MaybeSideEffects;
using static Functional.Maybe.MaybeConvertions;
using System;
using Functional.Maybe;

/// <summary>
/// Initiates scene fade to given another scene
/// </summary>
public static class Initiate
{
    /// <summary>
    /// Fades the scene.
    /// </summary>
    /// <param name="scene">Scene.</param>
    /// <param name="col">Col.</param>
    /// <param name="damp">Damp.</param>
    public static void Fade(string scene, Color col, float damp, Action onFadeFinished = null)
    {
        // A new Fader object is created on every call, so each call starts its own fade.
        GameObject go = new GameObject() { name = "Fader" };
        go.AddComponent<Fader>();
        Fader scr = go.GetComponent<Fader>();
        scr.FadeDamp = damp;
        scr.FadeScene = scene;
        // The callback is assigned only when one was passed, so a null leaves the fader's own
        // value untouched.
        ToMaybe(onFadeFinished).Do((action) => scr.OnFadeFinished = onFadeFinished);
        scr.FadeColor = col;
        // Set last, after the damp, scene, callback and colour are all assigned.
        scr.Start = true;
    }
}
