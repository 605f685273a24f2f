/*
 * Settings popup that copies the sound, music and vibration flags into three toggles, writes them
 * back when a toggle changes, and saves PlayerPrefs on close.
 */
using UnityEngine;
using UnityEngine.UI;
using AlneNo.Vibrations;

public class MPopSetting : MonoBehaviour
{
    public Toggle           vibrateToggle;
    public Toggle           soundToggle;
    public Toggle           musicToggle;

    private bool            _start_finished;

    void Start()
    {
        // Setting isOn can raise the toggles' change events. _start_finished stays false until all
        // three are set, so those early calls apply settings without a click sound or vibration.
        vibrateToggle.isOn = VibrationController.Instance.canVibrate;
        soundToggle.isOn = AudioManager.Instance.canPlaySound;
        musicToggle.isOn = AudioManager.Instance.canPlayMusic;
        _start_finished = true;
    }

    public void OnSetAudio(bool open)
    {
        // The open argument is ignored, and the handler reads the toggle's own state instead.
        AudioManager.Instance.SetSoundOpen(soundToggle.isOn);
        if (soundToggle.isOn && _start_finished)
        {
            AudioManager.Instance.Play("btn_click");
        }
    }
    public void OnSetMusic(bool open)
    {
        AudioManager.Instance.SetMusicOpen(musicToggle.isOn);
        if (musicToggle.isOn && _start_finished)
        {
            AudioManager.Instance.Play("btn_click");
        }
    }

    public void OnSetVibrate(bool open)
    {
        VibrationController.Instance.SetVibrate(vibrateToggle.isOn);

        if (_start_finished)
        {
            AudioManager.Instance.Play("btn_click");
        }

        if (vibrateToggle.isOn && _start_finished)
        {
            VibrationController.Instance.Impact();
        }
    }

    public void OnPrivacySetting()
    {
        AudioManager.Instance.Play("btn_click");
        Application.OpenURL("https://www.game-studio.example/service/privacy.html");
    }


    public void OnButtonDown(string type)
    {
        // Only "close" is handled here, and any other type does nothing.
        if (type == "close")
        {
            AudioManager.Instance.Play("btn_close");
            PlayerPrefs.Save();
        }
    }
}
