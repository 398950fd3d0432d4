/*
 * Turns listed post-effect components on a camera on or off by quality level. Awake applies the
 * stored level, Start subscribes to level changes and OnDisable unsubscribes.
 */
using UnityEngine;
using System;

public class QualitySetter : MonoBehaviour
{
    void Awake()
    {
        var qualityLevelParsed = PlayerData.GetParsedEnum<Settings.QualityLevel>(PlayerData.QualityLevel);
        SetMainmenuPostEffectState(qualityLevelParsed);
    }

    void Start()
    {
        RegisterEvents();
    }

    void RegisterEvents()
    {
        Settings.QualityLevelChanged += SetMainmenuPostEffectState;
    }

    void UnregisterEvents()
    {
        Settings.QualityLevelChanged -= SetMainmenuPostEffectState;
    }

    void OnDisable()
    {
        UnregisterEvents();
    }

    private void SetMainmenuPostEffectState(Settings.QualityLevel newLevel)
    {
        // Nothing happens without a camera or a non-empty list of effect names.
        if (effectCamera == null || postEffects == null || postEffects.Length == 0)
        {
            return;
        }

        MonoBehaviour[] effectComponents = effectCamera.gameObject.GetComponents<MonoBehaviour>();
        if (effectComponents == null)
        {
            return;
        }

        foreach (var effectComponent in effectComponents)
        {
            // Names are compared with the type's full name, so types in a namespace need it in the
            // list.
            var effect = Array.Find(postEffects, (c => c == effectComponent.GetType().ToString()));
            if (effect != null)
            {
                // Any level other than Low enables the matched effects.
                effectComponent.enabled = (newLevel != Settings.QualityLevel.Low);
            }
        }
    }



	public Camera effectCamera;
	public string[] postEffects;
}
