using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rolls the number in the Text on this object to targetValue over ROLL_TIME seconds, starting
/// from the number shown. A whole target is shown without decimals (1250); a fractional one, such
/// as a win rate of 0.75, with up to two decimals.
/// </summary>
public class UIRollNumber : MonoBehaviour
{
    private const float ROLL_TIME = 0.5f;

    private Text _label;
    private float _target;
    private float _from;
    private float _shown;
    private bool _hasShown;
    private float _rollTime;
    private bool _isRolling;

    private Text label
    {
        get
        {
            if (_label == null)
            {
                _label = GetComponent<Text>();
            }
            return _label;
        }
    }

    public float targetValue
    {
        get
        {
            return _target;
        }
        set
        {
            _target = value;
            _from = GetShownValue();
            _rollTime = 0;
            _isRolling = true;

            // NaN or infinity (a win rate with no games played) can't be rolled to, so it is shown
            // as it is.
            if (float.IsNaN(value) || float.IsInfinity(value) || float.IsNaN(_from) || float.IsInfinity(_from))
            {
                Show(value);
                _isRolling = false;
            }
        }
    }

    void Update()
    {
        if (!_isRolling)
        {
            return;
        }

        _rollTime += Time.deltaTime;
        if (_rollTime >= ROLL_TIME)
        {
            // Ends exactly on the target.
            _isRolling = false;
            Show(_target);
            return;
        }
        Show(_from + (_target - _from) * (_rollTime / ROLL_TIME));
    }

    /// <summary>
    /// The value last shown, or the number the Text holds before any roll (0 if it holds none).
    /// </summary>
    float GetShownValue()
    {
        if (_hasShown)
        {
            return _shown;
        }
        float value = 0;
        if (label != null)
        {
            float.TryParse(label.text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
        return value;
    }

    void Show(float value)
    {
        _shown = value;
        _hasShown = true;
        if (label != null)
        {
            label.text = Format(value);
        }
    }

    string Format(float value)
    {
        bool wholeTarget = Mathf.Approximately(_target, Mathf.Round(_target));
        if (wholeTarget && !float.IsNaN(value) && !float.IsInfinity(value))
        {
            return Mathf.RoundToInt(value).ToString(CultureInfo.InvariantCulture);
        }
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
