//--------------------------------------
// Listに項目を並べる際にウインドウ処理をまとめて行うためのクラス定義
//--------------------------------------
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//--------------------------------------
// Listに項目を並べる際にウインドウ処理をまとめて行うためのクラス
//--------------------------------------
public class uGUIListViewerWindow : uGUIWindow
{
	// リストビュワーへの参照
	public uGUIListViewer viewer
	{
		get{ return m_ListViewer; }
	}

	//--------------------------------------
	// 表示時の呼び出し
	//--------------------------------------
	public UnityEvent OnShow;

    //--------------------------------------
    // リストに項目を作成する
    //	Usage:
    //		List<CategoryData> dataList = new List<CategoryData>();
    //		dataList.Add( new CategoryData() );
    //
    //		Show<CategoryData,CategoryWidget>( dataList, ( int index, CategoryData data, CategoryWidget item )=>{
    //			item.UpdateContent( data );
    //		});
    //--------------------------------------
    public void Show<DataType,ItemType>( List<DataType> dataList, Action<int,DataType,ItemType> itemSetUp ) where ItemType : UnityEngine.Component
    {
        // Wraps the caller's setup so each created item receives the data at its own index. The
        // list's count fixes how many items are made, and all of them are built inside this call.
        m_ListViewer.Show<ItemType>( dataList.Count, ( int index, ItemType item )=>{
            DataType dat = dataList[index];
            itemSetUp( index, dat, item );
        });

        // Layout runs only after every item exists, so the grid and scroll area account for the
        // new children; OnShow fires last.
        Reposition();

		if( OnShow != null )
			OnShow.Invoke();
    }

    //--------------------------------------
    // 位置調整
    //--------------------------------------
	public void Reposition()
	{
		// 自動で貼られる GridLayoutGroup か uGUIScrollRect を探す
		
		GridLayoutGroup grid = m_UIGrid;
		// A serialized grid takes priority; otherwise the grid on the viewer's item area is used,
		// and a null item area throws here.
		if( grid == null )
			grid = m_ListViewer.parentItemArea.GetComponent<GridLayoutGroup>();

		if( grid )
			EvretecUtility.Reposition( grid );
		
		// GetComponentInParent checks the item area itself and then its ancestors.
		uGUIScrollRect uiScroll = m_uGUIScrollRect;
		if( uiScroll == null )
			uiScroll = m_ListViewer.parentItemArea.GetComponentInParent<uGUIScrollRect>();

		// The custom scroll rect is preferred, and a standard ScrollRect is searched for only when
		// none is found. Calling both layout methods makes it recompute its layout now instead of
		// waiting for the next layout pass.
		if( uiScroll )
		{
			uiScroll.SetLayoutHorizontal();
			uiScroll.SetLayoutVertical();
		}else
		{
			ScrollRect scroll = m_ScrollRect;
			if( scroll == null )
				scroll = m_ListViewer.parentItemArea.GetComponentInParent<ScrollRect>();

			if( scroll )
			{
				scroll.SetLayoutHorizontal();
				scroll.SetLayoutVertical();
			}
		}
	}

    // リストビュワー
    [SerializeField]
    uGUIListViewer m_ListViewer;

	// GridLayoutGroup
	[SerializeField]
	UnityEngine.UI.GridLayoutGroup m_UIGrid;

	// uGUIScrollRect
	[SerializeField]
	UnityEngine.UI.uGUIScrollRect m_uGUIScrollRect;

	// ScrollRect
	[SerializeField]
	UnityEngine.UI.ScrollRect m_ScrollRect;
}
