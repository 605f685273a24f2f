/*
 * Handles one ball's physics contacts: ball and wall hits play a bump or crash sound and a light
 * haptic, with loudness scaled from the ball's speed, and touching the sea or dropping below world
 * y -10 removes it. CheckDestroy is shared by the collision and fall paths, notifies ancestors
 * once with BallID, then destroys the object. FixedUpdate recomputes isSleeping every physics step
 * from how far the ball moved since the previous step, so the flag set by FreezeBall or
 * UnFreezeBall lasts only until the next step.
 */
using UnityEngine;
using AlneNo;
using AlneNo.Vibrations;

public class Ball : MonoBehaviour
{
    [Tooltip("0=玩家球, 1=敌人球, -1 = 无主球")]
    public int BallID;
    /// <summary>
    /// Counts only ball-to-ball contacts loud enough to play a sound; wall contacts never add to
    /// it.
    /// </summary>
    public int hitCount;
    public bool isSleeping;

    /// <summary>
    /// Local position recorded on the previous FixedUpdate, used as the reference for the rest
    /// test.
    /// </summary>
    public Vector3 lastSleepPosition;

    Rigidbody rigidBody;

    /// <summary>
    /// Guard that keeps CheckDestroy from running its sound and message twice.
    /// </summary>
    bool isFalldown;

    void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
        hitCount = 0;
        lastSleepPosition = transform.localPosition;
    }

    void SetBallID()
    {
    }

    private void Start()
    {
        
    }

    void OnCollisionEnter(Collision other)
    {
        float volume = 0;
        if (other.gameObject.CompareTag("Ball"))
        {
            // Volume is speed divided by 10, so a ball moving at 5 units per second gives 0.5;
            // below 0.1 (speed under 1) the contact is silent and is not counted.
            volume = transform.GetComponent<Rigidbody>().velocity.magnitude / 10f;
            //不发出声音的判断
            if (volume < 0.1f)
            {
                return;
            }

            hitCount++;
            // Clamped into 0.1..1, so a speed of 15 (1.5) plays at full volume.
            volume = Mathf.Clamp(volume, 0.1f, 1f);
            AudioManager.Instance.Play("ball_bump", volume);
            VibrationController.Instance.Haptic(HapticTypes.LightImpact);
        }
        else if (other.gameObject.CompareTag("Wall"))
        {
            volume = transform.GetComponent<Rigidbody>().velocity.magnitude / 10f;
            //不发出声音的判断
            if (volume < 0.1f)
            {
                return;
            }

            // Wall crashes use a floor of 0.3: a speed of 2 gives 0.2 and is played at 0.3.
            volume = Mathf.Clamp(volume, 0.3f, 1f);
            AudioManager.Instance.Play("ball_crash", volume);
            VibrationController.Instance.Haptic(HapticTypes.LightImpact);
        }else if (other.gameObject.CompareTag("Sea"))
        {
            CheckDestroy();
        }
    }
    void CheckDestroy()
    {
        if (isFalldown)
            return;
        // Set before Destroy because both the sea contact and the y check in FixedUpdate can call
        // this before the object is actually removed.
        isFalldown = true;
        AudioManager.Instance.Play("ball_out");
        // The message goes to this object and every ancestor, carrying the owner id so the
        // receiver knows whose ball was lost.
        SendMessageUpwards("OnChildBallDestroy", BallID);
        Destroy(gameObject);
    }

    public void FreezeBall()
    {
        // Only position is frozen; rotation stays free.
        rigidBody.constraints = RigidbodyConstraints.FreezePosition;
        isSleeping = true;
    }

    public void UnFreezeBall()
    {
        rigidBody.constraints = RigidbodyConstraints.None;
        isSleeping = false;
    }

    private void FixedUpdate()
    {
        // A move of 0.005 units or less within one physics step counts as resting.
        if ((lastSleepPosition - transform.localPosition).magnitude <= 0.005f)
        {
            isSleeping = true;
        }
        else
        {
            isSleeping = false;
        }
        // Stored after the comparison so the next step measures only that step's movement.
        lastSleepPosition = transform.localPosition;
        // Uses world height, unlike the rest test, which uses local position.
        if(transform.position.y <= -10)
        {
            CheckDestroy();
        }
    }
}
