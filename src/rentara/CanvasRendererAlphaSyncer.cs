/*
 * Each frame, LateUpdate copies the CanvasRenderer alpha of one base Graphic onto every non-null
 * target Graphic, so the targets show the same transparency as the base.
 */
using UnityEngine;
using UnityEngine.UI;

namespace rentara
{
	/// <summary>いっしょにいてほしいな</summary>
	public class CanvasRendererAlphaSyncer : MonoBehaviour
	{
		/// <summary>基準となるグラフィック</summary>
		[SerializeField]
		UnityEngine.UI.Graphic m_baseGraphic;
		/// <summary>同期グラフィック</summary>
		[SerializeField]
		UnityEngine.UI.Graphic[] m_targetGraphics;

		/// <summary>
		/// LateUpdate runs after every Update of the frame, so an alpha set during Update is copied
		/// in that same frame.
		/// </summary>
		void LateUpdate()
		{
			AlphaSync();
		}

		void AlphaSync()
		{
			// null チェック
			if (KhUtility.AnyNull(m_baseGraphic, m_targetGraphics) || m_targetGraphics.Length == 0)
			{
				// A missing base, a null array or an empty array leaves the targets unchanged.
				return;
			}

			// 基準グラフの取得
			var t_baseAlpha = m_baseGraphic.canvasRenderer.GetAlpha();

			// 同期グラフに設定
			foreach (var t_targetGraphic in m_targetGraphics)
			{
				if (t_targetGraphic == null)
				{
					// A null entry is skipped and the other targets are still synced.
					continue;
				}
				t_targetGraphic.canvasRenderer.SetAlpha(t_baseAlpha);
			}
		}
	}
}
