/*
 * Caps the frame rate at 60, and every f_UpdateInterval seconds of real time stores frames divided
 * by elapsed time in the static f_Fps, e.g. 30 frames over 0.5 s gives 60.
 */
using UnityEngine;

public class FPSWatcher : MonoBehaviour 
{
    private void Awake()
    {
        Application.targetFrameRate = 60;
    }

    private void Update()
    {
        ++i_Frames;
        if (Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval)
        {
            f_Fps = i_Frames / (Time.realtimeSinceStartup - f_LastInterval);
            i_Frames = 0;
            f_LastInterval = Time.realtimeSinceStartup;
        }
    }

    public float f_UpdateInterval = 0.5f;

    public static float f_Fps;
    private float f_LastInterval;
    private int i_Frames;
}
