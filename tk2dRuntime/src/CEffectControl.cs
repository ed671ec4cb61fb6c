/*
 * Keeps a set of template effect objects hidden and, on request, spawns an active copy of one of
 * them. Start makes every particle system on the templates play on awake and then deactivates the
 * templates, so each copy starts its particles when it is activated. StartEffect clamps the index
 * and calls DuplicateEffect. DuplicateEffect clones the template under the same parent and
 * attaches CAutoDestruct, using the longest duration plus start lifetime among the template's
 * particle systems. ChildObject decides whether child particle systems are included in that
 * search.
 */
using UnityEngine;

[AddComponentMenu("DRALAVIAEffects/EffectControl")]
public class CEffectControl : MonoBehaviour {
    public GameObject[] EffectObjects;
    public bool ChildObject;

    protected virtual void Start() {
        // EffectObjects must be assigned before Start, because it is indexed here without a null
        // check.
        for (int i = 0; i < EffectObjects.Length; ++i) {
            ParticleSystem[] tSystem = GetParticleSystem(EffectObjects[i]);
            if (tSystem != null) {
                for (int j = 0; j < tSystem.Length; ++j)
                    tSystem[j].playOnAwake = true;
            }
            if (ChildObject)
                EffectObjects[i].SetActive(false);
            else
                EffectObjects[i].SetActive(false);
        }
    }
    public virtual void StartEffect(int _idx) {
        if (EffectObjects != null) {
            // Out-of-range indices are clamped; for example, 5 with three effects becomes 2, and
            // -1 becomes 0.
            if (_idx >= EffectObjects.Length)
                _idx = EffectObjects.Length - 1;
            if (_idx < 0)
                _idx = 0;

            GameObject DupEffect = DuplicateEffect(EffectObjects[_idx]);

            SetGameObjectActive(DupEffect, true);
        }
    }
    protected virtual GameObject DuplicateEffect(GameObject _object) {
        GameObject returnObject = null;
        if (EffectObjects != null) {
            returnObject = (GameObject)GameObject.Instantiate(_object, _object.transform.position, _object.transform.rotation);
            // The clone stays inactive while it is reparented and given CAutoDestruct, and
            // StartEffect activates it afterward.
            SetGameObjectActive(returnObject, false);
            returnObject.transform.parent = _object.transform.parent;

            float TotalLifeTime = GetTotalifeTime(_object);

            // With no particle systems, or with all their totals at zero, no CAutoDestruct is
            // added here.
            if (TotalLifeTime > 0.0f) {
                CAutoDestruct tAutoDestruct = returnObject.AddComponent<CAutoDestruct>();
                tAutoDestruct.LifeTime = TotalLifeTime;
            }
        }
        return returnObject;
    }
    protected virtual void SetGameObjectActive(GameObject _object, bool _value) {
        if (ChildObject)
            _object.SetActive(_value);
        else
            _object.SetActive(_value);
    }
    protected virtual ParticleSystem[] GetParticleSystem(GameObject _object) {
        ParticleSystem[] returnParticleSystems = null;

        if (_object) {
            if (ChildObject == false)
                returnParticleSystems = _object.GetComponents<ParticleSystem>();
            else {
                // The template is activated only during the search, because
                // GetComponentsInChildren skips inactive objects by default, and it is deactivated
                // again afterward.
                _object.SetActive(true);

                ParticleSystem originObejctSystem = _object.GetComponent<ParticleSystem>();

                ParticleSystem[] childSystems = _object.GetComponentsInChildren<ParticleSystem>();
                int i = 0;

                if (originObejctSystem) ++i;
                if (childSystems != null) i += childSystems.Length;

                // The array is sized as the root's own system plus the children search result, and
                // the root system is stored first.
                returnParticleSystems = new ParticleSystem[i];

                int j = 0;
                if (originObejctSystem) {
                    returnParticleSystems[0] = originObejctSystem;
                    j++;
                }

                for (i = 0; i < childSystems.Length; ++i) {
                    returnParticleSystems[j] = childSystems[i];
                    j++;
                }
                _object.SetActive(false);
            }
        }
        return returnParticleSystems;
    }
    protected virtual float GetTotalifeTime(GameObject _object) {
        float fRetunTotalTime = 0.0f;
        float fTmpTotalTime = 0.0f;
        ParticleSystem[] tParticles = GetParticleSystem(_object);
        if (tParticles != null) {
            for (int i = 0; i < tParticles.Length; ++i) {
                // Each system's span is its duration plus its start lifetime, and the largest span
                // wins; for example, 2+1 and 1.5+3 give 4.5.
                fTmpTotalTime = tParticles[i].duration + tParticles[i].startLifetime;
                if (fTmpTotalTime > fRetunTotalTime)
                    fRetunTotalTime = fTmpTotalTime;
            }
        }
        return fRetunTotalTime;
    }
}
