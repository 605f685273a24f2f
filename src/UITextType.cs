using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types text into the Text on this object one character at a time, then calls the OnComplete
/// callback. While typing it can be skipped to show the whole text at once.
/// </summary>
public class UITextType : MonoBehaviour
{
    public delegate void OnComplete();

    private Text _label;
    private OnComplete _onComplete;
    private string _fullText = "";
    private float _speed;
    private float _timer;
    private int _typedCount;
    private bool _isTyping;
    private bool _completePending;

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

    /// <summary>
    /// Starts typing text, one more character every speed seconds. With speed &lt;= 0 the whole text
    /// shows at once; its completion is called on the next frame, so a callback set right after
    /// (as TypeText does) still hears it.
    /// </summary>
    public void SetText(string text, float speed)
    {
        _fullText = text ?? "";
        _speed = speed;
        _timer = 0;
        _typedCount = 0;

        if (speed <= 0)
        {
            _isTyping = false;
            _completePending = true;
            ShowText(_fullText);
            return;
        }

        _isTyping = true;
        _completePending = false;
        ShowText("");
    }

    public void SetOnComplete(OnComplete onComplete)
    {
        _onComplete = onComplete;
    }

    /// <summary>
    /// True while characters are still being typed.
    /// </summary>
    public bool IsSkipable()
    {
        return _isTyping;
    }

    /// <summary>
    /// Shows the whole text at once and completes; does nothing when not typing.
    /// </summary>
    public void SkipTypeText()
    {
        if (!_isTyping)
        {
            return;
        }
        Finish();
    }

    void Update()
    {
        if (_completePending)
        {
            _completePending = false;
            Complete();
            return;
        }

        if (!_isTyping)
        {
            return;
        }

        _timer += Time.deltaTime;
        while (_timer >= _speed && _typedCount < _fullText.Length)
        {
            _timer -= _speed;
            _typedCount++;
        }

        if (_typedCount >= _fullText.Length)
        {
            Finish();
            return;
        }
        ShowText(_fullText.Substring(0, _typedCount));
    }

    void Finish()
    {
        _isTyping = false;
        _completePending = false;
        _typedCount = _fullText.Length;
        ShowText(_fullText);
        Complete();
    }

    void ShowText(string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }

    void Complete()
    {
        if (_onComplete != null)
        {
            _onComplete();
        }
    }
}
