/*
 * Keeps the BGM and SE volumes as percentages in PlayerPrefs and exposes them scaled to 0–1 for
 * audio playback.
 */
using UnityEngine;

/// <summary>
/// どこからでも呼び出せる環境設定クラスです
/// </summary>
public class Settings
{
    // 音量の最大値（パーセント）
    private const float VolumeMax = 100.0f;

    //BGMの音量値（パーセント）
    static public float BgmVolume
    {
        // A missing key reads as 0, so volumes come out silent unless Init has run first.
        get { return PlayerPrefs.GetFloat("BGMVolume"); }
        set { PlayerPrefs.SetFloat("BGMVolume", value); }
    }
    //SEの音量値（パーセント）
    static public float SeVolume
    {
        get { return PlayerPrefs.GetFloat("SEVolume"); }
        set { PlayerPrefs.SetFloat("SEVolume", value); }
    }

    //BGMの音量値（0～1）
    static public float BgmNormVolume
    {
        // For example, a stored 50 gives 50 / 100 = 0.5.
        get { return BgmVolume / VolumeMax; }
    }
    //SEの音量値（0～1）
    static public float SeNormVolume
    {
        get { return SeVolume / VolumeMax; }
    }

    /// <summary>
    /// 未設定（または初回起動時）だった場合、音量をこの時点での最大値にします
    /// </summary>
    public static void Init()
    {
        // Only missing keys are written, so volumes the player already chose are kept.
        if (!PlayerPrefs.HasKey("BGMVolume"))
        {
            PlayerPrefs.SetFloat("BGMVolume", VolumeMax);
        }
        if (!PlayerPrefs.HasKey("SEVolume"))
        {
            PlayerPrefs.SetFloat("SEVolume", VolumeMax);
        }
    }

    /// <summary>
    /// 音量設定を保存します
    /// この関数を呼び出すまで保存されません
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
