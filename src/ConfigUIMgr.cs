/*
 * At Start, fills the face and motion shortcut lists and binds each one to its setter object. It
 * wires the open button to open the shortcut window and fade its CanvasGroup in. The window's
 * pre-close event fades the group back out at the same fadeSpeed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// コンフィグ画面の各種UIを管理するクラス
/// </summary>
public class ConfigUIMgr : MonoBehaviour
{
	#region UIオブジェクト変数

	/// <summary>
	/// 表情ショートカット
	/// </summary>
	[SerializeField] private Button m_openButton;
	[SerializeField] private CanvasGroup m_ShortcutUI;
	[SerializeField, Header("表情ショートカット")] private PhotoFaceDataShortcut m_FaceShortcut;
	[SerializeField] private PhotoFaceDataShortcutSetter m_FaceSetter;

	/// <summary>
	/// モーションショートカット
	/// </summary>
	[SerializeField, Header("モーションショートカット")] private PhotoMotionDataShortcut m_MotionShortcut;
	[SerializeField] private PhotoMotionDataShortcutSetter m_MotionSetter;
	/// <summary>
	/// コンフィグ画面
	/// </summary>
	[SerializeField, Header("コンフィグUI")] private ControllerShortcutWindow m_ShortcutWindow;

	/// <summary>初回オープンのフラグ</summary>
	private bool m_FirstOpen = true;
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	void Start ()
	{
		// 表情ショートカットのデータ
		m_FaceShortcut.Init(true);
		m_FaceShortcut.CreateItemList(4);

		// モーションショートカットのデータ
		m_MotionShortcut.Init(true);
		m_MotionShortcut.CreateItemList(4);

		// 各ショートカットの設定オブジェクト
		m_FaceSetter.Init(null, m_FaceShortcut);
		// The setters are bound only after both shortcut objects have been initialized and given
		// their four items.
		m_MotionSetter.Init(null, m_MotionShortcut);

		//Open
		m_openButton.onClick.AddListener(m_ShortcutWindow.Open);
		// Listeners run in the order they were added, so Open is invoked before the fade-in
		// coroutine starts.
		m_openButton.onClick.AddListener(() => StartCoroutine(EvretecUtility.FadeCoroutine(m_ShortcutUI, true, m_ShortcutWindow.fadeSpeed)));

		//Close前
		m_ShortcutWindow.OnPreClose += () => StartCoroutine(EvretecUtility.FadeCoroutine(m_ShortcutUI, false, m_ShortcutWindow.fadeSpeed));

	}
}
