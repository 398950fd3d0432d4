/*
 * Applies the player's stored graphics options to the scene and keeps them in sync afterwards.
 * Start caches the post-process components on this GameObject and records the scene's original
 * shadow types, cloud light cookie and water layer masks, so features can be switched off and
 * later restored. It then applies every PlayerData value and subscribes to Settings change events,
 * which OnDestroy removes. F6 to F9 toggle options at runtime, updating both the scene and
 * PlayerData.
 */
using UnityEngine;
using System.Collections.Generic;

public class QualityManager : MonoBehaviour
{
    private BloomAndLensFlares _bloomAndLensFlares;
    private ContrastEnhance _contrastEnhance;
    private Vignetting _vignetting;
    private SSAOEffect _SSAOEffect;
    private AntialiasingAsPostEffect _antiAliasing;
    private ColorCorrectionCurves _colorCorrection;
    private TiltShift _tiltShift;

    /// <summary>
    /// Maps each light that cast shadows at Start to its original shadow type, used to restore it
    /// when shadows are turned back on.
    /// </summary>
    private Dictionary<Light, LightShadows> _lightShadows;
    private Light _cloudSystemLight;
    private Texture _cookie;

    private Water _water;
    /// <summary>
    /// Original water masks captured in Start; turning reflection or refraction back on restores
    /// these.
    /// </summary>
    private LayerMask _waterReflect;
    private LayerMask _waterRefract;


    private void Start()
    {
        _bloomAndLensFlares = GetComponent<BloomAndLensFlares>();
        _contrastEnhance = GetComponent<ContrastEnhance>();
        _vignetting = GetComponent<Vignetting>();
        _SSAOEffect = GetComponent<SSAOEffect>();
        _antiAliasing = GetComponent<AntialiasingAsPostEffect>();
        _colorCorrection = GetComponent<ColorCorrectionCurves>();
        _tiltShift = GetComponent<TiltShift>();

        _lightShadows = new Dictionary<Light, LightShadows>();
        // Lights with shadows off are not recorded, so SetShadowState never gives them shadows.
        var allLights = FindObjectsOfType(typeof(Light)) as Light[];
        foreach(var light in allLights)
        {
            if (light.shadows != LightShadows.None)
            {
                _lightShadows.Add(light, light.shadows);
            }
        }

        // Without a CloudSystem, or without a Light under it, the cloud light stays null and
        // SetCloudsState does nothing.
        var cloudSystem = FindObjectOfType(typeof(CloudSystem)) as CloudSystem;
        if (cloudSystem != null)
        {
            _cloudSystemLight = cloudSystem.gameObject.GetComponentInChildren<Light>();
            if (_cloudSystemLight != null)
            {
                // The cookie is kept so disabling clouds can clear it and enabling can put it
                // back.
                _cookie = cloudSystem.gameObject.GetComponentInChildren<Light>().cookie;
            }
        }

        _water = FindObjectOfType(typeof(Water)) as Water;
        if (_water != null)
        {
            _waterReflect = _water.m_ReflectLayers;
            _waterRefract = _water.m_RefractLayers;
        }

        // Components must be cached above before these calls, since the setters use them.
        SetQualitySettings(PlayerData.QualityLevel);
        SetAntiAliasing(PlayerData.AntiAliasingState);
        SetTextureQuality(PlayerData.TextureLevel);
        SetVSync(PlayerData.VSyncState);
        SetPostProcessEffects(PlayerData.PostProcessEffectState);
        SetCloudsState(PlayerData.CloudsState);
        SetShadowState(PlayerData.ShadowState);
        SetWaterReflection(PlayerData.WaterReflectionState);
        SetWaterRefraction(PlayerData.WaterRefractionState);

        // Subscribed last, so no change event reaches the handlers before the initial state is
        // applied.
        RegisterEventHandlers();
    }

    private void OnDestroy()
    {
        UnRegisterEventHandlers();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F6))
        {
            this.ToggleQualitySettings();
        }

        if (Input.GetKeyDown(KeyCode.F7))
        {
            // Each flag flips on its own, so if reflection and refraction differ beforehand they
            // stay opposite.
            this.ToggleWaterReflection();
            this.ToggleWaterRefraction();
        }

        if (Input.GetKeyDown(KeyCode.F8))
        {
            this.ToggleShadows();
        }

        if (Input.GetKeyDown(KeyCode.F9))
        {
            this.ToggleAntiAliasing();
        }
    }

    private void RegisterEventHandlers()
    {
        Settings.ShadowStateChanged += HandleSettingsShadowStateChanged;
        Settings.PostProcessEffectStateChanged += HandleSettingsPostProcessEffectStateChanged;
        Settings.CloudsStateChanged += HandleSettingsCloudsStateChanged;
        Settings.WaterReflectionChanged += HandleWaterReflectionStateChanged;
        Settings.WaterRefractionChanged += HandleWaterRefractionStateChanged;
        Settings.AntiAliasingStateChanged += HandleAntiAliasingStateChanged;
    }

    private void UnRegisterEventHandlers()
    {
        Settings.ShadowStateChanged -= HandleSettingsShadowStateChanged;
        Settings.PostProcessEffectStateChanged -= HandleSettingsPostProcessEffectStateChanged;
        Settings.CloudsStateChanged -= HandleSettingsCloudsStateChanged;
        Settings.WaterReflectionChanged -= HandleWaterReflectionStateChanged;
        Settings.WaterRefractionChanged -= HandleWaterRefractionStateChanged;
        Settings.AntiAliasingStateChanged -= HandleAntiAliasingStateChanged;
    }

    /// <summary>
    /// Each Settings handler reads one flag from the changed Settings object and passes it to the
    /// matching setter.
    /// </summary>
    private void HandleAntiAliasingStateChanged(Settings obj)
    {
        SetAntiAliasing(obj.IsAntiAliasingOn());
    }

    private void HandleSettingsPostProcessEffectStateChanged(Settings obj)
    {
        SetPostProcessEffects(obj.ArePostProcessEffectsOn());
    }

    private void HandleSettingsShadowStateChanged(Settings obj)
    {
        SetShadowState(obj.AreShadowsOn());
    }

    private void HandleSettingsCloudsStateChanged(Settings obj)
    {
        SetCloudsState(obj.AreCloudsOn());
    }

    private void HandleWaterReflectionStateChanged(Settings obj)
    {
        SetWaterReflection(obj.IsWaterReflectionOn());
    }

    private void HandleWaterRefractionStateChanged(Settings obj)
    {
        SetWaterRefraction(obj.IsWaterRefractionOn());
    }

    private void ToggleQualitySettings()
    {
        // Flips each effect from its own current enabled state, then flips the stored flag
        // separately.
        _bloomAndLensFlares.ToggleEnable();
        _contrastEnhance.ToggleEnable();
        _vignetting.ToggleEnable();
        _SSAOEffect.enabled = !_SSAOEffect.enabled;

        if (_colorCorrection != null)
        {
            _colorCorrection.enabled = !_colorCorrection.enabled;
        }

        if (_tiltShift != null)
        {
            _tiltShift.enabled = !_tiltShift.enabled;
        }

        PlayerData.TogglePostProcessEffectState();
    }

    /// <summary>
    /// Sets every effect to the same state, unlike the toggle; color correction and tilt shift are
    /// optional and skipped when absent.
    /// </summary>
    private void SetPostProcessEffects(bool state)
    {
        _bloomAndLensFlares.SetEnabled(state);
        _contrastEnhance.SetEnabled(state);
        _vignetting.SetEnabled(state);
        _SSAOEffect.enabled = state;

        if (_colorCorrection != null)
        {
            _colorCorrection.enabled = state;
        }

        if (_tiltShift != null)
        {
            _tiltShift.enabled = state;
        }
    }

    private void SetQualitySettings(string qualityLevel)
    {
        var qualitySetting = PlayerData.GetParsedEnum<Settings.QualityLevel>(qualityLevel);
        // The enum's integer value is used as Unity's quality level index, so the enum order must
        // match the project's quality list.
        QualitySettings.SetQualityLevel((int)qualitySetting);
    }

    private void SetAntiAliasing(bool state)
    {
        if (_antiAliasing != null)
        {
            _antiAliasing.enabled = state;
        }
        else
        {
            Debug.LogWarning("No anti aliasing found..");
        }
    }
    private void ToggleAntiAliasing()
    {
        _antiAliasing.enabled = !_antiAliasing.enabled;
        PlayerData.ToggleAntiAliasingState();
    }

    private void SetTextureQuality(string textureQuality)
    {
        var setting = PlayerData.GetParsedEnum<Settings.TextureQuality>(textureQuality);
        // Unity skips this many top mip levels: 0 is full resolution, 1 half, 2 quarter; the
        // enum's integer value is used directly.
        QualitySettings.masterTextureLimit = (int)setting;
    }

    private void SetVSync(bool vSyncState)
    {
        // 1 syncs to every vertical blank; 0 turns vsync off.
        var val = vSyncState ? 1 : 0;
        QualitySettings.vSyncCount = val;
    }

    public void SetWaterReflection(bool isReflectionOn)
    {
        // With no water in the scene both water setters do nothing.
        if (_water == null)
        {
            return;
        }

        if (isReflectionOn)
        {
            _water.m_ReflectLayers = _waterReflect;
        }
        else
        {
            // A layer mask of 0 includes no layers, so nothing is drawn into the reflection.
            _water.m_ReflectLayers = 0;
        }
    }

    public void SetWaterRefraction(bool isRefractionOn)
    {
        if (_water == null)
        {
            return;
        }

        if (isRefractionOn)
        {
            _water.m_RefractLayers = _waterRefract;
        }
        else
        {
            // Mask 0 leaves the refraction with no layers rendered.
            _water.m_RefractLayers = 0;
        }
    }

    private void ToggleShadows()
    {
        // The stored flag is flipped first and then read back, so the scene always follows
        // PlayerData.
        PlayerData.ToggleShadowState();
        SetShadowState(PlayerData.ShadowState);
    }

    private void ToggleClouds()
    {
        PlayerData.ToggleCloudsState();
        SetCloudsState(PlayerData.CloudsState);
    }

    private void ToggleWaterReflection()
    {
        PlayerData.ToggleWaterReflectionState();
        SetWaterReflection(PlayerData.WaterReflectionState);
    }

    private void ToggleWaterRefraction()
    {
        PlayerData.ToggleWaterRefractionState();
        SetWaterRefraction(PlayerData.WaterRefractionState);
    }

    public void SetShadowState(bool shadowState)
    {
        foreach (var pair in _lightShadows)
        {
            // Example: a light recorded with Soft shadows gets None for false and Soft again for
            // true.
            pair.Key.shadows = shadowState ? pair.Value : LightShadows.None;
        }
    }

    public void SetCloudsState(bool cloudsState)
    {
        if (_cloudSystemLight == null)
        {
            return;
        }

        // Clearing the cookie removes the light's projected texture; true restores the one read in
        // Start.
        _cloudSystemLight.cookie = cloudsState ? _cookie : null;
    }
}
