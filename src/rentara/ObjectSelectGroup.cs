/*
 * Tracks up to SelectMax selected objects and runs their select and deselect callbacks. A stack
 * holds the selection order and a dictionary maps each selected object to its callbacks; every
 * Select overload and Reset change both together, so they always hold the same objects and Add
 * never meets a duplicate key. When the limit is reached, a new selection evicts the most recently
 * selected object, not the oldest, and runs its deselect callback before the new object is stored.
 */
using System;
using System.Collections.Generic;

namespace rentara
{
	/// <summary>綺麗に選んだら外す</summary>
	public class ObjectSelectGroup
	{
		/// <summary>選択可能数</summary>
		[Obsolete("プロパティ [SelectMax] を使用してください。")]
		int m_selectMax = 1;
		/// <summary>選択数</summary>
		public int SelectMax
		{
			get
			{
				return m_selectMax;
			}
			set
			{
				// Values below 1 become 1, e.g. 0 or -3 give 1, so at least one object can always
				// be selected.
				m_selectMax = (value < 1) ? 1 : value;
			}
		}

		/// <summary>選択オブジェクトをスタックする</summary>
		readonly Stack<Object> m_selectObjects = new Stack<Object>();
		/// <summary>オブジェクトとメソッドを格納する</summary>
		readonly Dictionary<Object, SelectAction> m_objectDic = new Dictionary<Object, SelectAction>();

		public ObjectSelectGroup(int f_selectMax = 1)
		{
			// Goes through the property so the constructor argument gets the same lower bound.
			SelectMax = f_selectMax;
		}

		/// <summary>
		///	見やすくするためのオブジェクト格納クラス
		///	プロパティでメソッドを登録する
		/// </summary>
		public class SelectAction
		{
			public SelectAction(Action f_onSelect = null, Action f_onDeselect = null)
			{
				OnSelect = f_onSelect;		// 選択されたときに呼ばれる
				OnDeselect = f_onDeselect;	// 選択アクションキャンセル時に呼ばれる
			}

			public Action OnSelect { get; set; }
			public Action OnDeselect { get; set; }
		}

		/// <summary>選択と解除処理をまとめて管理する</summary>
		/// <param name="f_object">選択するオブジェクト</param>
		/// <returns>現在追加しているオブジェクトなら false を返す</returns>
		public bool Select(Object f_object)
		{
			// 追加済なら false
			if (m_selectObjects.Contains(f_object))
			{
				// Membership uses the object's Equals, so an object already selected, or one equal
				// to it, is refused and no callback runs.
				return false;
			}
			
			// 上限を超えたら一つ前の選択を解除する
			if (SelectMax <= m_selectObjects.Count)
			{
				// Pop takes the newest entry: with SelectMax 2, selecting A, B, then C deselects B
				// and leaves A and C.
				var t_beforeSelectObj = m_selectObjects.Pop();				// スタックから下す
				m_objectDic[t_beforeSelectObj].OnDeselect?.Invoke();
				m_objectDic.Remove(t_beforeSelectObj);		// MethodDic から削除し、GC に回収させようとする
			}

			// スタックとディクショナリへ設定したデータを積む
			m_selectObjects.Push(f_object);
			// This overload stores empty callbacks and runs none, so a later eviction or Reset
			// does nothing for this object.
			m_objectDic.Add(f_object, new SelectAction(null, null));
			return true;
		}

		public bool Select(Object f_object, Action f_onSelect, Action f_onDeselect)
		{
			// 追加済なら false
			if (m_selectObjects.Contains(f_object))
			{
				return false;
			}
			
			// 上限を超えたら一つ前の選択を解除する
			if (SelectMax <= m_selectObjects.Count)
			{
				var t_beforeSelectObj = m_selectObjects.Pop();				// スタックから下す
				m_objectDic[t_beforeSelectObj].OnDeselect?.Invoke();
				m_objectDic.Remove(t_beforeSelectObj);		// MethodDic から削除し、GC に回収させようとする
			}

			// スタックとディクショナリへ設定したデータを積む
			m_selectObjects.Push(f_object);
			m_objectDic.Add(f_object, new SelectAction(f_onSelect, f_onDeselect));
			// OnSelect runs after the evicted object's OnDeselect and after both collections are
			// updated.
			f_onSelect?.Invoke();
			return true;
		}

		public bool Select(Object f_object, Action<bool> f_onSelect)
		{
			// 追加済なら false
			if (m_selectObjects.Contains(f_object))
			{
				return false;
			}
			
			// 上限を超えたら一つ前の選択を解除する
			if (SelectMax <= m_selectObjects.Count)
			{
				var t_beforeSelectObj = m_selectObjects.Pop();				// スタックから下す
				m_objectDic[t_beforeSelectObj].OnDeselect?.Invoke();
				m_objectDic.Remove(t_beforeSelectObj);		// MethodDic から削除し、GC に回収させようとする
			}

			// スタックとディクショナリへ設定したデータを積む
			m_selectObjects.Push(f_object);
			// The single Action<bool> serves both roles: true on select, false on deselect.
			m_objectDic.Add(f_object, new SelectAction(
				() => { f_onSelect?.Invoke(true); },
				() => { f_onSelect?.Invoke(false); }
			));
			f_onSelect?.Invoke(true);
			return true;
		}

		/// <summary>すべての選択を解除する</summary>
		public void Reset()
		{
			foreach (var t_keyValuePair in m_objectDic)
			{
				// Every stored OnDeselect runs before clearing, in dictionary enumeration order
				// rather than selection order.
				t_keyValuePair.Value.OnDeselect?.Invoke();
			}

			m_selectObjects.Clear();
			m_objectDic.Clear();
		}

	}
}
