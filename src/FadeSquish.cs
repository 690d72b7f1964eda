/*
 * Loops for as long as the object is enabled. Each cycle waits a random delay, then fades the
 * material in while growing from 80% scale to a random squish factor. It recoils to full size in
 * 0.25 seconds, holds for a random time, and fades out while shrinking back to 80%. Awake switches
 * the material to alpha blending and starts it invisible and small. OnEnable starts the loop and
 * OnDisable stops it.
 */
using System.Collections;
using UnityEngine;

public class FadeSquish : MonoBehaviour
{
    public float fadeInTime = 2f;
    public float fadeOutTime = 3f;
    /// <summary>
    /// Each range is passed to Random.Range as x for the minimum and y for the maximum.
    /// </summary>
    public Vector2 holdTimeRange = new Vector2(1.5f, 3.5f);
    public Vector2 delayRange = new Vector2(0.5f, 2.5f);
    public Vector2 squishRange = new Vector2(1.1f, 1.3f);

    private Material mat;
    private Color baseColor;
    private Vector3 originalScale;
    private Vector3 smallScale;

    void Awake()
    {
        // Renderer.material gives this renderer its own material instance, so color changes here
        // do not reach other objects sharing the asset.
        mat = GetComponent<Renderer>().material;
        baseColor = mat.color;
        originalScale = transform.localScale;
        // The 80% rest size comes from the scale captured in Awake.
        smallScale = originalScale * 0.8f;

        // Set transparent rendering mode
        SetMaterialTransparent();

        // Ensure fully transparent and startup scale start small
        mat.color = new Color(baseColor.r, baseColor.g, baseColor.b, 0f);
        transform.localScale = smallScale;
    }

    void OnEnable()
    {
        // A new loop starts on every enable; OnDisable stops the old one, so loops do not pile up.
        StartCoroutine(AnimateLoop());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator AnimateLoop()
    {
        while (true)
        {
            // A new squish factor is drawn each cycle; at 1.2 the object overshoots to 120% of its
            // original scale.
            float squishAmount = Random.Range(squishRange.x, squishRange.y);
            float holdTime = Random.Range(holdTimeRange.x, holdTimeRange.y);

            float delay = Random.Range(delayRange.x, delayRange.y);
            yield return new WaitForSeconds(delay);

            yield return FadeInSquish(squishAmount);
            yield return new WaitForSeconds(holdTime);
            yield return FadeOutSquish(squishAmount);
        }
    }

    IEnumerator FadeInSquish(float squishAmount)
    {
        float t = 0f;

        while (t < fadeInTime)
        {
            t += Time.deltaTime;
            // SmoothStep clamps, so alpha ends at exactly 1 even when t overshoots fadeInTime.
            float alpha = Mathf.SmoothStep(0f, 1f, t / fadeInTime);

            mat.color = new Color(baseColor.r, baseColor.g, baseColor.b, alpha);
            // Scale follows alpha, so growth and fade share the same easing curve.
            transform.localScale = Vector3.Lerp(smallScale, originalScale * squishAmount, alpha);

            yield return null;
        }

        // Recoil squeeze
        t = 0f;
        while (t < 0.25f)
        {
            t += Time.deltaTime;
            float squeezeT = Mathf.SmoothStep(0f, 1f, t / 0.25f);
            // Eases from the overshoot back to the original scale in 0.25 seconds.
            transform.localScale = Vector3.Lerp(originalScale * squishAmount, originalScale, squeezeT);
            yield return null;
        }
    }

    IEnumerator FadeOutSquish(float squishAmount)
    {
        float t = 0f;
        while (t < fadeOutTime)
        {
            t += Time.deltaTime;
            float smoothT = Mathf.SmoothStep(0f, 1f, t / fadeOutTime);
            float alpha = 1f - smoothT;

            mat.color = new Color(baseColor.r, baseColor.g, baseColor.b, alpha);
            transform.localScale = Vector3.Lerp(originalScale, smallScale, smoothT);

            yield return null;
        }

        // Snaps to the rest size for the next cycle.
        transform.localScale = smallScale;
    }

    // Sets material to transparent rendering mode
    void SetMaterialTransparent()
    {
        // Sets the blend factors, depth write, keywords and render queue used by alpha blending.
        // This only takes effect on shaders that read these property names and keywords.
        mat.SetFloat("_Mode", 3);
        mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
        mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
        mat.SetInt("_ZWrite", 0);
        mat.DisableKeyword("_ALPHATEST_ON");
        mat.EnableKeyword("_ALPHABLEND_ON");
        mat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
        mat.renderQueue = 3000;
    }
}
