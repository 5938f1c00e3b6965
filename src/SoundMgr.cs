/*
 * Plays background music through a child AudioSource named BGM. It sets loudness through the mixer
 * parameter BGMVolume, converting a volume from 0 to 1 into decibels. Init must run before the
 * other instance methods, since it fills both fields they use.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// サウンドまとめた
/// </summary>
public class SoundMgr : MonoBehaviour
{
    AudioSource m_audioSourceBGM;
    AudioMixerGroup m_mixerBGM;

    float m_volumeBGM = 0.5f;


    string m_nowPlayFileName = string.Empty;

    void Awake()
    {

    }

    public void Init()
    {
        m_audioSourceBGM = transform.Find("BGM").GetComponent<AudioSource>();
        m_mixerBGM = m_audioSourceBGM.outputAudioMixerGroup;

        VolumeUpdate();
    }

    /// <summary>
    /// BGM再生
    /// </summary>
    /// <param name="fileName"></param>
    public void BGM_Play(string fileName)
    {
        // Names are lowercased, so the same track in different case is treated as one. The name is
        // recorded even when no clip is found.
        string play_bgm_name = (fileName).ToLower();
        //同じ物の場合は処理しない
        if (play_bgm_name == m_nowPlayFileName && m_audioSourceBGM.isPlaying)
        {
            return;
        }
        AudioClip clip = GameUty.FileSystem.GetAudioClip(play_bgm_name);
        if (clip != null)
        {
            m_audioSourceBGM.clip = clip;
            m_audioSourceBGM.Play();
            VolumeUpdate();
        }
        m_nowPlayFileName = play_bgm_name;
    }

    public void BGM_Stop()
    {
        m_audioSourceBGM.Stop();
        m_nowPlayFileName = string.Empty;
    }

    #region 音量系
    /// <summary>
    /// 音量をいじる
    /// </summary>
    /// <param name="volume"></param>
    public void SetVolumeBGM(float volume)
    {
        // Only stores the value; VolumeUpdate must be called for it to reach the mixer.
        m_volumeBGM = Mathf.Clamp01(volume);
    }

    /// <summary>
    /// 浮動小数で返す
    /// </summary>
    /// <returns></returns>
    public float GetVolumeBGM()
    {
        return m_volumeBGM;
    }

    /// <summary>
    /// AudioMixerに反映させる
    /// </summary>
    public void VolumeUpdate()
    {
        m_mixerBGM.audioMixer.SetFloat("BGMVolume", VolumeToDecibel(m_volumeBGM));
    }

    /// <summary>
    /// 音量からデシベルに変換する
    /// </summary>
    /// <param name="volume"></param>
    /// <returns></returns>
    public static float VolumeToDecibel(float volume)
    {
        // A volume of 0.5 gives about -6 dB. A volume of 0 is clamped to 0.0001, giving -80 dB.
        return 20 * Mathf.Log10(Mathf.Clamp(volume, 0.0001f, 1));
    }

    /// <summary>
    /// デシベルから音量に変換する
    /// </summary>
    /// <param name="db"></param>
    /// <returns></returns>
    public static float DecibelToVolume(float db)
    {
        float val = Mathf.Pow(10, Mathf.Clamp(db, -80, 0) / 20);
        // The inverse of VolumeToDecibel: -80 dB gives 0.0001, which is returned as 0, and -6 dB
        // gives about 0.5.
        return val <= 0.0001f ? 0 : val;
    }
    #endregion
}
