//-----------------------------
// 配置数によってエリアのサイズを変動させる
//-----------------------------
using UnityEngine;
using UnityEngine.UI;

[ RequireComponent( typeof(GridLayoutGroup) ) ]
[ ExecuteInEditMode ]//「Edit Modeでも（実行ボタンを押さなくても）処理する」ようにUnityに命令する．
public class uGUIContentSizeChanger : MonoBehaviour
{
	//--------------------------------
	// 大元になるレイアウトクラス
	//--------------------------------
	[SerializeField] GridLayoutGroup m_GridLayout;
	//--------------------------------
	// サイズを変更するUI
	//--------------------------------
	[SerializeField] RectTransform m_SizeChangeUI;
	//--------------------------------
	// オリジナルのサイズ
	//--------------------------------
	[SerializeField][HideInInspector]Vector2 m_OrijineSize = Vector2.zero;
	//--------------------------------
	// オリジナルの項目数
	//--------------------------------
	[SerializeField][HideInInspector]int m_OrijinActiveCount = 0;
	//--------------------------------
	// 前回の項目数
	//--------------------------------
	[SerializeField][HideInInspector]int m_lastActivateCount = 0;

	// 毎フレーム
	void Update ()
	{
		// サイズ変更レクトがセットされていなければスキップ
		if( !m_SizeChangeUI ){
			return;
		}

		// アクティブになっている子要素をカウント
		int count = ActiveChildCount();

		// アクティブ要素の数に変化があった場合
		if( count != m_lastActivateCount ){
			// サイズ変更
			SizeChange();
		}

		// カウント保持
		m_lastActivateCount = count;
	}

	//-----------------------
	// サイズ変更
	//-----------------------
	public void SizeChange()
	{
		// サイズ変更レクトがセットされていなければスキップ
		if( !m_SizeChangeUI ){
			return;
		}

		// 変更後のサイズ
		Vector2 changeSize = m_OrijineSize;

		// The grid's start axis picks which dimension grows; the other dimension keeps the stored
		// original size.
		if( m_GridLayout.startAxis == GridLayoutGroup.Axis.Horizontal )
		{
			// Each active child beyond the original count adds one cell plus one spacing. For
			// example, an original width of 300 for 3 items, with cell width 100, spacing 10 and 5
			// active children, gives 300 + 2 × 110 = 520. Fewer children than the original count
			// shrink the width by the same step.
			changeSize.x = m_OrijineSize.x + ((ActiveChildCount() - m_OrijinActiveCount ) * ( m_GridLayout.cellSize.x + m_GridLayout.spacing.x ));
		}
		else
		{
			changeSize.y = m_OrijineSize.y + ((ActiveChildCount() - m_OrijinActiveCount ) * ( m_GridLayout.cellSize.y + m_GridLayout.spacing.y ));
		}
		// sizeDelta is relative to the anchors, so it equals the real size only when the anchors
		// do not stretch.
		m_SizeChangeUI.sizeDelta = changeSize;
	}

	//-----------------------
	// アクティブになっている子要素をカウント
	//-----------------------
	public int ActiveChildCount()
	{
		int count = 0;
		for( int i = 0 ; i < this.transform.childCount ; ++i )
		{
            Transform childT = this.transform.GetChild( i );
			// activeSelf counts children switched on in their own right, even if this object is
			// inactive, and children of children are not counted.
			if( childT.gameObject.activeSelf ){
				count ++;
			}
		}

		return count;
	}
}
