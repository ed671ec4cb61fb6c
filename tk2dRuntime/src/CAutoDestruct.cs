/*
 * Destroys its GameObject once a countdown has run out and no tracked tk2d sprite animation or
 * Unity Animation is still playing.
 */
using UnityEngine;

public class CAutoDestruct : MonoBehaviour {
    public float LifeTime;
    public tk2dAnimatedSprite[] spriteAnimations;
    public Animation[] Animations;
    void Awake() {
        // A zero LifeTime is replaced by a value computed from this GameObject by
        // CUnityUtils.ParticleGetTotaLifeTime.
        if (LifeTime == 0.0f)
            LifeTime = CUnityUtils.ParticleGetTotaLifeTime(this.gameObject);

        // Arrays left empty are filled from this object and its children, so an explicitly set
        // list takes precedence.
        if (spriteAnimations == null || spriteAnimations.Length == 0)
            spriteAnimations = GetComponentsInChildren<tk2dAnimatedSprite>();
        if (Animations == null || Animations.Length == 0)
            Animations = GetComponentsInChildren<Animation>();
    }
    void Update() {
        // The countdown stops once below zero, and destruction then waits on IsPlaying; for
        // example, LifeTime 0.5 at 60 fps goes negative after about 31 frames.
        if (LifeTime >= 0.0f)
            LifeTime -= Time.deltaTime;

        if (LifeTime < 0.0f && IsPlaying() == false)
            Destroy(this.gameObject);
    }
    /// <summary>
    /// Reports true if any tracked sprite animation or Animation is playing; a null array counts as
    /// not playing.
    /// </summary>
    bool IsPlaying() {
        bool returnValue = false;

        if (spriteAnimations != null) {
            foreach (tk2dAnimatedSprite sA in spriteAnimations) {
                if (sA.Playing == true)
                    returnValue = true;
            }
        }
        if (Animations != null) {
            foreach (Animation anim in Animations) {
                if (anim.isPlaying)
                    returnValue = true;
            }
        }
        return returnValue;
    }
}
