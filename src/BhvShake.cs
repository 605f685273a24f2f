/*
 * Jitters the object's local position by random offsets, up to intensity per axis, for a set time.
 * In the default mode each frame sets origin plus a fresh offset and restores the origin at the
 * end. In moving mode the offsets add up and stay. Decay mode shrinks the working intensity every
 * frame and stops early once every axis falls below 0.01.
 */
using UnityEngine;


[AddComponentMenu("Behavior/Shake")]
public class BhvShake : MonoBehaviour {

    [Tooltip("移动模式，移动模式不会还原对象坐标回到shake 发生前的状态")]
    public bool moveingMode;

    [Tooltip("衰退模式，会随着震动时间强度逐渐衰退")]
    public bool decayMode;

    [Tooltip("阻尼，震动时半径逐渐缩小的速率")]
    public float damping = 0.01f;

    public float shakeTime = 0.5f;

    [Tooltip("向各个方向的震动频率")]
    public Vector3 intensity = new Vector3(0.05f, 0.05f, 0.05f);

    /// <summary>
    /// Working intensity for the current shake: the configured intensity times the scale passed to
    /// Shake, reduced over time in decay mode.
    /// </summary>
    private Vector3 _intensity = new Vector3(0.05f, 0.05f, 0.05f);
    private Vector3 _originPos;
    private float _timer = 0.5f;
    private bool isShaking;

    void Awake()
    {
        _originPos = transform.localPosition;
        _intensity.x = intensity.x;
        _intensity.y = intensity.y;
        _intensity.z = intensity.z;
    }

    public void Shake(float time = 0.5f, float intensityScale = 1f)
    {
        if (!isShaking)
        {
            // The origin is captured only when no shake is running, so a shake started during
            // another one still returns to the original position.
            _originPos = transform.localPosition;
        }

        _intensity.x = intensity.x * intensityScale;
        _intensity.y = intensity.y * intensityScale;
        _intensity.z = intensity.z * intensityScale;

        // A time of zero or less falls back to shakeTime.
        if (time > 0)
        {
            _timer = time;
        }
        else
        {
            _timer = shakeTime;
        }
        isShaking = true;
    }

    void Start()
    {

    }

    void Update()
    {
        if (!isShaking)
            return;

        float dt = Time.deltaTime;

        _timer -= dt;
        if (_timer <= 0)
        {
            isShaking = false;
            // Moving mode leaves the accumulated displacement in place at the end.
            if (!moveingMode)
            {
                transform.localPosition = _originPos;
            }
            return;
        }

        // Each axis gets a new random offset in [-1, 1] times its intensity on every frame.
        float x = Random.Range(-1f, 1f) * _intensity.x;
        float y = Random.Range(-1f, 1f) * _intensity.y;
        float z = Random.Range(-1f, 1f) * _intensity.z;

        if (decayMode)
        {
            if (_intensity.x > 0.01f)
            {
                // Multiplying by dt * 60 keeps the decay rate per second the same at any frame
                // rate. With damping 0.01 at 60 fps, each frame keeps 99% of the intensity; at 30
                // fps each frame keeps 98%.
                _intensity.x -= _intensity.x * damping * dt * 60;
            }
            else
            {
                _intensity.x = 0;
            }

            if (_intensity.y > 0.01f)
            {
                _intensity.y -= _intensity.y * damping * dt * 60;
            }
            else
            {
                _intensity.y = 0;
            }

            if (_intensity.z > 0.01f)
            {
                _intensity.z -= _intensity.z * damping * dt * 60;
            }
            else
            {
                _intensity.z = 0;
            }

            // Once every axis has decayed below 0.01, the shake ends at once and the origin is
            // restored, even in moving mode.
            if (_intensity.y < 0.01f && _intensity.x < 0.01f && _intensity.z < 0.01f)
            {
                isShaking = false;
                transform.localPosition = _originPos;
                return;
            }
        }

        if (moveingMode)
        {
            // Offsets add up here, so the object wanders from frame to frame.
            transform.localPosition += new Vector3(x, y, z);
        }
        else
        {
            transform.localPosition = _originPos + new Vector3(x, y, z);
        }
    }
}
