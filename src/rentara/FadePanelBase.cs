using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace rentara
{
	/// <summary>フェードする『パネル』の基底クラス</summary>
	[DisallowMultipleComponent, RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasGroup))]
	public abstract class FadePanelBase : MonoBehaviour
	{
		[ReadOnlyAttribute]
		/// <summary>パネルの透過制御を行う</summary>
		[SerializeField]
		private CanvasGroup m_canvasGroup;

		[ReadOnlyAttribute]
		/// <summary>パネルの現在状態を表す</summary>
		[SerializeField]
		private PanelState m_state;

		protected FadePanelBase()
		{
		}

		// プロパティ ################################
		/// <summary>パネルの透過制御用CanvasGroup</summary>
		private CanvasGroup CanvasGroup
		{
			// 取得 ######################
			get
			{
				// nullチェック
				if (m_canvasGroup == null)
				{
					// CanvasGroupを取得
					m_canvasGroup = GetComponent<CanvasGroup>();

					// 取得できない場合
					if (m_canvasGroup == null)
					{
						// 追加
						m_canvasGroup = gameObject.AddComponent<CanvasGroup>();
					}
				}

				return m_canvasGroup;
			}

			// 設定 ######################
			set
			{
				// 保持
				m_canvasGroup = value;
			}
		}

		/// <summary>パネルの現在状態</summary>
		public PanelState State
		{
			// 取得 ######################
			get
			{
				// 処理しない
				return m_state;
			}

			// 設定 ######################
			private set
			{
				// 保持
				m_state = value;
			}
		}

		/// <summary>開いた後に発生するイベント</summary>
		[SerializeField]
		private UnityEvent m_onOpen;

		/// <summary>閉じた後に発生するイベント</summary>
		[SerializeField]
		private UnityEvent m_onClose;

		#region UnityEvent

		/// <summary>開いた後に発生するイベント</summary>
		public UnityEvent OnOpen
		{
			// 取得 ######################
			get
			{
				// 処理しない
				return m_onOpen;
			}

			// 設定 ######################
			set
			{
				// 処理しない
				m_onOpen = value;
			}
		}

		/// <summary>閉じた後に発生するイベント</summary>
		public UnityEvent OnClose
		{
			// 取得 ######################
			get
			{
				// 処理しない
				return m_onClose;
			}

			// 設定 ######################
			set
			{
				// 処理しない
				m_onClose = value;
			}
		}

		#endregion

		/// <summary>フェードコルーチンの制御</summary>
		private Coroutine m_fadeCoroutine = null;

		/// <summary>フェードコルーチンが実行されているか</summary>
		public bool IsFadeRunning
		{
			// 取得 ######################
			get
			{
				// 判定
				return (m_fadeCoroutine != null);
			}
		}


		/// <summary>パネルの不透明さ</summary>
		public float Alpha
		{
			// 取得 ######################
			get
			{
				// 処理しない
				return CanvasGroup.alpha;
			}

			// 設定 ######################
			set
			{
				// フェードを停止する
				StopFadeCoroutine();

				// 表示状態に以上ある場合
				if (0.0f < value)
				{
					// 開いている
					SetOpenState();
				}
				// 非表示状態の場合
				else
				{
					// 閉じている
					SetCloseState();
				}

				// 設定
				CanvasGroup.alpha = value;
			}
		}

		/// <summary>操作を受け付けるか</summary>
		public bool Interactable
		{
			// 取得 ######################
			get
			{
				// 取得
				return CanvasGroup.interactable;
			}

			// 設定 ######################
			set
			{
				// 設定
				CanvasGroup.interactable = value;
			}
		}

		/// <summary>レイキャストに対応するか</summary>
		public bool BlocksRaycasts
		{
			// 取得 ######################
			get
			{
				// 取得
				return CanvasGroup.blocksRaycasts;
			}

			// 設定 ######################
			set
			{
				// 設定
				CanvasGroup.blocksRaycasts = value;
			}
		}

		/// <summary>親からの影響を受けるか</summary>
		public bool IgnoreParentGroups
		{
			// 取得 ######################
			get
			{
				// 取得
				return CanvasGroup.ignoreParentGroups;
			}

			// 設定 ######################
			set
			{
				// 設定
				CanvasGroup.ignoreParentGroups = value;
			}
		}

		// 初期化系 ##################################
		/// <summary>最初の初期化</summary>
		protected virtual void Awake()
		{
			// Awake may run for a child before its parent, so each panel initializes its
			// uninitialized children first.
			PanelInitialize();
		}


		/// <summary>すべてのパネルを初期化しているか</summary>
		bool m_alreadyPanelInitialize = false;

		/// <summary>Prefab からインスタンス生成した際、Awake の呼び出し順が保証されないため大元から呼ぶ</summary>
		void PanelInitialize()
		{
			// 初期化済み
			if (m_alreadyPanelInitialize)
			{
				return;
			}


			// 未初期化パネルを取得
			var t_uninitializedPanels = this.GetComponentsInChildrenWithoutSelf<FadePanelBase>(false)
				.Where(element => !element.m_alreadyPanelInitialize)
				.ToArray();


			// パネルの初期化
			foreach (var t_panel in t_uninitializedPanels)
			{
				t_panel.PanelInitialize();
			}

			// The closed state calls SetActive(false), so a panel that starts closed deactivates
			// itself during Awake.
			if (m_isStartWithOpen)
			{
				StopFadeCoroutine();
				SetOpenState();
			}
			else
			{
				StopFadeCoroutine();
				SetCloseState();
			}


			// Set last, so a child visited through several ancestors is still initialized only
			// once.
			m_alreadyPanelInitialize = true;
		}

		/// <summary>開いた状態で開始するか</summary>
		[SerializeField]
		private bool m_isStartWithOpen;

		/// <summary>オープンのイニシャライズ</summary>
		protected virtual void OpenInitialize()
		{
		}

		/// <summary>クロウズのファイナライズ</summary>
		protected virtual void CloseFinalize()
		{
		}

		// 開閉系 ####################################
		/// <summary>即座に開く</summary>
		public virtual void OpenFast()
		{
			// フェードを停止する
			StopFadeCoroutine();

			// 開く
			OpenInitialize();

			// イベント発行
			OnOpen?.Invoke();

			// 状態の設定
			SetOpenState();
		}

		/// <summary>即座に閉じる</summary>
		public virtual void CloseFast()
		{
			// フェードを停止する
			StopFadeCoroutine();

			// イベント発行
			OnClose?.Invoke();

			// 閉じる
			CloseFinalize();

			// 状態の設定
			SetCloseState();
		}

		/// <summary>開く</summary>
		public virtual void Open(float f_fadeTimeSec = 0.25f, Action f_onComplete = null)
		{
			// すでに開いている
			if (State == PanelState.Open)
			{
				// 即座に開く
				OpenFast();

				// f_onCompleteの実行
				f_onComplete?.Invoke();

				// このパネル開く処理は終了する
				return;
			}

			// フェードを停止する
			StopFadeCoroutine();

			// 非アクティブなら、
			if (!gameObject.activeSelf)
			{
				// 強制的に表示する
				gameObject.SetActive(true);
			}


			// 開く
			OpenInitialize();

			// イベント発行
			OnOpen?.Invoke();


			// フェード開始 (a fade of no time ends at once, so its handle is kept only while it runs)
			Coroutine t_fadeCoroutine = CoroutineHandler.StartCoroutine(FadeIn(f_fadeTimeSec, f_onComplete));
			if (State == PanelState.OpenFade)
			{
				m_fadeCoroutine = t_fadeCoroutine;
			}
		}

		/// <summary>閉じる</summary>
		public virtual void Close(float f_fadeTimeSec = 0.25f, Action f_onComplete = null)
		{
			// すでに閉じている
			if (State == PanelState.Close)
			{
				// 即座に閉じる
				CloseFast();

				// f_onCompleteの実行
				f_onComplete?.Invoke();

				// このパネル閉じる処理は終了する
				return;
			}

			// フェードを停止する
			StopFadeCoroutine();

			// 非アクティブなら、
			if (!gameObject.activeSelf)
			{
				// 強制的に表示する
				gameObject.SetActive(true);
			}

			// イベント発行
			OnClose?.Invoke();

			// 閉じる
			CloseFinalize();


			// フェード開始 (a fade of no time ends at once, so its handle is kept only while it runs)
			Coroutine t_fadeCoroutine = CoroutineHandler.StartCoroutine(FadeOut(f_fadeTimeSec, f_onComplete));
			if (State == PanelState.CloseFade)
			{
				m_fadeCoroutine = t_fadeCoroutine;
			}
		}

		/// <summary>徐々に表示する</summary>
		private IEnumerator FadeIn(float f_fadeTimeSec, Action f_onComplete)
		{
			// 開こうとしている
			State = PanelState.OpenFade;

			// 設定が瞬間だった場合
			if (f_fadeTimeSec <= 0.0f)
			{
				// フェードが終了した
				FadeInComplete(f_onComplete);

				// 処理を終了する
				yield break;
			}

			// 1秒間で100％にするための移動値
			float t_speedPerSec = 1.0f / f_fadeTimeSec;

			// 完全に開くまで
			while (CanvasGroup.alpha < 1.0f)
			{
				// 開く
				CanvasGroup.alpha += t_speedPerSec * Time.deltaTime;

				// 待機
				yield return null;
			}

			// フェードが終了した
			FadeInComplete(f_onComplete);

			// Alpha usually overshoots past 1 on the last frame; FadeInComplete sets it exactly.
			yield break;
		}

		/// <summary>徐々に非表示にする</summary>
		private IEnumerator FadeOut(float f_fadeTimeSec, Action f_onComplete)
		{
			// 閉じようとしている
			State = PanelState.CloseFade;

			// 設定が瞬間だった場合
			if (f_fadeTimeSec <= 0.0f)
			{
				// フェードが終了した
				FadeOutComplete(f_onComplete);

				// 処理を終了する
				yield break;
			}

			// 1秒間で100％にするための移動値
			float t_speedPerSec = 1.0f / f_fadeTimeSec;

			// 完全に閉じるまで
			while (0.0f < CanvasGroup.alpha)
			{
				// 閉じる
				CanvasGroup.alpha -= t_speedPerSec * Time.deltaTime;

				// 待機
				yield return null;
			}

			// フェードが終了した
			FadeOutComplete(f_onComplete);

			// 処理を終了する
			yield break;
		}

		/// <summary>フェードを停止する</summary>
		private void StopFadeCoroutine()
		{
			// フェードが実行されているかを判定
			if (IsFadeRunning)
			{
				// フェード処理を停止する
				CoroutineHandler.StopCoroutine(m_fadeCoroutine);

				// 制御用フィールドをNull化
				m_fadeCoroutine = null;

				// 現在の状態をフェード停止とする
				State = PanelState.StopFade;
			}
		}

		/// <summary>パネル表示(FadeIn)完了した際に実行する</summary>
		private void FadeInComplete(Action f_onComplete)
		{
			// 開いた
			SetOpenState();

			// 制御用フィールドをNull化
			m_fadeCoroutine = null;

			// コールバックメソッドの実行
			f_onComplete?.Invoke();
		}

		/// <summary>パネル非表示(FadeOut)完了した際に実行する</summary>
		private void FadeOutComplete(Action f_onComplete)
		{
			// 閉じた
			SetCloseState();

			// 制御用フィールドをNull化
			m_fadeCoroutine = null;

			// コールバックメソッドの実行
			f_onComplete?.Invoke();
		}

		// 判定補助 ##################################

		/// <summary>パネルの開いている状態を設定する</summary>
		private void SetOpenState()
		{
			// 不透明化
			CanvasGroup.alpha = 1.0f;

			// 操作を受け付ける
			CanvasGroup.interactable = true;

			// Raycast に応答する
			CanvasGroup.blocksRaycasts = true;

			// 表示する
			gameObject.SetActive(true);

			// 開いた
			State = PanelState.Open;
		}

		/// <summary>パネルの閉じている状態を設定する</summary>
		private void SetCloseState()
		{
			// 透明化
			CanvasGroup.alpha = 0.0f;

			// 操作を受け付けない
			CanvasGroup.interactable = false;

			// Raycast に応答しない
			CanvasGroup.blocksRaycasts = false;

			// 非表示する
			gameObject.SetActive(false);

			// 閉じた
			State = PanelState.Close;
		}

		// 宣言 ######################################
		/// <summary>パネルの状態を意味する</summary>
		public enum PanelState
		{
			Unknown,	// 不明
			Open,		// 開いている
			Close,		// 閉じている
			OpenFade,	// 開こうとしている
			CloseFade,	// 閉じようとしている
			StopFade	// 停止中
		}
	}
}
