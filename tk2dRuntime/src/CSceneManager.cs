/*
 * Singleton manager that scales particle effects in the current scene to fit device performance.
 * StartDeviceQualityTest starts a five-second frame count. Its average fps becomes
 * CalcPerformanceIndex, and CustomPerformanceIndex is held at or below that value. When the custom
 * value changes, the effect scaling for the old index is undone and the scaling for the new index
 * is applied to the SceneControl's low, normal and high priority groups. Swapping SceneControl
 * does the same undo and reapply. AdjustTextureQuality separately picks a Unity quality level from
 * the screen resolution.
 */
using UnityEngine;

public class CSceneManager : CDralaviaManagerBase
{
    /// <summary>
    /// Set in OnAddManager and cleared in OnRemoveManager, so Instance is null while no manager is
    /// registered.
    /// </summary>
    private static CSceneManager instance;

    public static CSceneManager Instance { get { return instance; } }

    #region public functions
    
    internal float CalcPerformanceIndex
    {
        get { return m_CalcPerformanceIndex;  }
        set
        {
            // Clamps into [0, PerformanceIndexRef] and pulls CustomPerformanceIndex down with it,
            // so a worse measurement also lowers the applied effect quality.
            if (value != m_CalcPerformanceIndex)
            {
                if (value > CGameGlobals.PerformanceIndexRef)
                {
                    value = CGameGlobals.PerformanceIndexRef;
                }
                if (value < 0.0f)
                {
                    value = 0.0f;
                }

                m_CalcPerformanceIndex = value;
                if (CustomPerformanceIndex > m_CalcPerformanceIndex)
                {
                    CustomPerformanceIndex = m_CalcPerformanceIndex;
                }
            }
        }
    }

    public float CustomPerformanceIndex
    {
        get { return m_CustomPerformanceIndex; }
        set
        {
            if ( value != m_CustomPerformanceIndex)
            {
                if (value > CGameGlobals.PerformanceIndexRef)
                {
                    value = CGameGlobals.PerformanceIndexRef;
                }
                if (value < 0.0f)
                {
                    value = 0.0f;
                }
                // The custom value can never exceed the measured index. The old value is still
                // stored while EvaluatePerformaceIndex runs, so the old scaling can be undone
                // before the new value is recorded.
                if (value > CalcPerformanceIndex)
                {
                    value = CalcPerformanceIndex;
                }
                this.EvaluatePerformaceIndex(value, m_CustomPerformanceIndex);
                m_CustomPerformanceIndex = value;
            }
        }
    }

    public CSceneControl SceneControl 
    { 
        get 
        { 
            return m_sceneControl; 
        } 
        set 
        {
            // Order matters: the reset runs through the getter, which still returns the old
            // control, and only then is the scaling applied to the new control.
            if (m_sceneControl != value)
            {
                ResetSceneEffectQuality(this.CustomPerformanceIndex);
                m_sceneControl = value;
                SetSceneEffectQuality(this.CustomPerformanceIndex);
            }         
        }
    }
    
    
    #endregion

    #region manager stuff

    protected override void OnRemoveManager()
    {
        base.OnRemoveManager();
        instance = null;
    }

    protected override void OnAddManager()
    {
        instance = this;
    }

    protected override void OnUpdateManager(float aTimeElapsed)
    {
        // The fps sample only advances while a test started by StartDeviceQualityTest is running.
        if (m_bFpsCheckActive)
        {
            this.FpsUpdate();
        }
    }
    #endregion

    #region private functions
    #region performance test
    public void StartDeviceQualityTest()
    {
        this.StartFpsCheck();
    }

    #region Performance Category

    private float m_CalcPerformanceIndex = CGameGlobals.PerformanceIndexRef;
    private float m_CustomPerformanceIndex = CGameGlobals.PerformanceIndexRef;

    /// <summary>
    /// Called to adjust the performance setting values of the current scene
    /// </summary>
    private void EvaluatePerformaceIndex(float _newPerformanceIdx, float _oldPerforamceIdx)
    {
        if (_newPerformanceIdx != _oldPerforamceIdx)
        {
            this.ChangeSceneEffectQuality(_oldPerforamceIdx, _newPerformanceIdx);
        }
    }
    #endregion performance category
    #endregion performance test

    #region texture 
    public void AdjustTextureQuality()
    {
        string QualityLevel = "Full Res";
        // The low check runs first because any resolution under the low limits also passes the
        // middle one. When neither passes, the Unity quality level is left as it is and only the
        // "Full Res" label is reported.
        if (this.CheckLowScreenResolution())
        {
            this.SetUnityQualityLevel("MobileFast");
            QualityLevel = "Quarter Res";
        }
        else if (this.CheckMiddleScreenResolution())
        {
            this.SetUnityQualityLevel("MobileSimple");
            QualityLevel = "Half Res";
        }

        if (CDevManager.Instance != null)
        {
            CDevManager.Instance.ShowOutputText(QualityLevel);
        }
        CDralaviaDebug.Log("Quality Setting: " + QualityLevel);
    }

    private bool CheckScreenResolution(float _ResX, float _ResY)
    {

        float Height = UnityEngine.Screen.currentResolution.height;
        float Width = UnityEngine.Screen.currentResolution.width;
        // bPortrait is true when height does not exceed width; the height is then compared with
        // _ResY and the width with _ResX, and otherwise the two are swapped. Either dimension at
        // or below its limit counts as small. Example: 1280x720 gives bPortrait true; 720 <= 1100
        // passes the middle check, while 720 > 320 and 1280 > 480 fail the low check.
        bool bPortrait = true;
        if (Height > Width)
        {
            bPortrait = false;
        }
        if ((bPortrait && (Height <= _ResY || Width <= _ResX)) || (!bPortrait && (Width <= _ResY || Height <= _ResX)))
        {
            return true;
        }
        return false;
    }
    #region Checking screen size
    private bool CheckMiddleScreenResolution()
    {
        if (CheckScreenResolution(
            1400f,
            1100f))
        {
            return true;
        }

        return false;
    }

    private bool CheckLowScreenResolution()
    {
        if (CheckScreenResolution(
            480f,
            320f))
        {
            return true;
        }

        return false;
    }
    #endregion checking screen size

    internal void SetUnityQualityLevel(string _level)
    {
        // Every quality level whose name matches is applied in turn, so the last match wins; an
        // unknown name changes nothing.
        for (int i = 0; i < QualitySettings.names.Length; i++)
        {
            if (QualitySettings.names[i] == _level)
            {
                QualitySettings.SetQualityLevel(i);
            }
        }
    }
    #endregion texture

    #region fps test
    private void FpsUpdate()
    {
        if (m_bFpsCheckActive)
        {
            m_FpsTimer += Time.deltaTime;
            m_FpsCount ++;

            // After five seconds the average rate is frames over elapsed time, e.g. 150 frames in
            // 5.02 s gives about 29.9 fps. The test switches itself off before evaluating.
            if (m_FpsTimer >= 5f)
            {
                m_bFpsCheckActive = false;
                this.m_FpsLastTestValue = ((float)m_FpsCount) / m_FpsTimer;
                this.EvaluateFps(this.m_FpsLastTestValue);
            }
        }
    }

    private float m_FpsLastTestValue;
    private bool m_bFpsCheckActive;

    private void StartFpsCheck()
    {
        this.m_bFpsCheckActive = true;
        this.m_FpsTimer = 0;
        this.m_FpsCount = 0;
    }

    private float m_FpsTimer;
    private int m_FpsCount;
    #endregion fps test

    #region evaluation
    /// <summary>
    /// The calculated fps are compared to an reference value which is used to change adjust the performance index which is between 0.0 and 1.0
    /// The performance index is used to adjust the scene performance
    /// </summary>
    private void EvaluateFps(float _calcFps)
    {
        // Divides by a 30 fps reference: 24 fps gives 0.8, while 45 fps gives 1.5, which the
        // setter clamps to PerformanceIndexRef.
        this.CalcPerformanceIndex = _calcFps / 30f;
    }

    #endregion evaluation

    #region scene quality

    #region helper

    private float GetSceneEffectQualityValue(float _performanceIndex, ScenePrioLevel _prioLevel)
    {
        // Maps the index linearly onto a range from a per-priority floor up to 1. The floor is 0
        // for Low, 0.33 for Normal and 0.5 for High, so higher priority effects keep more
        // emission. At or below PerformanceIndexMin the floor is returned, and above
        // PerformanceIndexRef the result is 1. Example: index 0.6 gives 0.6 for Low, 0.67*0.6+0.33
        // = 0.732 for Normal and 0.5*0.6+0.5 = 0.8 for High.
        float calcQuality = 1.0f;

        switch( _prioLevel )
        {
            case ScenePrioLevel.Low:
                if (_performanceIndex <= CGameGlobals.PerformanceIndexMin)
                {
                    calcQuality = 0.0f;
                }
                else if (_performanceIndex > CGameGlobals.PerformanceIndexRef)
                {
                    calcQuality = 1.0f;
                }
                else
                {
                    calcQuality = ((1.0f - 0.0f) * (_performanceIndex)) + 0.0f;
                }
                break;

            case ScenePrioLevel.Normal:
                if (_performanceIndex <= CGameGlobals.PerformanceIndexMin)
                {
                    calcQuality = 0.33f;
                }
                else if (_performanceIndex > CGameGlobals.PerformanceIndexRef)
                {
                    calcQuality = 1.0f;
                }
                else
                {
                    calcQuality = ((1.0f - 0.33f) * (_performanceIndex)) + 0.33f;
                }
                break;

            case ScenePrioLevel.High:
                if (_performanceIndex <= CGameGlobals.PerformanceIndexMin)
                {
                    calcQuality = 0.5f;
                }
                else if (_performanceIndex > CGameGlobals.PerformanceIndexRef)
                {
                    calcQuality = 1.0f;
                }
                else
                {
                    calcQuality = ((1.0f - 0.5f) * (_performanceIndex)) + 0.5f;
                }
                break;
        }
        CDralaviaDebug.Log(calcQuality.ToString());
        return calcQuality;
    }
    #endregion helper

    #region change quality
    private void ChangeSceneEffectQuality(float _oldPerformanceIndex, float _newPerformanceIndex)
    {
        // Reset must run before Set: it undoes the multipliers applied at the old index, so the
        // new ones are not stacked on top of them.
        ResetSceneEffectQuality(_oldPerformanceIndex);
        SetSceneEffectQuality(_newPerformanceIndex);
    }

    private void SetSceneEffectQuality(float _PerformanceIndex)
    {
        // An index of exactly 1.0 applies no scaling, and ResetSceneEffectQuality skips the same
        // case, so the two stay balanced.
        if (SceneControl != null && _PerformanceIndex != 1.0f)
        {
            float calcQuality = GetSceneEffectQualityValue(_PerformanceIndex, ScenePrioLevel.Low);
            SetScenePrioGroupEffectQuality(SceneControl.LowPrioEffects, calcQuality);

            calcQuality = GetSceneEffectQualityValue(_PerformanceIndex, ScenePrioLevel.Normal);
            SetScenePrioGroupEffectQuality(SceneControl.NormalPrioEffects, calcQuality);

            calcQuality = GetSceneEffectQualityValue(_PerformanceIndex, ScenePrioLevel.High);
            SetScenePrioGroupEffectQuality(SceneControl.HighPrioEffects, calcQuality);
        }
    }

    private void ResetSceneEffectQuality(float _oldPerformanceIndex)
    {
        // Undoes an earlier SetSceneEffectQuality by applying the reciprocal of the old factor;
        // e.g. an old factor of 0.8 is reversed by multiplying with 1.25. A factor of 0 is passed
        // on as 0, which toggles the objects' active state back.
        if (SceneControl != null && _oldPerformanceIndex != 1.0f)
        {
            float calcQuality = GetSceneEffectQualityValue(_oldPerformanceIndex, ScenePrioLevel.Low);
            float calcRefQuality = 0;
            if (calcQuality <= 0)
            {
                calcRefQuality = 0;
            }
            else
            {
                calcRefQuality = 1.0f / calcQuality;
            }
            SetScenePrioGroupEffectQuality(SceneControl.LowPrioEffects, calcRefQuality);

            calcQuality = GetSceneEffectQualityValue(_oldPerformanceIndex, ScenePrioLevel.Normal);
            if (calcQuality <= 0)
            {
                calcRefQuality = 0;
            }
            else
            {
                calcRefQuality = 1.0f / calcQuality;
            }
            SetScenePrioGroupEffectQuality(SceneControl.NormalPrioEffects, calcRefQuality);

            calcQuality = GetSceneEffectQualityValue(_oldPerformanceIndex, ScenePrioLevel.Normal);
            if (calcQuality <= 0)
            {
                calcRefQuality = 0;
            }
            else
            {
                calcRefQuality = 1.0f / calcQuality;
            }
            calcRefQuality = 1.0f / GetSceneEffectQualityValue(_oldPerformanceIndex, ScenePrioLevel.High);
            SetScenePrioGroupEffectQuality(SceneControl.HighPrioEffects, calcRefQuality);
        }
    }

    private void SetScenePrioGroupEffectQuality(GameObject[] _group, float _qualityValue)
    {
        // For each object in the group, a positive value scales the emission of its ParticleSystem
        // and legacy ParticleEmitter. A value of 0 or below flips the object's active state
        // instead, so a second call with 0 reverses the first.
        for (int prioIdx = 0; prioIdx < _group.Length; prioIdx++)
        {
        	var particleSys = _group[prioIdx].GetComponent<ParticleSystem>();
			if (particleSys != null) 
			{
                if (_qualityValue > 0.0f)
                {
                    // EmissionModule and MinMaxCurve are structs, so the rate is copied, changed
                    // and assigned back to take effect.
                    ParticleSystem.EmissionModule em = particleSys.emission;
                    ParticleSystem.MinMaxCurve rate = em.rate;
                    rate.constantMax = particleSys.emissionRate * _qualityValue;
                    em.rate = rate;
                }
                else
                {
                    if (particleSys.gameObject.activeSelf)
                    {
                        particleSys.gameObject.SetActive(false);
                    }
                    else
                    {
                        particleSys.gameObject.SetActive(true);
                    }
                }
			}

            var particleEm = _group[prioIdx].GetComponent<ParticleEmitter>();
            if (particleEm != null)
            {
                if (_qualityValue > 0.0f)
                {
                    // Emitter emission is multiplied in place, so successive factors combine; this
                    // lets the reciprocal from ResetSceneEffectQuality restore the earlier values.
                    particleEm.minEmission = particleEm.minEmission * _qualityValue;
                    particleEm.maxEmission = particleEm.maxEmission * _qualityValue;
                }
                else
                {
                    if (particleEm.gameObject.activeSelf)
                    {
                        particleEm.gameObject.SetActive(false);
                    }
                    else
                    {
                        particleEm.gameObject.SetActive(true);
                    }
                }
            }
        }
    }
    #endregion changeQuality
    #endregion scene quality
    #endregion private functions

    private CSceneControl m_sceneControl;
}
