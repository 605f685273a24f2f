/*
 * Moves an object along its own forward axis at a speed that grows by acceleration each second. It
 * also sinks at a constant gravity rate, so the drop is steady and does not accelerate.
 */
using UnityEngine;


[AddComponentMenu("Behavior/Bullet")]
public class BhvBullet : MonoBehaviour {

    #region variable
    [Header("===== 子弹配置 =====")]
    public float speed = 1.0f;
    public float acceleration = 1;
    public float gravity = 9.8f;
    #endregion

    #region RunTime


    void Update()
    {

        float dt = Time.deltaTime;

        speed = speed + acceleration * dt;
        Vector3 move = transform.forward;

        transform.position += move * dt * speed;
        // Gravity is taken off as a fixed distance per second; with 9.8 the object falls 9.8 units
        // every second regardless of flight time.
        transform.position -= new Vector3(0 , gravity * dt , 0);

    }
    #endregion
}
