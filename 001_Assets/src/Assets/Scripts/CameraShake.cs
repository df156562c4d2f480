/*
 * Shakes its own transform around the position saved when PlayShake is called. Perlin noise gives
 * a smooth jitter that fades out over the second half of Duration. PlayShake puts the object back
 * at the saved position before restarting, so overlapping calls do not drift.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public float Duration = 1f;
    public float Speed = 7f;
    public float Magnitude = 0.1f;

    private Vector3 originalPos;
    private bool isShaking;

    public void PlayShake()
    {
        StopCoroutine("Shake");

        if (isShaking)
            transform.position = originalPos;
        originalPos = transform.position;
        isShaking = true;
        StartCoroutine("Shake");
    }

    public void StopShake()
    {
        StopCoroutine("Shake");
        isShaking = false;
    }

    private IEnumerator Shake()
    {
        float elapsed = 0f;

        while (elapsed < Duration)
        {
            elapsed += Time.deltaTime;
            float percentComplete = elapsed / Duration;
            // damper stays 1 until the halfway point, then falls linearly. At 75% complete it is 1
            // - (1.5 - 1) = 0.5, and it reaches 0 at the end.
            float damper = 1f - Mathf.Clamp(2f * percentComplete - 1f, 0f, 1f);

            // map value to [-1,1]
            float alpha = Speed * percentComplete;
            float x = Mathf.PerlinNoise(alpha, 0f) * 2f - 1f;
            float y = Mathf.PerlinNoise(0f, alpha) * 2f - 1f;

            // apply transform
            x *= Magnitude * damper;
            y *= Magnitude * damper;

            transform.position = new Vector3(originalPos.x + x, originalPos.y + y, originalPos.z);

            yield return null;
        }

        transform.position = originalPos;
        isShaking = false;
    }
}
