/*
 * Holds the app's mobile settings as one lazily loaded static MobileConfig, stored as indented
 * JSON in MobileConfig.json under AFileSystemBase.base_path. The first read of config calls
 * LoadDefault, which runs ReadAndSet once on the initial instance and keeps whatever instance that
 * returns. Later reads return the cached object without touching the file. ReadAndSet creates the
 * file from defaults when it is absent, parses it with JsonUtility, regenerates defaults when the
 * data is unusable, and calls Restore on every shortcut before returning. Changes made through the
 * properties stay in memory until Write is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class MobileConfigData {
    [Serializable]
    public class MobileConfig : ISerializationCallbackReceiver {
        private const string CONF_NAME = "MobileConfig.json";

        /// <summary>
        /// OnBeforeSerialize overwrites this with the running Misc.GAME_VERSION, so a written file
        /// always carries the current version rather than the one that was read.
        /// </summary>
        [SerializeField] private int    m_nVersion = Misc.GAME_VERSION; // バージョン情報
        [SerializeField] private float  BgmVolume    = 50f;             // BGM音量
        [SerializeField] private float  SeVolume     = 50f;             // SE音量
        [SerializeField] private int    ScreenRate;                     // スクリーンレート
        [SerializeField] private CMSystem.AntiAliasType AntiAlias;       // アンチエイリアス
        [SerializeField] private float  Bloom        = 50f;             // ブルーム
        [SerializeField] private CMSystem.ShadowQualityType ShadowQuality = CMSystem.ShadowQualityType.Low;     // シャドウ解像度

        [SerializeField] private List<FlickShortcut.Shortcut> ShortcutList = new List<FlickShortcut.Shortcut>(); // フリックショートカットデータ

        [SerializeField] private bool ForceLipSync = true;               // リップシンクを強制するかどうか
        [SerializeField] private float MicSensitivity = 50f;             // マイクの感度
        [SerializeField] private bool IsEyeToCam = true;                 // 視線をカメラ目線にするかどうか
        [SerializeField] private bool UseSensor;                         // センサーを搭載しているかどうか
        [SerializeField] private bool LipsyncFromMic;                    // リップシンクをマイクからの入力で実行するかどうか
        [SerializeField] private float MorphfromCam = 50f;               // カメラからのモーフ変化
        /// <summary>
        /// Identity means no rotation offset.
        /// </summary>
        [SerializeField] private Quaternion TrackingOffset = Quaternion.identity;
        [SerializeField] private CMDlibFaceTracking.TrackingAccuracy TrackingAccuracy = CMDlibFaceTracking.TrackingAccuracy.Low;
        [SerializeField] private bool CharaTracking = true;              // キャラトラッキングをするかどうか。
        [SerializeField] private float ArTrackingOffset;                 // カメラの高さ調節。
        [SerializeField] private float ArFaceCorrect;
        [SerializeField] private FlickShortcut.OperateType FlickOperate;    // フリック操作タイミング
        [SerializeField] private bool CaptureIncludeUI;     // キャプチャ時にUIを含めるか
        
        public MobileConfig() {}

        public void OnBeforeSerialize() {
            m_nVersion = Misc.GAME_VERSION;
        }

        public void OnAfterDeserialize() {
        }


        /// <summary>
        /// Writes the whole object as indented JSON to base_path joined directly with the file
        /// name. Any exception is logged and reported as false, and the object is left unchanged.
        /// </summary>
        public bool Write() {
            var json = JsonUtility.ToJson(this, true);
            string path = AFileSystemBase.base_path + CONF_NAME;
            try {
                File.WriteAllText(path, json);
            } catch (Exception) {
                Debug.LogError("MobileConfig.json の書き込みに失敗。");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Callers must keep the returned instance: it is a new parsed object on success, or this
        /// when the file cannot be read or the defaults cannot be written. A missing file is first
        /// created from this object after the default shortcuts are put into it.
        /// </summary>
        public MobileConfig ReadAndSet() {
            string path = AFileSystemBase.base_path + CONF_NAME;
            if (!File.Exists(path)) {
                CreateDefaultData();
                Write();
            }

            string text;
            try {
                text = File.ReadAllText(path);
            } catch (Exception) {
                Debug.LogError("MobileConfig.json の読込に失敗。");
                return this;
            }
            MobileConfig readConfig = null;
            try {
                readConfig = JsonUtility.FromJson<MobileConfig>(text);
            } catch (Exception) {
                Debug.LogError("MobileConfig.json の解析に失敗。");
            }
            // A file that does not parse, or has fewer than eight shortcuts, means broken, missing
            // or outdated data. Defaults are written and the file is read again; that read then
            // has eight entries, so the recursion stops after one level. If the defaults cannot be
            // written, they are used as they are.
            if (readConfig == null || readConfig.shortcutList.Count < 8) {
                CreateDefaultData();
                readConfig = Write() ? ReadAndSet() : this;
            }
            // Restore runs on each shortcut of the instance about to be returned.
            for (int i = 0; i < readConfig.shortcutList.Count; i++) {
                readConfig.shortcutList[i].Restore();
            }
            return readConfig;
        }
        
        /// <summary>
        /// Resets only the shortcut list and the two sensor flags; volumes and the other fields
        /// keep whatever this object holds. The list gets eight entries, four pairs of a Face or
        /// Motion shortcut followed by a Nothing shortcut with -1, and eight is the count
        /// ReadAndSet checks for.
        /// </summary>
        private void CreateDefaultData() {
            shortcutList.Clear();
            shortcutList.Add(FlickShortcut.Shortcut.CreateShortcut(FlickShortcut.Category.Face, 100));
            shortcutList.Add(FlickShortcut.Shortcut.CreateShortcut(FlickShortcut.Category.Nothing, -1));

            shortcutList.Add(FlickShortcut.Shortcut.CreateShortcut(FlickShortcut.Category.Motion, 100));
            shortcutList.Add(FlickShortcut.Shortcut.CreateShortcut(FlickShortcut.Category.Nothing, -1));

            shortcutList.Add(FlickShortcut.Shortcut.CreateShortcut(FlickShortcut.Category.Face, 500));
            shortcutList.Add(FlickShortcut.Shortcut.CreateShortcut(FlickShortcut.Category.Nothing, -1));

            shortcutList.Add(FlickShortcut.Shortcut.CreateShortcut(FlickShortcut.Category.Motion, 500));
            shortcutList.Add(FlickShortcut.Shortcut.CreateShortcut(FlickShortcut.Category.Nothing, -1));

            // The two flags always end up opposite: on a device where UTY.IsIphoneX() is true,
            // useSensor is on and charaTracking is off.
            useSensor = UTY.IsIphoneX();
            charaTracking = ! UTY.IsIphoneX();
            
        }
       
        public float bgmVolume {
            get { return BgmVolume; }
            set { BgmVolume = value; }
        }
        public float seVolume {
            get { return SeVolume; }
            set { SeVolume = value; }
        }
        public int screenRate {
            get { return ScreenRate; }
            set { ScreenRate = value; }
        }
        public CMSystem.AntiAliasType antiAlias {
            get { return AntiAlias; }
            set { AntiAlias = value; }
        }
        public float bloom {
            get { return Bloom; }
            set { Bloom = value; }
        }
        public CMSystem.ShadowQualityType shadowQuality {
            get { return ShadowQuality; }
            set { ShadowQuality = value; }
        }
        public List<FlickShortcut.Shortcut> shortcutList {
            get { return ShortcutList; }
            set { ShortcutList = value; }
        }
        public bool forceLipSync {
            get { return ForceLipSync; }
            set { ForceLipSync = value; }
        }
        public float micSensitivity {
            get {return MicSensitivity; }
            set {MicSensitivity = value; }
        }
        public bool isEyeToCam {
            get { return IsEyeToCam; }
            set { IsEyeToCam = value; }
        }
        public bool useSensor {
            get { return UseSensor; }
            set { UseSensor = value; }
        }
        public bool lipsyncFromMic {
            get { return LipsyncFromMic; }
            set { LipsyncFromMic = value; }
        }
        public float morphfromCam {
            get { return MorphfromCam; }
            set { MorphfromCam = value; }
        }
        public Quaternion trackingOffset {
            get { return TrackingOffset; }
            set { TrackingOffset = value; }
        }
        public CMDlibFaceTracking.TrackingAccuracy trackingAccuracy {
            get { return TrackingAccuracy; }
            set { TrackingAccuracy = value; }
        }
        public bool charaTracking {
            get { return CharaTracking; }
            set { CharaTracking = value; }
        }
        public float arTrackingOffset
        {
            get { return ArTrackingOffset; }
            set { ArTrackingOffset = value; }
        }
        public float arFaceCorrect
        {
            get { return ArFaceCorrect; }
            set { ArFaceCorrect = value; }
        }
        public FlickShortcut.OperateType flickOperate {
            get { return FlickOperate; }
            set { FlickOperate = value; }
        }
        public bool captureIncludeUI {
            get { return CaptureIncludeUI; }
            set { CaptureIncludeUI = value; }
        }
    }
    /// <summary>
    /// The first access loads from the file; later accesses return the cached instance.
    /// </summary>
    public static MobileConfig config {
        get {
            LoadDefault();
            return m_Config;
        }
    }
    /// <summary>
    /// Starts with the field defaults. It is the object that ReadAndSet fills with defaults and
    /// returns as a fallback, and it is then replaced by the loaded instance.
    /// </summary>
    static MobileConfig m_Config = new MobileConfig();
    /// <summary>
    /// The flag is set before reading, so a call made during loading returns at once. Nothing else
    /// clears it, so the file is read at most once per run.
    /// </summary>
    public static void LoadDefault()
    {
        if (m_IsLoadedDefault) { return; }
        m_IsLoadedDefault = true; 
        m_Config = m_Config.ReadAndSet();
    }
    static bool m_IsLoadedDefault = false;
}
