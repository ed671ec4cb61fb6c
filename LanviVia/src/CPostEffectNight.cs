/*
 * Darkens the rendered camera image with a night shader whose strength and brightness are held in
 * static fields shared by all instances. Each Awake builds the shared material. OnRenderImage
 * copies the current values into that material before blitting the image.
 */
using UnityEngine;

public class CPostEffectNight : MonoBehaviour
{
    private static Material s_PostMaterial = null;
    private static float s_fStrength = 0.775f; // 0-1
    private static float s_fBrightness = 0.2f; // 0-1
    private static float s_fFlickerValue = 0.0f; // 0-1

    public static Material PostEffectMaterial { get { return s_PostMaterial; } }
    /// <summary>
    /// The setters clamp values to 0..1, so readers can use the fields without further checks.
    /// </summary>
    public static float Strength { get { return s_fStrength; } set { s_fStrength = Mathf.Clamp(value, 0, 1); } }
    public static float Brightness { get { return s_fBrightness; } set { s_fBrightness = Mathf.Clamp(value, 0, 1); } }
    public static float FlickerValue { get { return s_fFlickerValue; } set { s_fFlickerValue = Mathf.Clamp(value, 0, 1); } }

    private void Awake()
    {
        s_PostMaterial = new Material(Shader.Find("dralavia/DralaviaNightEffect"));
    }

    //Called by camera to apply image effect
    public void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        s_fStrength = Mathf.Clamp(s_fStrength, 0f, 1f);
        // The image passes through unchanged when there is no material, or when strength is 0 and
        // brightness is 1.
        if ((s_fStrength <= 0f && s_fBrightness >= 1f) || s_PostMaterial == null)
        {
            // do nothing
            Graphics.Blit(src, dest);   // copy src to dest, the simple way
        }
        else
        {
            // transfer set strength value
            float fMinimalBrightness = 0f;
            if (CPostEffectNightFader.Instance != null && CPostEffectNightFader.Instance.FlickerEnabled == true)
                fMinimalBrightness = 0.5f;

            float fNewBrightness = fMinimalBrightness + s_fBrightness;
            // Brightness is (base + b) * (1 - flicker), clamped to 0..1, where base is 0.5 while
            // the fader's flicker is on. Example: with b 0.2 and flicker 0.4, the result is 0.42
            // with flicker on and 0.12 without.
            fNewBrightness = Mathf.Clamp((fMinimalBrightness + s_fBrightness) - ((fMinimalBrightness + s_fBrightness) * FlickerValue), 0f, 1f);
            s_PostMaterial.SetFloat("_Strength", s_fStrength);
            s_PostMaterial.SetFloat("_Brightness", fNewBrightness);

            // pass src rendertexture & dest rendertexture with applied effects
            Graphics.Blit(src, dest, s_PostMaterial);
        }
    }
}
