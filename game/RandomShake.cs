/*
 * Shakes two cameras together by the same random x/y offset around their starting positions, and
 * plays blur or deblur animator states. Start caches both positions, and shakeCam, largeShake,
 * spawnShake and shakeSmall each snap the cameras back, set a duration and magnitude, and raise
 * start_shake. Update then jitters the cameras each frame until the duration passes, restores them
 * and clears the counters. Keys C, b and n trigger a shake, blur and deblur for testing.
 */
using UnityEngine;
[System.Serializable]
public class RandomShake : MonoBehaviour
{
    public float duration;
    public float magnitude;
    public bool start_shake;
    public float shakeTime;
    public Vector3 originalTransform;
    public Vector3 originalCPTransform;
    public float randomX;
    public float randomY;
    public float elapsed;
    public Transform cameraPhone;
    public Transform cameraTablet;
    public RandomShake()
    {
        duration = 0.5f;
        magnitude = 0.1f;
    }

    public virtual void Start()
    {
        // Positions are cached only once here, so if the cameras are moved later, every shake
        // still returns them to these start positions.
        originalTransform = cameraTablet.position;
        originalCPTransform = cameraPhone.position;
    }

    public virtual void Update()
    {
        if (Input.GetKeyUp(KeyCode.C))
            shakeCam();
        if (Input.GetKeyUp("b"))
            enableBlur();
        if (Input.GetKeyUp("n"))
            disableBlur();
        if (start_shake)
        {
            // shakeTime grows by one per duration of seconds, so the shake stops after roughly
            // duration seconds; for example, duration 0.5 at 60 fps adds about 0.033 per frame.
            shakeTime += Time.deltaTime / duration;
            if (!(shakeTime > 1))
            {
                elapsed += Time.deltaTime;
                float percentComplete = elapsed / duration;
                // The damper stays 1 for the first three quarters of the shake, then falls
                // linearly to 0; at percentComplete 0.875, 4*0.875-3 = 0.5 gives damper 0.5.
                float damper = 1f - Mathf.Clamp(4f * percentComplete - 3f, 0f, 1f);
                randomX = Random.Range(-magnitude, magnitude) * damper;
                randomY = Random.Range(-magnitude, magnitude) * damper;
                // Only x and y move; z keeps its cached value.
                cameraTablet.position = new Vector3(originalTransform.x + randomX, originalTransform.y + randomY, originalTransform.z);
                cameraPhone.position = new Vector3(originalCPTransform.x + randomX, originalCPTransform.y + randomY, originalCPTransform.z);
            }
            else
            {
                cameraTablet.position = originalTransform;
                cameraPhone.position = originalCPTransform;
                start_shake = false;
                shakeTime = 0;
                elapsed = 0;
            }
        }
    }

    public virtual void enableBlur()
    {
        ((Animator)GetComponent(typeof(Animator))).Play("blurCamera");
    }

    public virtual void disableBlur()
    {
        ((Animator)GetComponent(typeof(Animator))).Play("deblurCamera");
    }

    public virtual void largeShake()
    {
        start_shake = false;
        cameraTablet.position = originalTransform;
        cameraPhone.position = originalCPTransform;
        shakeTime = 0;
        duration = 2;
        magnitude = 0.075f;
        elapsed = 0;
        start_shake = true;
    }

    public virtual void shakeCam()
    {
        shakeTime = 0;
        cameraTablet.position = originalTransform;
        cameraPhone.position = originalCPTransform;
        duration = 0.5f;
        elapsed = 0;
        magnitude = 0.1f;
        start_shake = true;
    }

    public virtual void spawnShake()
    {
        shakeTime = 0;
        cameraTablet.position = originalTransform;
        cameraPhone.position = originalCPTransform;
        duration = 0.2f;
        elapsed = 0;
        magnitude = 0.15f;
        start_shake = true;
    }

    public virtual void shakeSmall()
    {
        cameraTablet.position = originalTransform;
        cameraPhone.position = originalCPTransform;
        shakeTime = 0;
        duration = 0.1f;
        magnitude = 0.05f;
        elapsed = 0;
        start_shake = true;
    }

    public virtual void Main()
    {
    }
}
