/*
 * Drives one transform channel, or just the public value field, with a periodic wave. The phase i
 * is in radians and advances by 2π per period each frame. WaveFunc maps it to the range -1..1 for
 * the chosen shape, and that is multiplied by mag. Init records the channel's starting value as
 * the base, and each update writes base plus wave into that channel. For position and Euler
 * channels, lastKnownValue detects changes made by other code and moves the base by the same
 * amount. Optional random amounts are added to the starting phase and the amplitude.
 */
using UnityEngine;
using SolrotixUtils;


[AddComponentMenu("Behavior/Sine")]
public class BhvSine : MonoBehaviour {

	public enum Movement {
		horizontal, vertical , depth , scale,scaleX,scaleY,scaleZ , eulerX,eulerY,eulerZ,value
	};

	public enum Wave {
		sine , triangle , sawtooth , reverseSawtooth , square
	};

	[Header("====== 生命周期 ======")]
	public float period = 4;

	[Header("====== 偏差值 ======")]
	[SerializeField]
	private float _magnitude = 1;
	/// <summary>
	/// Setting magnitude rolls the random extra again, so the effective amplitude becomes the new
	/// value plus a random share of magnitudeRandom.
	/// </summary>
	public float magnitude
	{
		get{ return _magnitude;}
		set {
			_magnitude = value;
			mag = _magnitude;
			// Random.Range with floats includes both ends, so the extra is between 0 and
			// magnitudeRandom.
			mag += Random.Range (0f, 1f) * magnitudeRandom;
			print (mag);
		}
	}


    public float periodRandom;

    public float periodOffset;
    public float periodOffsetRandom;
    public float magnitudeRandom;


	[Header("====== 运行时 ======")]
	public float value;


	public Movement movement;
	public Wave wave;

	// Child can use these to determine the current position of the wave
	[SerializeField]
	private float mag;

	private float initialValue;
	private float initialValue2;
    private float lastKnownValue;
	private float lastKnownValue2;
	/// <summary>
	/// Current phase in radians; Update keeps it within one cycle of 2π.
	/// </summary>
	private float i;


	// Use this for initialization
	void Awake () {

		// A zero period leaves the phase at 0, so the wave stays at its value for phase 0.
		if (period == 0f) {
			i = 0f;
		}
		else {
			// The offset is a fraction of the period turned into radians: periodOffset 1 with
			// period 4 starts a quarter cycle in, at π/2.
			i = periodOffset / period * Mathf.PI * 2;
			i += Random.Range (0f, 1f) * periodOffsetRandom / period * Mathf.PI * 2;
		}


		mag = _magnitude;
		mag += Random.Range (0f, 1f) * magnitudeRandom;

		initialValue = 0;
		initialValue2 = 0;
		Init ();
	}




	/// <summary>
	/// Records the selected channel's current value as the base. Changing movement directly without
	/// calling Init keeps the old base, which is why SetMovement calls it.
	/// </summary>
	public void Init () {

		switch(movement) {
		case Movement.horizontal:
			initialValue = transform.localPosition.x;
			break;
		case Movement.vertical:
			initialValue = transform.localPosition.y;
			break;
		case Movement.depth:
			initialValue = transform.localPosition.z;
			break;
		case Movement.scale:
			initialValue = transform.localScale.x;
			break;
		case Movement.scaleX:
			initialValue = transform.localScale.x;
			break;
		case Movement.scaleY:
			initialValue = transform.localScale.y;
			break;
		case Movement.scaleZ:
			initialValue = transform.localScale.z;
			break;
		case Movement.eulerX:
			initialValue = transform.localRotation.eulerAngles.x;
			break;
		case Movement.eulerY:
			initialValue = transform.localRotation.eulerAngles.y;
			break;
		case Movement.eulerZ:
			initialValue = transform.localRotation.eulerAngles.z;
			break;
		case Movement.value:
			initialValue = 0;
			break;
		default:
			print("Invalid sin movement type");
			break;
		}
		// Starting the tracking from the base means the first update sees no outside change.
		lastKnownValue = initialValue;
		lastKnownValue2 = initialValue2;
	}



	public void SetMovement(Movement m) {
		this.movement = m;
		Init();
	}

	public float GetValue() {
		return value;
	}

	public void setPase( float x ) {
		// x is a fraction of a cycle: 0.25 gives π/2, and 1.25 wraps to the same phase. The new
		// phase is applied at once rather than on the next frame.
		i = x * Mathf.PI * 2 % (Mathf.PI * 2);
		 UpdateFromPhase ();
	}

	private float WaveFunc(float x) {
		const float pi = Mathf.PI;
		const float tau = 2 * Mathf.PI;
		const float halfPi = Mathf.PI / 2;
		const float negHalfPi = 3 * Mathf.PI / 2;

		// Wraps the phase into one cycle before the shape formulas, which expect x from 0 to 2π.
		x %= tau;

		switch(wave) {
		case Wave.sine:
			return Mathf.Sin(x);
		case Wave.triangle:
			// Triangle: it rises from 0 to 1 over the first quarter, falls to -1 by three
			// quarters, then climbs back to 0. At π the result is 0.
			if (x <= halfPi)
				return x/halfPi;
			else if (x <= negHalfPi)
				return 1 - 2*(x - halfPi)/pi;
			else return (x - negHalfPi)/halfPi - 1;
		case Wave.sawtooth:
			// Sawtooth rises linearly from -1 at phase 0 toward 1 at the end of the cycle; the
			// reverse version falls from 1 to -1.
			return 2 * x / (tau) - 1;
		case Wave.reverseSawtooth:
			return -2 * x / (tau) + 1;
		case Wave.square:
			// The square wave is -1 for the first half of the cycle and 1 for the second.
			return x < pi ? -1 : 1;
		default:
			return 0;
		}
	}

	// 防止暂停的时候位移
	void Update() {
		const float tau = 2 * Mathf.PI;
		float dt = Time.deltaTime;

		// deltaTime is 0 while the game is paused through timeScale, so nothing moves then.
		if (!enabled ||  dt == 0f)
			return;

		if (period == 0f) {
			i = 0f;
		}
		else {
			// Example: period 4 and dt 0.5 advance the phase by π/4, one eighth of a cycle.
			i += (dt / period) * tau ;
			i %= tau;
		}
		UpdateFromPhase();
	}

	// 更新值
	private void UpdateFromPhase()
	{		
		float val = WaveFunc(i) * mag;
		// value is always updated, including in value mode, where no transform is touched.
		value = val;
		switch(movement) {
		case Movement.horizontal:
			// Drift tracking: with a base of 2 and last written x of 2.5, another script moving x
			// to 3.5 raises the base to 3, so the oscillation continues around the new spot.
			if (transform.localPosition.x != lastKnownValue) {
				initialValue += transform.localPosition.x - lastKnownValue;
			}
			transform.localPosition = new Vector3(initialValue + val, transform.localPosition.y, transform.localPosition.z);
			lastKnownValue = transform.localPosition.x;
			break;
		case Movement.vertical:
			if (transform.localPosition.y != lastKnownValue) {
				initialValue += transform.localPosition.y - lastKnownValue;
			}
			transform.localPosition = new Vector3(transform.localPosition.x, initialValue + val, transform.localPosition.z);
			lastKnownValue = transform.localPosition.y;
			break;
		case Movement.depth:
			if (transform.localPosition.z != lastKnownValue) {
				initialValue += transform.localPosition.z - lastKnownValue;
			}
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, initialValue + val);
			lastKnownValue = transform.localPosition.z;
			break;
		case Movement.scale:
			// Scale channels do not track outside changes; the next update overwrites any other
			// scaling.
			float scale = initialValue + val;
			transform.localScale = new Vector3(scale, scale, scale);
			break;
		case Movement.scaleX:
			transform.localScale = new Vector3(initialValue + val, transform.localScale.y, transform.localScale.z);
			break;
		case Movement.scaleY:
			transform.localScale = new Vector3(transform.localScale.x, initialValue + val, transform.localScale.z);
			break;
		case Movement.scaleZ:
			transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, initialValue + val);
			break;
		case Movement.eulerX:
			if (transform.localEulerAngles.x != lastKnownValue) {
				initialValue += transform.localEulerAngles.x - lastKnownValue;
			}
			float val2 = initialValue + val;
			// Keeps pitch within -90..90. For example, a base of 80 plus a wave of 20 gives 100,
			// which becomes -80.
			val2 %= 180;
			if (val2 > 90)
				val2 -= 180;
			else if (val2 < -90)
				val2 += 180;
			transform.localEulerAngles = new Vector3(val2, transform.localEulerAngles.y, transform.localEulerAngles.z);
			lastKnownValue = transform.localEulerAngles.x;
			break;
		case Movement.eulerY:
			if (transform.localEulerAngles.y != lastKnownValue) {
				initialValue += transform.localEulerAngles.y - lastKnownValue;
			}
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, initialValue + val, transform.localEulerAngles.z);
			lastKnownValue = transform.localEulerAngles.y;
			break;
		case Movement.eulerZ:
			if (transform.localEulerAngles.z != lastKnownValue) {
				initialValue += transform.localEulerAngles.z - lastKnownValue;
			}
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, initialValue + val);
			lastKnownValue = transform.localEulerAngles.z;
			break;

		}
	}
}
