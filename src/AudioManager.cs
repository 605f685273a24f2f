/*
 * Plays game audio through two AudioSource components it adds to its own GameObject: a one-shot
 * source for effects and a looping source for music. Awake reads the enable flags and volumes from
 * PlayerPrefs, and the Set...Open methods write the flags back. Clips load from Resources on each
 * call, and every play call first checks the matching flag and volume. curMusicName remembers the
 * playing track, so PlayBGM ignores repeat calls for it until StopBGM or Stop clears the name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SolrotixUtils;

/// <summary>
/// 简易的音频管理器
/// 主要功能：管理SD/BGM资源，模拟多音频控制
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    //全局缓存目录
    private const string PATH_SE = "audio/se/";
    private const string PATH_BGM = "audio/bgm/";

    public AudioSource curAudioSE;
    public AudioSource curAudioBGM;
    public Queue shortAudioPool;

    //文件名
    private string curMusicName = "";

    //音效大小
    private float volumeSE = 1;
    //音乐大小
    private float volumeBGM = 1;
    public bool canPlaySound = true;
    public bool canPlayMusic = true;


    /// <summary>
    /// Holds only the clip loaded by the latest Play, PlayAtPoint or PlayBGM call; each call
    /// overwrites it.
    /// </summary>
    private AudioClip audioClip;//声音文件


    void Awake()
    {
        // Missing keys default to 1, so a first run has full volume and both sound and music
        // enabled.
        volumeBGM = PlayerPrefs.GetFloat("_audio_bgm_volume", 1);
        volumeSE = PlayerPrefs.GetFloat("_audio_se_volume", 1);

        canPlaySound = PlayerPrefs.GetInt("_can_play_sound", 1) == 1 ? true : false;
        canPlayMusic = PlayerPrefs.GetInt("_can_play_music", 1) == 1 ? true : false;

        curAudioSE = gameObject.AddComponent<AudioSource>();
        curAudioSE.loop = false;
        curAudioBGM = gameObject.AddComponent<AudioSource>();
        curAudioBGM.loop = true;
    }//end Awake

    /// <summary>
    /// Only gates later Play, PlayAtPoint and DelayPlay calls; an effect already playing is left
    /// alone.
    /// </summary>
    public void SetSoundOpen (bool open)
    {
        canPlaySound = open;
        PlayerPrefs.SetInt("_can_play_sound", open ? 1 : 0);
    }

    /// <summary>
    /// 打开或关闭音乐
    /// </summary>
    public void SetMusicOpen (bool open,bool canResume = true)
    {
        canPlayMusic = open;
        PlayerPrefs.SetInt("_can_play_music", open?1:0);

        // With no clip assigned, for example because PlayBGM returned early while music was off,
        // nothing is paused or resumed.
        if (open && curAudioBGM.clip != null)
        {
            //某些机型下在awake中开启声音会导致缺少语言
            curAudioBGM.UnPause();
        }
        else if(!open && curAudioBGM.clip != null)
        {
            curAudioBGM.Pause();
        }
    }

    /// <summary>
    ///  播放背景音乐 :fade渐隐效果 audioVolume:音量
    /// </summary>
    public void PlayBGM(string fileName, float volume = 1f, bool fade = false, float fadeTime = 0.5f)
    {
        if (!canPlayMusic || volumeBGM <= 0)
        {
            return;
        }

        // A name equal to the current track is ignored, so repeated calls do not restart the
        // music.
        if (!fileName.Equals(curMusicName))
        {
            curMusicName = fileName;
            // A fade-out still running from StopBGM is dropped, so it cannot silence or stop
            // the new track.
            curAudioBGM.DOKill();
            audioClip = Resources.Load(PATH_BGM + fileName) as AudioClip;
            curAudioBGM.clip = audioClip;
            // The final volume is the per-call volume times the saved music volume, e.g. 0.5 * 0.8
            // = 0.4.
            curAudioBGM.volume = volume * volumeBGM;
            curAudioBGM.Play();
            if (fade)
            {
                // From(0f) drops the volume to 0 at once, then ramps it back to the value set
                // above over fadeTime.
                curAudioBGM.DOFade(volume * volumeBGM, fadeTime).From(0f);
            }
        }
    }

    /// <summary>
    /// 停止背景音乐 fade渐隐效果
    /// </summary>
    public void StopBGM(bool fade = false, float fadeTime = 0.5f)
    {
        if (fade)
        {
            // The name is cleared only when the fade completes, together with Stop.
            curAudioBGM.DOFade(0, fadeTime).OnComplete(() =>
            {
                curAudioBGM.Stop();
                curMusicName = "";
            });
        }
        else
        {
            curAudioBGM.Stop();
            curMusicName = "";
        }
    }

    public void PlayAtPoint (Vector3 position,string fileName)
    {
        if (!canPlaySound || volumeSE <= 0)
        {
            return;
        }

        audioClip = Resources.Load(PATH_SE + fileName) as AudioClip;
        // PlayClipAtPoint uses its own temporary source at full volume, so volumeSE only decides
        // whether this plays.
        AudioSource.PlayClipAtPoint(audioClip, position);
    }

    /// <summary>
    /// 播放短音效
    /// 因为文件较小，直接读取了。
    /// </summary>
    public void Play (string fileName,float volume = 1f)
    {
        if (!canPlaySound || volumeSE <= 0)
        {
            return;
        }

        // For example, Play("coin_rotate") loads "audio/se/coin_rotate".
        audioClip = Resources.Load(PATH_SE + fileName) as AudioClip;
        curAudioSE.volume = volume * volumeSE;
        // Effects share curAudioSE, so the volume set just before also applies to one-shots still
        // playing on it.
        curAudioSE.PlayOneShot(audioClip);
    }

    public void DelayPlay (float delayTime,string fileName,float volume = 1f)
    {
        if(!canPlaySound)
        {
            return;
        }

        // Play checks the flag again when the delay ends, and the coroutine runs on this
        // component.
        StartCoroutine(_DelayPlay(fileName, volume, delayTime));
    }

    IEnumerator _DelayPlay(string fileName, float volume = 1f, float delayTime = 0.1f)
    {
        yield return new WaitForSeconds(delayTime);
        Play(fileName, volume);
    }

    public void Stop ()
    {
        curAudioSE.Stop();
        curMusicName = "";
    }

}//end AudioManager
