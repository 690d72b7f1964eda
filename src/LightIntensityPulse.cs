/*
 * Swings targetLight's intensity along a sine wave, up to intensityRange above and below
 * baseIntensity. At speed 2, one full swing takes about 3.14 seconds.
 */
using UnityEngine;

public class LightIntensityPulse : MonoBehaviour
{
    public Light targetLight;

    public float baseIntensity = 1f;
    public float intensityRange = 0.5f;
    public float speed = 2f;

    void Update()
    {
        if (targetLight == null) return;

        float offset = Mathf.Sin(Time.time * speed) * intensityRange;
        targetLight.intensity = baseIntensity + offset;
    }
}
