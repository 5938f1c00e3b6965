/*
 * Drives a controller shortcut menu made of a parent fade window, a tab panel of buttons, and
 * child fade windows swapped in by those buttons. Awake creates the button cache; Start fills it
 * from the main menu panel using label keys, hides three buttons, wires every tab and the hide
 * button, then closes the parent one fade period later. OpenWindowConfig and the matching
 * calibration, face, motion and general object methods each close the other four child windows and
 * open their own after the same delay, through the WaitTime coroutine helper. ChangeLayout reads
 * caches filled by Start and SetupCalibWindow, and reruns whenever the parent or calibration
 * window opens. Any active scene change destroys the whole object.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;

using Kasizuki;

public class ControllerShortcutWindow : MonoBehaviour
{
	[SerializeField]
	uGUIWindow m_FadeWindowFaceShortcut;
	[SerializeField]
	uGUIWindow m_FadeWindowMotionShortcut;
	[SerializeField]
	uGUIWindow m_FadeWindowCalibration;
	[SerializeField]
	uGUIWindow m_FadeWindowConfig;
	[SerializeField]
	uGUIWindow m_FadeWindowGeneralObject;
	[SerializeField]
	uGUIWindow m_FadeWindowMainMenu;
	[SerializeField]
	uGUIWindow m_FadeWindowParent;

	Button m_FadeWindowHideButton;

	[SerializeField]
	uGUITabPanel m_ParentButtonMainMenu;

	[SerializeField, Range(0.001f, 1f)]
	float m_FadeSpeed = 0.25f;

	public float fadeSpeed
	{
		get { return m_FadeSpeed; }
		// Clamps to the inspector range, so assigning 0 stores 0.001 and assigning 5 stores 1; the
		// positive floor keeps every fade and WaitTime delay above zero.
		set { m_FadeSpeed = Mathf.Clamp(value, 0.001f, 1f); }
	}

	/// <summary>
	/// Invoked by Open before the parent window opens; OnPreClose is invoked only from the hide
	/// button listener, never from Close.
	/// </summary>
	public Action OnPreOpen = null;
	public Action OnPreClose = null;



	/// <summary>
	/// Tab buttons keyed by their STR_LABEL constants; created in Awake so it exists before Start
	/// fills it and ChangeLayout reads it.
	/// </summary>
	ObjectCacheDic m_ButtonDic;



	/// <summary>
	/// Returns true only in VR mode with a VR family other than the one excluded below; it reads
	/// GameMain.Instance on every call.
	/// </summary>
	bool IsEnableTypeVR()
	{
		var gm = GameMain.Instance;

		// VRモードでない場合
		if (gm.VRMode == false) { return false; }

		var vrFamily = gm.VRFamily;

		// HMDのタイプが合わない場合
		if (vrFamily == GameMain.VRFamilyType.FOVE) { return false; }

		return true;
	}

	void Awake()
	{
		m_ButtonDic = new ObjectCacheDic();
	}

	void Start()
	{
		// メインメニュー関連
		var btnConfig = m_ButtonDic.CacheChildObject<uGUITabButton>(m_ParentButtonMainMenu.gameObject, "button config", STR_LABEL_CONFIG);
		// The third argument is the key later passed to GetCache, so ChangeLayout must look
		// buttons up with the same STR_LABEL constants.
		var btnCalibration = m_ButtonDic.CacheChildObject<uGUITabButton>(m_ParentButtonMainMenu.gameObject, "button calibration", STR_LABEL_CALIBRATION);
		var btnFace = m_ButtonDic.CacheChildObject<uGUITabButton>(m_ParentButtonMainMenu.gameObject, "button face", STR_LABEL_FACE);
		var btnHand = m_ButtonDic.CacheChildObject<uGUITabButton>(m_ParentButtonMainMenu.gameObject, "button hand", STR_LABEL_HAND);
		var btnMotion = m_ButtonDic.CacheChildObject<uGUITabButton>(m_ParentButtonMainMenu.gameObject, "button motion", STR_LABEL_MOTION);
		var btnGeneralObject = m_ButtonDic.CacheChildObject<uGUITabButton>(m_ParentButtonMainMenu.gameObject, "button general object", STR_LABEL_GENERAL_OBJECT);

		// Deactivated buttons still receive their listeners below, so reactivating one needs no
		// extra wiring.
		btnCalibration.gameObject.SetActive(false);
		btnHand.gameObject.SetActive(false);
		btnGeneralObject.gameObject.SetActive(false);
		Debug.Log(STR_LABEL_DEBUG_HIDE_BUTTON_CALIBRATION_AND_HAND_AND_GENERAL_OBJECT);

		// Runs after the three SetActive(false) calls, so the grid is repositioned with those
		// buttons already inactive.
		EvretecUtility.Reposition(m_ParentButtonMainMenu.GetComponent<GridLayoutGroup>());

		// リスナー登録
		btnConfig.onSelect.AddListener(OpenWindowConfig);
		btnCalibration.onSelect.AddListener(OpenWindowCalibration);
		btnFace.onSelect.AddListener(OpenWindowFaceShortcut);
		btnHand.onSelect.AddListener(OpenWindowHandShortcut);
		btnMotion.onSelect.AddListener(OpenWindowMotionShortcut);
		btnGeneralObject.onSelect.AddListener(OpenWindowGeneralObject);

		// The two listeners added next run in the order they were added, so OnPreClose fires
		// before the parent starts closing; this close uses the WINDOW_FADE_SPEED constant rather
		// than fadeSpeed.
		m_FadeWindowHideButton = UTY.GetChildObject(m_FadeWindowParent.gameObject, "parent button/Button Hide", false).GetComponent<Button>();
		// 外部リスナーを実行
		m_FadeWindowHideButton.onClick.AddListener(() => { if (OnPreClose != null) { OnPreClose(); } });
		// 自前リスナー実行
		m_FadeWindowHideButton.onClick.AddListener(() => { m_FadeWindowParent.Close(WINDOW_FADE_SPEED); });

		// キャリブレーションウィンドウ
		SetupCalibWindow();

		// ステータス初期化
		m_ParentButtonMainMenu.UpdateChildren();
		// Config starts selected.
		m_ParentButtonMainMenu.Select(btnConfig);
		btnConfig.SetSelect(true);

		// ウィンドウのステータス初期化
		WaitTime(fadeSpeed, Close);
		// With the default 0.25, Close runs 0.25 s after Start; from then on every open of the
		// parent reruns ChangeLayout through this subscription.
		m_FadeWindowParent.OnOpen += OnOpenFadeWindowParent;

		// ChangeLayout reads the calibration caches, so it must run after SetupCalibWindow has
		// filled them.
		ChangeLayout();

		// イベントリスナー登録
		SceneManager.activeSceneChanged += OnActiveSceneChanged;
	}

	/// <summary>
	/// Registers the calibration sub-windows, texts and buttons under string keys on the
	/// calibration window; those keys, such as "countdown", must match the ones GetCache uses in
	/// ChangeLayout and CoCalibrationCountdown, which can only run after this.
	/// </summary>
	void SetupCalibWindow()
	{
		// キャッシュ
		m_FadeWindowCalibration.CacheChildObject<uGUIWindow>("Window Start", "FadeWindow Start");
		m_FadeWindowCalibration.CacheChildObject<uGUIWindow>("Window Countdown", "FadeWindow Countdown");
		m_FadeWindowCalibration.CacheChildObject<Text>("Window Countdown/label countdown", "countdown");
		m_FadeWindowCalibration.CacheChildObject<Text>("Window Countdown/label description", "label count desc");
		m_FadeWindowCalibration.CacheChildObject<Text>("Window Start/label", "label start desc");
		Button btnCalibrationStart = m_FadeWindowCalibration.CacheChildObject<Button>("Window Start/button start", "startButton");
		Button btnCalibrationEnd = m_FadeWindowCalibration.CacheChildObject<Button>("Window Start/button end", "endButton");

		// スタートウィンドウのリスナー登録
		m_FadeWindowCalibration.OnOpen += () => {
			// Each time the calibration window opens it is reset to the start page: the 0.001
			// duration makes the swap effectively immediate, and the SetActive calls fix the
			// active flags whatever state the fades are in.
			var winStart = m_FadeWindowCalibration.GetCache<uGUIWindow>("FadeWindow Start");
			var winCountdown = m_FadeWindowCalibration.GetCache<uGUIWindow>("FadeWindow Countdown");

			winStart.Open(0.001f);
			winCountdown.Close(0.001f);
			winStart.gameObject.SetActive(true);
			winCountdown.gameObject.SetActive(false);

			ChangeLayout();
		};

		// ステータス更新
		btnCalibrationStart.onClick.AddListener(OnClickCalibrationStart);
		btnCalibrationEnd.onClick.AddListener(OnClickCalibrationEnd);
		// The countdown instructions are set once here; the countdown number itself is written
		// each frame by CoCalibrationCountdown.
		m_FadeWindowCalibration.GetCache<Text>("label count desc").text = STR_LABEL_DESC_COUNT_DOWN;
	}

	/// <summary>
	/// Keeps the layout in step each time the parent window opens, via the OnOpen subscription made
	/// in Start.
	/// </summary>
	void OnOpenFadeWindowParent()
	{
		ChangeLayout();
	}

	// レイアウト更新
	void ChangeLayout()
	{
		// キャッシュ
		var labelStart = m_FadeWindowCalibration.GetCache<Text>("label start desc");
		// The tab lookups below depend on Start having cached the buttons under these same label
		// constants.
		var btnStartClickable = m_FadeWindowCalibration.GetCache<Button>("startButton");
		var btnEndClickable = m_FadeWindowCalibration.GetCache<Button>("endButton");

		var btnFace = m_ButtonDic.GetCache<uGUITabButton>(STR_LABEL_FACE);
		var btnMotion = m_ButtonDic.GetCache<uGUITabButton>(STR_LABEL_MOTION);
		var btnHand = m_ButtonDic.GetCache<uGUITabButton>(STR_LABEL_HAND);
		var btnGeneralObject = m_ButtonDic.GetCache<uGUITabButton>(STR_LABEL_GENERAL_OBJECT);

		// 表情・モーションボタンを有効化する
		btnFace.isEnabled = true;
		// Face and motion tabs are re-enabled on every layout pass, so anything that disabled them
		// is undone when the parent or calibration window opens.
		btnMotion.isEnabled = true;
	}

	void OpenWindowConfig()
	{
		// The other four child windows fade out first and config opens one fade period later, so
		// the fades do not overlap; with fadeSpeed 0.25 config starts opening 0.25 s after the
		// click.
		m_FadeWindowCalibration.Close(fadeSpeed);
		m_FadeWindowFaceShortcut.Close(fadeSpeed);
		m_FadeWindowMotionShortcut.Close(fadeSpeed);
		m_FadeWindowGeneralObject.Close(fadeSpeed);

		// 各ウィンドウのオープンをウィンドウうフェード時間と同じだけオープンを待機する
		WaitTime(fadeSpeed, () =>
		{
			m_FadeWindowConfig.Open(fadeSpeed);
		});
	}

	void OpenWindowCalibration()
	{
		m_FadeWindowFaceShortcut.Close(fadeSpeed);
		m_FadeWindowMotionShortcut.Close(fadeSpeed);
		m_FadeWindowConfig.Close(fadeSpeed);
		m_FadeWindowGeneralObject.Close(fadeSpeed);

		WaitTime(fadeSpeed, () => { m_FadeWindowCalibration.Open(fadeSpeed); });
	}

	void OpenWindowFaceShortcut()
	{
		m_FadeWindowCalibration.Close(fadeSpeed);
		m_FadeWindowMotionShortcut.Close(fadeSpeed);
		m_FadeWindowConfig.Close(fadeSpeed);
		m_FadeWindowGeneralObject.Close(fadeSpeed);

		WaitTime(fadeSpeed, () => { m_FadeWindowFaceShortcut.Open(fadeSpeed); });
	}

	void OpenWindowHandShortcut()
	{
	}

	void OpenWindowMotionShortcut()
	{
		m_FadeWindowCalibration.Close(fadeSpeed);
		m_FadeWindowFaceShortcut.Close(fadeSpeed);
		m_FadeWindowConfig.Close(fadeSpeed);
		m_FadeWindowGeneralObject.Close(fadeSpeed);

		WaitTime(fadeSpeed, () => { m_FadeWindowMotionShortcut.Open(fadeSpeed); });
	}

	void OpenWindowGeneralObject()
	{
		m_FadeWindowCalibration.Close(fadeSpeed);
		m_FadeWindowFaceShortcut.Close(fadeSpeed);
		m_FadeWindowConfig.Close(fadeSpeed);
		m_FadeWindowMotionShortcut.Close(fadeSpeed);

		WaitTime(fadeSpeed, () => { m_FadeWindowGeneralObject.Open(fadeSpeed); });
	}

	void OnClickCalibrationStart()
	{
	}

	void OnClickCalibrationEnd()
	{
	}

	// キャリブレーション用のカウントダウンコルーチン
	IEnumerator CoCalibrationCountdown(Action onEnd)
	{
		// Counts down from maxTime using frame time: each frame writes the remaining seconds with
		// two decimals, for example nowTime 1.234 shows 3.77, then yields one frame. The loop
		// exits once nowTime passes 5, so the text is forced to 0.00 afterwards before onEnd runs.
		Debug.Log(STR_LABEL_DEBUG_START_CALIBRATION);

		// キャッシュ
		var nowTime = 0.0f;
		var maxTime = 5.0f;
		var textCountdown = m_FadeWindowCalibration.GetCache<Text>(STR_LABEL_COUNTDOWN);

		// 時間カウント
		while (nowTime <= maxTime)
		{
			textCountdown.text = (maxTime - nowTime).ToString("f" + STR_LABEL_CALIBRATION_COUNTDOWN_DECIMAL_PLACE);
			nowTime += Time.deltaTime;
			yield return null;
		}

		textCountdown.text = 0.ToString("f" + STR_LABEL_CALIBRATION_COUNTDOWN_DECIMAL_PLACE);

		if (onEnd != null)
		{
			onEnd();
		}

		Debug.Log(STR_LABEL_DEBUG_END_CALIBRATION);
	}

	/// <summary>
	/// The callback runs on this component's coroutines, so it is dropped if the object is
	/// destroyed or deactivated first; WaitForSeconds uses scaled time, so a time scale of 0 holds
	/// it back.
	/// </summary>
	void WaitTime(float time, Action onFinish)
	{
		StartCoroutine(CoWaitTime(time, onFinish));
	}

	IEnumerator CoWaitTime(float time, Action onFinish)
	{
		yield return new WaitForSeconds(time);

		if (onFinish != null)
		{
			onFinish();
		}
	}

	/// <summary>
	/// OnPreOpen runs synchronously before the parent fade starts.
	/// </summary>
	public void Open()
	{
		if (OnPreOpen != null)
		{
			OnPreOpen();
		}
		m_FadeWindowParent.Open(fadeSpeed);
	}

	/// <summary>
	/// Unlike the hide button, this does not raise OnPreClose.
	/// </summary>
	public void Close()
	{
		m_FadeWindowParent.Close(fadeSpeed);
	}

	public bool isOpen
	{
		// activeSelf ignores ancestors, so this can report true while an inactive parent keeps the
		// window from showing.
		get { return m_FadeWindowParent.gameObject.activeSelf; }
	}

	// シーン遷移のイベントリスナー
	void OnActiveSceneChanged(Scene beforeScene, Scene activeScene)
	{
		// Destroy is deferred, so a second scene change before teardown could reach this handler
		// again; the flag set in OnDestroy stops it. OnDestroy also removes the handler from
		// activeSceneChanged.
		if (m_IsDestroyed) { return; }

		// Any scene change, whichever scenes are involved, removes this whole GameObject together
		// with its UI.
		Destroy(gameObject);
		Debug.Log(STR_LABEL_DEBUG_DELETE_UI_FOR_VRIK);
	}

	bool m_IsDestroyed = false;
	void OnDestroy()
	{
		m_IsDestroyed = true;
		SceneManager.activeSceneChanged -= OnActiveSceneChanged;
	}

	/// <summary>
	/// Used only by the hide button's close; every other fade uses fadeSpeed.
	/// </summary>
	private const float WINDOW_FADE_SPEED = 0.25f;

	private const string STR_LABEL_CONFIG = "コンフィグ";
	private const string STR_LABEL_CALIBRATION = "キャリブレーション";
	private const string STR_LABEL_FACE = "表情";
	private const string STR_LABEL_HAND = "ハンドサイン";
	private const string STR_LABEL_MOTION = "モーション";
	private const string STR_LABEL_GENERAL_OBJECT = "一般オブジェクト";
	/// <summary>
	/// Must equal the key the countdown text is cached under in SetupCalibWindow.
	/// </summary>
	private const string STR_LABEL_COUNTDOWN = "countdown";
	/// <summary>
	/// Appended to "f" to form the f2 numeric format used by the countdown.
	/// </summary>
	private const string STR_LABEL_CALIBRATION_COUNTDOWN_DECIMAL_PLACE = "2";

	private const string STR_LABEL_DEBUG_HIDE_BUTTON_CALIBRATION_AND_HAND_AND_GENERAL_OBJECT = "メインメニューのうち、キャリブレーションボタン・ハンドサイン登録ボタン・一般オブジェクトボタンを隠します。";
	private const string STR_LABEL_DEBUG_START_CALIBRATION = "キャリブレーション開始";
	private const string STR_LABEL_DEBUG_END_CALIBRATION = "キャリブレーション完了";
	private const string STR_LABEL_DEBUG_DELETE_UI_FOR_VRIK = "VRIK用UIを削除しました : シーン切り替え";

	private static readonly string STR_LABEL_DESC_MISSING_MAID = "メイドの準備ができていません。";
	private static readonly string STR_LABEL_DESC_NOT_SUPPORT_MOVE_CAMERA = "移動カメラモードでは実行できません。";

	private static readonly string STR_LABEL_DESC_START =
@"「スタート」ボタンを押して、キャリブレーションを開始します。

キャリブレーション中は、
HDMを装着して、正面を向いて足を肩幅に開いて直立し、
コントローラを持った手を肩幅で胸の前に出してお待ち下さい。";

	private static readonly string STR_LABEL_DESC_START_NOTES_TRACKER =
@"[FF8000]HMDを顔に装着した状態で、
頭のトラッカーを装着予定位置に固定して下さい。[-]";

	private static readonly string STR_LABEL_DESC_COUNT_DOWN =
@"手を前に出し、
足を肩幅に広げ、
正面を向いて、
背筋を伸ばして下さい。
";

	private static readonly string STR_LABEL_DESC_END =
@"バーチャルアバタースタジオ機能を終了します。

（終了後にキャラクターに不具合がある場合は
　シーンに入り直して下さい。）";
}
