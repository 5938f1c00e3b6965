/*
 * A fade panel that shows a list of images as horizontally swiped pages, with one marker per page
 * that is enlarged for the current page. Open(list) opens the panel, whose OpenInitialize clears
 * earlier clones; it then sizes the grid, clones the hidden content and marker templates once per
 * entry, and marks page 0. When a drag ends, OnEndDrag picks a target page from the scrollbar
 * value and starts CoScrollFade. The handle m_scrollFade is shared by the drag, open and close
 * handlers, so only one snap animation runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace rentara
{
	/// <summary>スクロールで見れるやつ、水平限定</summary>
	public class ScrollSnapViewH : FadePanelBase
	{
		/// <summary>任意のスクロールレクト</summary>
		[SerializeField]
		private ScrollRect m_scrollRect;
		/// <summary>ドラッグ検知用</summary>
		[SerializeField]
		private EventTrigger m_eventTrigger;
		/// <summary>スクロールがフェードするまでの秒数</summary>
		[SerializeField]
		private float m_scrollFadeSec;
		/// <summary>自動調整用</summary>
		[SerializeField]
		private GridLayoutGroup m_imageGrid;

		/// <summary>設定した値にフェードするコルーチン</summary>
		private Coroutine m_scrollFade;

		
		/// <summary>スクロールしたときのマーク</summary>
		[SerializeField]
		private HorizontalLayoutGroup m_snapMarkLayoutGroup;

		/// <summary>マークの実体</summary>
		[SerializeField]
		private Image m_snapMarkPrefab;

		/// <summary>生成したマークを格納する</summary>
		[SerializeField]
		private List<Image> m_snapMarks;

		/// <summary>任意の Content の実体</summary>
		[SerializeField]
		private Image m_contentPrefab;

		/// <summary>現在表示中のページ数</summary>
		private int m_nowPage = 0;

		/// <summary>Content の数 - 1(Content Prefab 用)</summary>
		private int ContentCount
		{
			get
			{
				// The inactive content template stays under content, so one child is subtracted;
				// e.g. three cloned pages plus the template give 3.
				return m_scrollRect.content.childCount - 1;
			}
		}

		protected override void Awake()
		{
			// The base initialization runs first and sets the panel open or closed, which can
			// deactivate this GameObject.
			base.Awake();

			NDebug.Assert(m_scrollRect, "m_scrollRect が null です。");
			NDebug.Assert(m_eventTrigger, "m_eventTrigger が null です。");
		}

		void Start()
		{
			// 画面ドラッグ開始
			m_eventTrigger.AddEventEntry(EventTriggerType.BeginDrag, (data) => { OnBeginDrag((PointerEventData)data); });

			// 画面ドラッグ終了
			m_eventTrigger.AddEventEntry(EventTriggerType.EndDrag, (data) => { OnEndDrag((PointerEventData)data); });

			// 表示されているものは検索対象から外すので false
			m_contentPrefab.gameObject.SetActive(false);
			// The templates remain children of their layouts; while inactive they stay hidden, and
			// each clone is activated right after Instantiate.
			m_snapMarkPrefab.gameObject.SetActive(false);

			GridSetUp();
		}

		/// <summary>
		/// The base Open and OpenFast call this before raising OnOpen, so each open starts with
		/// only the templates left.
		/// </summary>
		protected override void OpenInitialize()
		{
			base.OpenInitialize();

			// m_scrollFade が稼働していたら終了する
			if (m_scrollFade != null)
			{
				CoroutineHandler.StopCoroutine(m_scrollFade);
				m_scrollFade = null;
			}

			// 操作できるように
			Interactable = true;

			// 複製した Content と Mark を削除
			m_scrollRect.content.DestroyFindAllChild(child => child != m_contentPrefab.transform);
			// Returns to the first page position to match the cleared marks; m_nowPage is reset by
			// SnapMarkUpdate(0) when the panel is opened through Open(list).
			m_scrollRect.horizontalScrollbar.value = 0;
			m_snapMarks.Clear();
			m_snapMarkLayoutGroup.transform.DestroyFindAllChild(child => child != m_snapMarkPrefab.transform);
		}

		/// <summary>
		/// Called by Close and CloseFast after OnClose is raised and before the fade-out starts or
		/// the panel is hidden.
		/// </summary>
		protected override void CloseFinalize()
		{
			base.CloseFinalize();

			// m_scrollFade が稼働していたら終了する
			if (m_scrollFade != null)
			{
				CoroutineHandler.StopCoroutine(m_scrollFade);
				m_scrollFade = null;
			}

			// 操作できないように
			Interactable = false;

			// 複製した Content と Mark を削除
			m_scrollRect.content.DestroyFindAllChild(child => child != m_contentPrefab.transform);
			m_scrollRect.horizontalScrollbar.value = 0;
			m_snapMarks.Clear();
			m_snapMarkLayoutGroup.transform.DestroyFindAllChild(child => child != m_snapMarkPrefab.transform);
		}

		/// <summary>ビューを開いて表示する</summary>
		public void Open(List<HelpWindowData> f_data)
		{
			// Both branches of the base Open run OpenInitialize, so earlier clones and marks are
			// removed before the new ones are added; the fade uses the default 0.25 seconds.
			Open();

			GridSetUp();
			foreach (var t_data in f_data)
			{
				// コピー
				var t_copiedObject = Instantiate(m_contentPrefab, m_scrollRect.content);
				t_copiedObject.gameObject.SetActive(true);
				// Loads from Resources under HelpImage/ plus the entry's ImageName; when no such
				// asset exists, Resources.Load returns null and the sprite is left null.
				t_copiedObject.sprite = Resources.Load<Sprite>("HelpImage/"+ t_data.ImageName);

				// マークの生成
				var t_snapMark = Instantiate(m_snapMarkPrefab, m_snapMarkLayoutGroup.transform);
				t_snapMark.gameObject.SetActive(true);
				m_snapMarks.Add(t_snapMark);
			}

			// Enlarges the first mark and sets m_nowPage to 0; with an empty list there are no
			// marks, and m_nowPage keeps its old value.
			SnapMarkUpdate(0);
		}

		/// <summary>ドラッグ開始したとき</summary>
		private void OnBeginDrag(PointerEventData eventData)
		{
			// m_scrollFade が稼働していたら終了する
			if (m_scrollFade != null)
			{
				// Stopping the snap when a drag starts lets the user's drag take over the
				// scrollbar.
				CoroutineHandler.StopCoroutine(m_scrollFade);
				m_scrollFade = null;
			}
		}

		/// <summary>ドラッグを終了したとき</summary>
		private void OnEndDrag(PointerEventData eventData)
		{
			// m_scrollFade が稼働していたら終了する
			if (m_scrollFade != null)
			{
				CoroutineHandler.StopCoroutine(m_scrollFade);
				m_scrollFade = null;
			}

			// With one page or none there is nothing to snap between, and ContentCount - 1 would
			// be zero in the divisor below.
			if (ContentCount <= 1)
			{
				return;
			}


			// 設定する値を求める
			float t_pageStep = (1 / (float)(ContentCount - 1));
			// Pages sit at even scrollbar steps: with 5 pages the step is 0.25, and page 2 is at
			// 0.5.
			float t_pageValue = t_pageStep * m_nowPage;

			// 近い値までスクロールしていた場合
			float t_value = m_scrollRect.horizontalScrollbar.value;
			if (Mathf.Approximately(t_pageValue, t_value))
			{
				return;
			}


			// ドラッグした差分の絶対値
			var t_diffValueAbs = Mathf.Abs(t_value - t_pageValue);

			// t_diffValueAbs が 1ページの 1/4 より大きい もしくは 移動ベクトルの強さが 99999 より大きい
			if ((t_pageStep / 4.0f < t_diffValueAbs) || (99999 < eventData.delta.magnitude))
			{
				// 減少傾向
				if (t_value < t_pageValue)
				{
					// A release more than a quarter step away from the current page moves one page
					// that way: with step 0.25 on page 2 (0.5), releasing at 0.41 goes to page 1.
					// SnapMarkUpdate clamps at the ends, so the first and last pages stay put.
					SnapMarkUpdate(m_nowPage - 1);
					// m_nowPage has already been updated, so the target is the new page's
					// position.
					m_scrollFade = CoroutineHandler.StartCoroutine(CoScrollFade(t_pageStep * m_nowPage));
				}
				// 増加傾向
				else
				{
					SnapMarkUpdate(m_nowPage + 1);
					m_scrollFade = CoroutineHandler.StartCoroutine(CoScrollFade(t_pageStep * m_nowPage));
				}
			}
			// 上記以外
			else
			{
				// Smaller drags scroll back to the current page.
				m_scrollFade = CoroutineHandler.StartCoroutine(CoScrollFade(t_pageStep * m_nowPage));
			}
		}

		/// <summary>スクロールをいい感じにフェードする</summary>
		/// <param name="f_targetValue">この値までフェードしていく</param>
		private IEnumerator CoScrollFade(float f_targetValue)
		{
			// Each frame covers 20% of the remaining distance, e.g. 0.25 leaves 0.2, then 0.16,
			// until within 0.0005, after which the value is set exactly.
			while (0.0005f <= Mathf.Abs(f_targetValue - m_scrollRect.horizontalScrollbar.value))
			{
				// 進捗
				float t_transition = f_targetValue - m_scrollRect.horizontalScrollbar.value;

				// 移動
				m_scrollRect.horizontalScrollbar.value += t_transition * 0.2f;

				yield return null;
			}

			m_scrollRect.horizontalScrollbar.value = f_targetValue;

			// Clearing the handle tells the drag, open and close handlers that no snap is running.
			m_scrollFade = null;

			yield break;
		}

		/// <summary>スクロールマークの更新</summary>
		/// <param name="num">現在のスクロールマーク</param>
		private void SnapMarkUpdate(int num)
		{
			// With no marks the page number is left unchanged.
			if (m_snapMarks.Count <= 0)
			{
				return;
			}

			// OutOfRange 阻止
			num = Mathf.Clamp(num, 0, m_snapMarks.Count - 1);
			
			// Clamping makes -1 become 0 and a value past the last mark become the last index; the
			// chosen mark is drawn at twice the size of the others.
			for (int i = 0; i < m_snapMarks.Count; i++)
			{
				if (i == num)
				{
					// 選択中のマークを拡大率を2倍に
					m_snapMarks[i].rectTransform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
				}
				else
				{
					m_snapMarks[i].rectTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
			}

			// m_nowPage ends as a valid mark index, which OnEndDrag uses to compute the snap
			// target.
			m_nowPage = num;
		}

		/// <summary>グリッド自動調整</summary>
		private void GridSetUp()
		{
			// スクロールレクトを取得
			var t_scrollRectTransform = m_scrollRect.GetComponent<RectTransform>();

			// ビューの高さ
			float t_height = t_scrollRectTransform.rect.height;

			// ビューの横幅
			float t_width = t_scrollRectTransform.rect.width;

			// 高さの比率調整
			float t_heightRatio = t_height / 1500.0f;

			// 横幅の割り出し
			float t_setWidth = 1000.0f * t_heightRatio;

			// padding調整
			float t_padding = (t_width - t_setWidth) / 2;
			
			// cellSize 設定
			m_imageGrid.cellSize = new Vector2(t_setWidth, t_height);

			// spacing 設定
			m_imageGrid.padding.left = (int)t_padding;
			// Cells fill the view height with a 1000:1500 width-to-height ratio, and equal left
			// and right padding centre a cell; e.g. a 1600×1500 view gives 1000×1500 cells,
			// padding 300 and spacing 300.
			m_imageGrid.padding.right = (int)t_padding;
			// Padding is truncated to an int while spacing keeps the fraction, e.g. 250.5 gives
			// padding 250 and spacing 250.5.
			m_imageGrid.spacing = new Vector2(t_padding, 0);
		}
	}
}
