//-----------------------------
// リストに並べるためのクラス
//-----------------------------
using System;
using UnityEngine;
using UnityEngine.UI;

public class uGUIListViewer : MonoBehaviour
{
	// 項目を参照するための配列
	public GameObject[] ItemArray
	{
		// Holds the GameObjects made by the last Show call, in index order; it is null before any
		// Show and after ResetList.
		get{ return this.m_ItemArray; }
	}
	
	
	// 項目を並べるエリア
	[ SerializeField ]
	Transform m_ParentItemArea = null;
	public Transform parentItemArea
	{
		set{ this.m_ParentItemArea = value; }
		get{ return this.m_ParentItemArea; }
	}
	
	// 項目のテンプレート (Prefab で用意しておくといい)
	[ SerializeField ]
	GameObject m_TempItem = null;
	public GameObject tempItem
	{
		set{ this.m_TempItem = value; }
		get{ return this.m_TempItem; }
	}

	// リストアイテムを格納した配列
	GameObject[] m_ItemArray = null;
	
	void Awake()
	{
		// 項目のテンプレートの表示フラグを落としておく (子要素である限り表示されることがないので OFF にしておく)
		if( m_TempItem )
			m_TempItem.SetActive( false );
    }

    // リストに項目を並べて表示する
    public void Show<T>(GameObject item, int itemCount, Action<int, T> callbackSetUp = null) where T : UnityEngine.Component
    {
        if (item == null)
        {
            Debug.LogError("[uGUIListViewer.cs]項目のテンプレートにnullが指定されました");
            return;
        }

        // The passed template replaces the serialized one, so later calls without a template reuse
        // it.
        this.m_TempItem = item;

        Show<T>(itemCount, callbackSetUp);
    }

    // リストに項目を並べて表示する
    public void Show<T>(int itemCount, Action<int, T> callbackSetUp = null) where T : UnityEngine.Component
	{
		// 項目のテンプレートが存在するかチェック
		if( m_TempItem == null )
		{
			Debug.LogError( "[uGUIListViewer.cs]項目のテンプレートが設定されていません" );
			return;
		}

		// 項目のテンプレートに指定クラスが存在するかチェック
		T tempItem = m_TempItem.GetComponent<T>();
		// The lookup for T only proves that the template carries it; the later clone copies the
		// template's whole GameObject, and each copy hands its own T to the callback.
		if( tempItem == null )
		{
			Debug.LogError( "[uGUIListViewer.cs]項目のテンプレートに「"+typeof(T).Name+"」コンポーネントが見つかりませんでした" );
			return;
		}

		// itemCount becomes an array size below, so a negative count throws, and zero leaves an
		// empty array with no items.
		SetUpList( tempItem, itemCount, callbackSetUp );
	}

	// リストを項目で並べる
	protected void SetUpList<T>( T tempItem, int itemCount, Action<int,T> callbackSetUp ) where T : UnityEngine.Component
	{
		// 並べる親オブジェクトのチェック
		Transform parent = m_ParentItemArea;
		if( parent == null )
		{
			Debug.LogError( "[uGUIListViewer.cs]項目を並べるエリアが存在しません\nParent Item Area に項目を並べたいオブジェクトを設定してください" );
			return;
		}

		// 項目のテンプレートが存在するかチェック
		if( tempItem == null )
		{
			Debug.LogError( "[uGUIListViewer.cs]項目のテンプレートが存在しません\nTemp Item に項目として並べたいオブジェクトを設定してください" );
			return;
		}

		// 現在並んでいる項目がリセットされていなかったら実行）
		ResetList();

		// 配列確保
		m_ItemArray = new GameObject[itemCount];

		// 項目を並べる
		for( int i = 0 ; i < itemCount ; ++i )
		{
			// Instantiating the component clones its whole GameObject; the clone is switched on
			// because the template is kept inactive.
			T item = UnityEngine.Object.Instantiate( tempItem );
			item.gameObject.SetActive( true );

			// トランスフォームを取得
			Transform itemT = item.GetComponent<Transform>();

			// 親子関係を作ってあげる (※先に親子関係を構築してあげないと localScale がおかしくなって死ぬ)
			if( itemT.parent != parent )
				itemT.SetParent( parent, false );

			// 位置調整
			if( callbackSetUp != null )
				callbackSetUp( i, item );

			// 項目を並べる配列にセット
			m_ItemArray[i] = item.gameObject;
		}

		// 項目のテンプレートの表示フラグを落としておく
		if( m_TempItem )
			m_TempItem.SetActive( false );
	}

	// リストリセット
	public void ResetList()
	{
		// Called before every rebuild, so a second Show replaces the list instead of appending to
		// it.
		if( m_ItemArray != null )
		{
			for( int i = 0 ; i < m_ItemArray.Length ; ++i )
			{
				// Detaching takes the item out of the parent's children at once, because Destroy
				// only completes at the end of the frame, so layout and child counts stop
				// including it immediately.
				m_ItemArray[i].transform.SetParent( null, false );
				UnityEngine.Object.Destroy( m_ItemArray[i] );
			}
		}

		// 配列を開放
		m_ItemArray = null;
	}
}
