/*
 * Moves this object toward a fixed point or toward a followed object's current position. The speed
 * changes by acceleration each second and is kept between 0 and speedMax. Within 0.001 on every
 * axis the move counts as arrived, OnFinishEvents is invoked, and running stops unless
 * followForever is set. Nothing moves until activeAtStart, MoveTo or MoveToObject turns running
 * on.
 */
using UnityEngine;
using UnityEngine.Events;


[AddComponentMenu("Behavior/MoveTo")]
public class BhvMoveTo : MonoBehaviour {

    public GameObject targetObject;
    private Vector3 targetPos;
    private bool _isRunning;

    public bool activeAtStart;

    public float speed = 1;
    public float speedMax = 1;
    public float acceleration;

    public bool isRotateToTarget = true;

    [Tooltip("除非手动停止,是否一直跟随移动，无论是否达到目标")]
    public bool followForever;

    public UnityEvent OnFinishEvents;

    private float closeLimitRange = 0.001f;

    void Start()
    {
        if (activeAtStart)
        {
            _isRunning = true;
        }
    }

    /// <summary>
    /// Called without arguments, this sets speed 200, maximum 500 and acceleration 500.
    /// </summary>
    public void setSpeed(float speed = 200f, float speedMax = 500f, float accel = 500f)
    {
        this.speed = speed;
        this.speedMax = speedMax;
        this.acceleration = accel;
    }

    public void MoveToObject(GameObject gameObject)
    {
        targetObject = gameObject;
        _isRunning = true;
    }

    public void MoveTo(Vector3 position)
    {
        // Clearing targetObject stops UpdateTarget from replacing the fixed point with an object's
        // position.
        targetObject = null;
        targetPos = position;
        _isRunning = true;
    }

    public void Stop()
    {
        _isRunning = false;
    }

    void UpdateTarget()
    {
        // Without a target object, targetPos keeps the point given to MoveTo.
        if (!targetObject)
            return;

        targetPos = targetObject.transform.position;
    }

    void Update()
    {
        if (!enabled || !_isRunning)
            return;

        float dt = Time.deltaTime;
        UpdateTarget();

        float limit = closeLimitRange;
        Vector3 from = transform.position;
        Vector3 to = targetPos;

        // Example: speed 1, acceleration 2 and dt 0.5 give speed 2, then the clamp to speedMax
        // applies. A negative acceleration can bring the speed down to 0 and stop movement.
        speed += acceleration * dt;
        if (speed >= speedMax)
        {
            speed = speedMax;
        }
        if (speed < 0)
        {
            speed = 0;
        }

        //到达目标
        if (Mathf.Abs(from.x - to.x) < limit && Mathf.Abs(from.y - to.y) < limit && Mathf.Abs(from.z - to.z) < limit)
        {
            if (!followForever)
            {
                _isRunning = false;
            }
            OnComplete();
        }

        // A zero speed, or a paused frame with deltaTime 0, skips movement.
        if (speed == 0f || dt == 0f)
            return;

        float step = speed * dt;
        float distance = (from - to).magnitude;

        Vector3 next;
        // Lerping by step / distance moves exactly step units: speed 2 at dt 0.5 over a distance
        // of 4 covers a quarter of the gap. A larger step lands on the target instead of passing
        // it.
        if (step < distance)
        {
            next = Vector3.Lerp(from, to, step / distance);
        }
        else
        {
            next = to;
        }

        transform.position = next;

        if (isRotateToTarget)
        {
            transform.LookAt(to);
        }
    }

    void OnComplete()
    {
        OnFinishEvents.Invoke();
    }
}
