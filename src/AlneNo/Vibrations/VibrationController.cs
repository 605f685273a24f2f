using SolrotixUtils;
using UnityEngine;

namespace AlneNo.Vibrations
{
    /// <summary>
    /// Vibrates the device through Handheld.Vibrate while the player's vibration switch is on. The
    /// switch is kept in PlayerPrefs like AudioManager's switches: 1 is on, and it defaults to on
    /// when nothing has been saved yet.
    /// </summary>
    public class VibrationController : SingletonMonoBehaviour<VibrationController>
    {
        private const string KEY_CAN_VIBRATE = "_can_vibrate";

        public bool canVibrate = true;

        /// <summary>
        /// Reads the saved switch; any stored value other than 1 reads as off.
        /// </summary>
        public void Init()
        {
            canVibrate = PlayerPrefs.GetInt(KEY_CAN_VIBRATE, 1) == 1;
        }

        public void SetVibrate(bool open)
        {
            canVibrate = open;
            PlayerPrefs.SetInt(KEY_CAN_VIBRATE, open ? 1 : 0);
        }

        /// <summary>
        /// A single strong buzz (turn start, switching vibration on in the settings).
        /// </summary>
        public void Impact()
        {
            if (!canVibrate)
            {
                return;
            }
            Handheld.Vibrate();
        }

        /// <summary>
        /// Feedback for ball hits.
        /// </summary>
        public void Haptic(HapticTypes type)
        {
            if (!canVibrate)
            {
                return;
            }
            Handheld.Vibrate();
        }
    }
}
