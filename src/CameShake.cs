/*
 * Shakes a camera for one second after shakeCamera is called. It jitters the camera's viewport
 * rect by up to ±0.02 of the screen at most 20 times per second, then restores the full-screen
 * rect and resets its timing fields for the next shake.
 */
using UnityEngine;

public class CameShake : MonoBehaviour 
{
    float shakeTime;
    float fps = 20f;
    float frameTime;

    public Camera cam;
    bool isshakeCamera;

    float shakeDelta = 0.02f;

    /// <summary>
    /// Set in Awake, so the last instance to awaken is the one Instance returns.
    /// </summary>
    static CameShake _instance;

    public static CameShake Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
	void Start () 
    {
        isshakeCamera = false;
        shakeTime = 1.0f;
        fps = 20f;
        frameTime = 0.03f;
        shakeDelta = 0.02f;
	}

    void OnDestroy()
    {
        isshakeCamera = false;
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (isshakeCamera && shakeTime > 0)
        {
            shakeTime -= Time.deltaTime;

            if (shakeTime <= 0.0f)
            {
                cam.rect = new Rect(0.0f, 0.0f, 1f, 1f);
                isshakeCamera = false;
                shakeTime = 1.0f;
                fps = 20f;
                frameTime = 0.03f;
                shakeDelta = 0.02f;
            }
            else
            {
                frameTime += Time.deltaTime;

                // With fps at 20 a new offset is chosen once frameTime passes 0.05 s. frameTime
                // starts at 0.03, so the first jitter comes after about 0.02 s.
                if (frameTime > 1.0 / fps)
                {
                    frameTime = 0;
                    // Random.value lies in [0, 1], so each offset lies in [-0.02, 0.02] of the
                    // viewport. The width and height stay 1.
                    cam.rect = new Rect(shakeDelta * (-1.0f + 2.0f * Random.value), shakeDelta * (-1.0f + 2.0f * Random.value), 1f, 1f);
                }
            }
        }
    }

    /// <summary>
    /// Only sets the flag, so a call during a running shake does not extend it.
    /// </summary>
    public void shakeCamera()
    {
        isshakeCamera = true;
    }
}
