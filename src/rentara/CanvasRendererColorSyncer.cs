/*
 * Each frame, LateUpdate copies the whole CanvasRenderer color of one base Graphic onto every
 * non-null target Graphic, so tints set on the base appear on all targets.
 */
using UnityEngine;
using UnityEngine.UI;

namespace rentara
{
	/// <summary>いっしょにいてほしいな</summary>
	public class CanvasRendererColorSyncer : MonoBehaviour
	{
		/// <summary>基準となるグラフィック</summary>
		[SerializeField]
		UnityEngine.UI.Graphic m_baseGraphic;
		/// <summary>同期グラフィック</summary>
		[SerializeField]
		UnityEngine.UI.Graphic[] m_targetGraphics;

		/// <summary>
		/// LateUpdate follows every Update of the frame, so a color changed in Update is mirrored
		/// before rendering.
		/// </summary>
		void LateUpdate()
		{
			ColorSync();
		}

		void ColorSync()
		{
			// null チェック
			if (KhUtility.AnyNull(m_baseGraphic, m_targetGraphics) || m_targetGraphics.Length == 0)
			{
				// Nothing is copied when the base or the array is missing or the array has no
				// entries.
				return;
			}

			// 基準グラフの取得
			var t_baseColor = m_baseGraphic.canvasRenderer.GetColor();

			// 同期グラフに設定
			foreach (var t_targetGraphic in m_targetGraphics)
			{
				if (t_targetGraphic == null)
				{
					// Empty slots in the array are passed over.
					continue;
				}
				t_targetGraphic.canvasRenderer.SetColor(t_baseColor);
			}
		}
	}
}
