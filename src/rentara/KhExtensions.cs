/*
 * Static extension methods for delegates, numbers, strings, GameObjects and Components,
 * EventTriggers, ScrollRects, lists of actions and Buttons. The SafeExecute overloads are the
 * shared base: the event-trigger wrapper, the action-list coroutines and ChangeValue call them,
 * and ChangeValue in turn lets the Button colour setters edit struct copies. Hierarchy helpers use
 * Transform enumeration for direct children and GetComponentsInChildren for whole subtrees.
 * Coroutine helpers are started through CoroutineHandler, and the Uty methods forward to UTY, so
 * their behaviour comes from those classes.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Phoenix;


namespace rentara
{
    public static class KhExtensions
    {
        #region Event拡張メソッド

        /// <summary>
        /// Calls the delegate only when it is non-null, so an unassigned event or callback field is
        /// a no-op. The catch rethrows the same exception, so any exception from a subscriber still
        /// reaches the caller unchanged. For a multicast delegate, an exception in one subscriber
        /// stops the later ones. The generic overloads below follow the same pattern with one to
        /// four arguments.
        /// </summary>
        public static void SafeExecute(this Action act)
        {
            try { if (act != null) act(); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T>(this Action<T> act, T obj)
        {
            try { if (act != null) act(obj); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T1, T2>(this Action<T1, T2> act, T1 arg1, T2 arg2)
        {
            try { if (act != null) act(arg1, arg2); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T1, T2, T3>(this Action<T1, T2, T3> act, T1 arg1, T2 arg2, T3 arg3)
        {
            try { if (act != null) act(arg1, arg2, arg3); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> act, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            try { if (act != null) act(arg1, arg2, arg3, arg4); }
            catch (Exception) { throw; }
        }
        /// <summary>
        /// Func overloads return default(TResult) when the delegate is null: null for reference
        /// types, 0 or false for value types. Callers cannot tell a missing delegate from one that
        /// returned the default value. For a multicast Func, only the last subscriber's return
        /// value comes back.
        /// </summary>
        public static TResult SafeExecute<TResult>(this Func<TResult> func)
        {
            try { if (func != null) return func(); else return default(TResult); }
            catch (Exception) { throw; }
        }
        public static TResult SafeExecute<T, TResult>(this Func<T, TResult> func, T arg1)
        {
            try { if (func != null) return func(arg1); else return default(TResult); }
            catch (Exception) { throw; }
        }
        public static TResult SafeExecute<T1, T2, TResult>(this Func<T1, T2, TResult> func, T1 arg1, T2 arg2)
        {
            try { if (func != null) return func(arg1, arg2); else return default(TResult); }
            catch (Exception) { throw; }
        }
        public static TResult SafeExecute<T1, T2, T3, TResult>(this Func<T1, T2, T3, TResult> func, T1 arg1, T2 arg2, T3 arg3)
        {
            try { if (func != null) return func(arg1, arg2, arg3); else return default(TResult); }
            catch (Exception) { throw; }
        }
        public static TResult SafeExecute<T1, T2, T3, T4, TResult>(this Func<T1, T2, T3, T4, TResult> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            try { if (func != null) return func(arg1, arg2, arg3, arg4); else return default(TResult); }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// UnityAction overloads behave like the Action ones: null means nothing runs, and
        /// exceptions propagate to the caller.
        /// </summary>
        public static void SafeExecute(this UnityEngine.Events.UnityAction uniAct)
        {
            try { if (uniAct != null) uniAct(); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T0>(this UnityEngine.Events.UnityAction<T0> uniAct, T0 arg0)
        {
            try { if (uniAct != null) uniAct(arg0); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T0, T1>(this UnityEngine.Events.UnityAction<T0, T1> uniAct, T0 arg0, T1 arg1)
        {
            try { if (uniAct != null) uniAct(arg0, arg1); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T0, T1, T2>(this UnityEngine.Events.UnityAction<T0, T1, T2> uniAct, T0 arg0, T1 arg1, T2 arg2)
        {
            try { if (uniAct != null) uniAct(arg0, arg1, arg2); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T0, T1, T2, T3>(this UnityEngine.Events.UnityAction<T0, T1, T2, T3> uniAct, T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            try { if (uniAct != null) uniAct(arg0, arg1, arg2, arg3); }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Invoke on a UnityEvent with no listeners does nothing, so the null check only matters
        /// for an event field that was never created.
        /// </summary>
        public static void SafeExecute(this UnityEngine.Events.UnityEvent uniEvent)
        {
            try { if (uniEvent != null) uniEvent.Invoke(); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T0>(this UnityEngine.Events.UnityEvent<T0> uniEvent, T0 arg0)
        {
            try { if (uniEvent != null) uniEvent.Invoke(arg0); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T0, T1>(this UnityEngine.Events.UnityEvent<T0, T1> uniEvent, T0 arg0, T1 arg1)
        {
            try { if (uniEvent != null) uniEvent.Invoke(arg0, arg1); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T0, T1, T2>(this UnityEngine.Events.UnityEvent<T0, T1, T2> uniEvent, T0 arg0, T1 arg1, T2 arg2)
        {
            try { if (uniEvent != null) uniEvent.Invoke(arg0, arg1, arg2); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T0, T1, T2, T3>(this UnityEngine.Events.UnityEvent<T0, T1, T2, T3> uniEvent, T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            try { if (uniEvent != null) uniEvent.Invoke(arg0, arg1, arg2, arg3); }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// The delegate receives the arguments by ref, so writes it makes are visible in the
        /// caller's variables after the call. The struct constraint limits these overloads to value
        /// types; ChangeValue relies on this.
        /// </summary>
        public static void SafeExecute<T0>(this ActionRef<T0> actRef, ref T0 arg0) where T0 : struct
        {
            try { if (actRef != null) actRef(ref arg0); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T0, T1>(this ActionRef<T0, T1> actRef, ref T0 arg0, ref T1 arg1) where T0 : struct where T1 : struct
        {
            try { if (actRef != null) actRef(ref arg0, ref arg1); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T0, T1, T2>(this ActionRef<T0, T1, T2> actRef, ref T0 arg0, ref T1 arg1, ref T2 arg2) where T0 : struct where T1 : struct where T2 : struct
        {
            try { if (actRef != null) actRef(ref arg0, ref arg1, ref arg2); }
            catch (Exception) { throw; }
        }
        public static void SafeExecute<T0, T1, T2, T3>(this ActionRef<T0, T1, T2, T3> actRef, ref T0 arg0, ref T1 arg1, ref T2 arg2, ref T3 arg3) where T0 : struct where T1 : struct where T2 : struct where T3 : struct
        {
            try { if (actRef != null) actRef(ref arg0, ref arg1, ref arg2, ref arg3); }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// When funcRef is null, the ref arguments are left untouched and default(TResult) is
        /// returned.
        /// </summary>
        public static TResult SafeExecute<T0, TResult>(this FuncRef<T0, TResult> funcRef, ref T0 arg0) where T0 : struct
        {
            try { if (funcRef != null) return funcRef(ref arg0); else return default(TResult); }
            catch (Exception) { throw; }
        }
        public static TResult SafeExecute<T0, T1, TResult>(this FuncRef<T0, T1, TResult> funcRef, ref T0 arg0, ref T1 arg1) where T0 : struct where T1 : struct
        {
            try { if (funcRef != null) return funcRef(ref arg0, ref arg1); else return default(TResult); }
            catch (Exception) { throw; }
        }
        public static TResult SafeExecute<T0, T1, T2, TResult>(this FuncRef<T0, T1, T2, TResult> funcRef, ref T0 arg0, ref T1 arg1, ref T2 arg2) where T0 : struct where T1 : struct where T2 : struct
        {
            try { if (funcRef != null) return funcRef(ref arg0, ref arg1, ref arg2); else return default(TResult); }
            catch (Exception) { throw; }
        }
        public static TResult SafeExecute<T0, T1, T2, T3, TResult>(this FuncRef<T0, T1, T2, T3, TResult> funcRef, ref T0 arg0, ref T1 arg1, ref T2 arg2, ref T3 arg3) where T0 : struct where T1 : struct where T2 : struct where T3 : struct
        {
            try { if (funcRef != null) return funcRef(ref arg0, ref arg1, ref arg2, ref arg3); else return default(TResult); }
            catch (Exception) { throw; }
        }
        #endregion
        #region Math拡張メソッド

        /// <summary>
        /// Half-open test, min inclusive and max exclusive. For example, 0.IsRange(0, 5) is true
        /// and 5.IsRange(0, 5) is false. If max &lt;= min, the result is always false.
        /// </summary>
        public static bool IsRange(this int value, int min, int max)
        {
            return (min <= value && value < max);
        }
        /// <summary>
        /// In the mixed int/float overloads the int side is promoted to float before comparing. For
        /// example, 3.IsRange(2.5f, 3.5f) is true.
        /// </summary>
        public static bool IsRange(this int value, float min, float max)
        {
            return (min <= value && value < max);
        }
        public static bool IsRange(this float value, int min, int max)
        {
            return (min <= value && value < max);
        }
        public static bool IsRange(this float value, float min, float max)
        {
            return (min <= value && value < max);
        }

        #endregion
        #region String拡張メソッド

        public static string ToRichI(this string str) { return str; }

        public static string ToRichB(this string str) { return str; }

        public static string ToRichSize(this string str, float size) { return str; }

        public static string ToRichColor(this string str, Color color) { return str; }

        public static string ToRichColor(this string str, Color32 color) { return str; }
        #endregion
        #region GameObject拡張メソッド
        /// <summary>
        /// Returns the existing component or adds one, so the result is non-null on a live object.
        /// Unity's overloaded != treats a destroyed component as null, so in that case a new
        /// component is added. Calling this repeatedly does not add duplicates while one component
        /// exists.
        /// </summary>
        public static T SafeGetComponent<T>(this GameObject self) where T : Component
        {
            var t = self.GetComponent<T>();
            return t != null ? t : self.AddComponent<T>();
        }

        /// <summary>
        /// Same as the GameObject version, but any new component is added to the component's own
        /// GameObject.
        /// </summary>
        public static T SafeGetComponent<T>(this Component self) where T : Component
        {
            var t = self.GetComponent<T>();
            return t != null ? t : self.gameObject.AddComponent<T>();
        }

        /// <summary>
        /// Transform.Find matches a direct child by name and also accepts a slash-separated path to
        /// deeper descendants. The result is null both when no child is found and when the child
        /// lacks T.
        /// </summary>
        public static T GetChildComponent<T>(this GameObject self, string childName) where T : Component
        {
            var childTransform = self.transform.Find(childName);
            if (childTransform == null)
            {
                return null;
            }

            return childTransform.GetComponent<T>();
        }

        public static T GetChildComponent<T>(this Component self, string childName) where T : Component
        {
            var childTransform = self.transform.Find(childName);
            if (childTransform == null)
            {
                return null;
            }

            return childTransform.GetComponent<T>();
        }

        /// <summary>
        /// <Summary>指定したコンポーネントが付いているオブジェクトを検索する。自身のオブジェクトは除外する</Summary>
        /// </summary>
        public static T[] GetComponentsInChildrenWithoutSelf<T>(this GameObject self, bool includeInactive = false)
           where T : Component
        {
            // GetComponentsInChildren searches self plus every descendant at any depth. The filter
            // drops every T on the object itself, but keeps matches on grandchildren and deeper.
            // Inactive objects are only included when includeInactive is true.
            return self.GetComponentsInChildren<T>(includeInactive)
                .Where(element => element.gameObject != self).ToArray();
        }

        public static T[] GetComponentsInChildrenWithoutSelf<T>(this Component self, bool includeInactive = false)
           where T : Component
        {
            return self.GetComponentsInChildren<T>(includeInactive)
                .Where(element => element.gameObject != self.gameObject).ToArray();
        }

        /// <summary>
        /// Returns every descendant Transform, not just direct children, because it goes through
        /// GetComponentsInChildrenWithoutSelf. For example, Root &gt; A &gt; B yields [A, B] for
        /// Root. Use GetChildrenWithoutGrandchildren for the first level only.
        /// </summary>
        public static Transform[] GetChildren(this GameObject self, bool includeInactive = false)
        {
            return GetComponentsInChildrenWithoutSelf<Transform>(self, includeInactive);
        }

        public static Transform[] GetChildren(this Component self, bool includeInactive = false)
        {
            return GetComponentsInChildrenWithoutSelf<Transform>(self, includeInactive);
        }

        /// <summary>
        /// Enumerating a Transform yields only its direct children, active or not, in sibling
        /// order. For Root &gt; A &gt; B this returns [A].
        /// </summary>
        public static Transform[] GetChildrenWithoutGrandchildren(this GameObject self)
        {
            List<Transform> result = new List<Transform>();
            foreach (Transform trans in self.transform)
                result.Add(trans);

            return result.ToArray();
        }

        public static Transform[] GetChildrenWithoutGrandchildren(this Component self)
        {
            List<Transform> result = new List<Transform>();
            foreach (Transform trans in self.transform)
                result.Add(trans);

            return result.ToArray();
        }

        /// <summary>
        /// Array.FindAll already returns a new array of the direct children that match; the ToArray
        /// copies it once more. An empty result is an empty array, not null.
        /// </summary>
        public static Transform[] GetChildrenWithoutGrandchildrenFindAll(this Transform self, Predicate<Transform> match)
        {
            return Array.FindAll(self.GetChildrenWithoutGrandchildren(), match).ToArray();
        }
        #endregion
        #region var拡張メソッド

        /// <summary>
        /// T is passed by value, so self is a private copy. The delegate edits that copy through
        /// ref, and the copy is returned. This is needed for struct properties such as
        /// Button.colors, whose getter returns a copy that must be modified and then assigned back.
        /// A null actionRef returns the value unchanged.
        /// </summary>
        public static T ChangeValue<T>(this T self, ActionRef<T> actionRef) where T : struct
        {
            actionRef.SafeExecute(ref self);
            return self;
        }

        /// <summary>
        /// Uses object.Equals, so null equals null and overridden Equals methods are honoured. With
        /// no values passed, Any returns false. Value types are boxed for each comparison but still
        /// compare by value.
        /// </summary>
        public static bool EqualsOr<T>(this T self, params T[] values)
        {
            return values.Any(element => Equals(self, element));
        }

        /// <summary>
        /// Value-type arguments are boxed separately for each comparison, so for structs this
        /// always returns false. It is only meaningful for reference types.
        /// </summary>
        public static bool ReferenceEqualsOr<T>(this T self, params T[] values)
        {
            return values.Any(element => ReferenceEquals(self, element));
        }
        #endregion
        #region  IsNullOrEmpty

        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }
        /// <summary>
        /// Arrays bind to this overload rather than the ICollection&lt;T&gt; one, because the T[]
        /// parameter is the more specific match.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this T[] array)
        {
            return (array == null) || (array.Length == 0);
        }
        /// <summary>
        /// Covers List&lt;T&gt;, HashSet&lt;T&gt;, Dictionary&lt;TKey, TValue&gt; (as a collection
        /// of pairs) and any other ICollection&lt;T&gt;. A null reference counts as empty rather
        /// than throwing.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
        {//動的配列
            return (collection == null) || (collection.Count == 0);
        }
        #endregion
        #region  GetFullPath

        /// <summary>
        /// Builds the path from the object up to the scene root by prepending each parent's name
        /// with a slash. For example, Canvas &gt; Panel &gt; Button gives "Canvas/Panel/Button".
        /// The scene name is not included, and sibling objects with the same name produce identical
        /// paths.
        /// </summary>
        public static string GetHierarchyPath(this GameObject self)
        {
            var tra = self.transform;
            var stringBuilder = new StringBuilder(tra.name);
            while (tra.parent != null)
            {
                tra = tra.parent;
                stringBuilder.Insert(0, tra.name + "/");
            }

            return stringBuilder.ToString();
        }

        public static string GetHierarchyPath(this Component self)
        {
            var tra = self.transform;
            var stringBuilder = new StringBuilder(tra.name);
            while (tra.parent != null)
            {
                tra = tra.parent;
                stringBuilder.Insert(0, tra.name + "/");
            }

            return stringBuilder.ToString();
        }
        #endregion
        #region Destroy

        /// <summary>
        /// Object.Destroy is deferred until the end of the current frame, so the children stay
        /// attached while the loop enumerates them. Code running later in the same frame will still
        /// see them under self.
        /// </summary>
        public static void DestroyAllChild(this Transform self)
        {
            foreach (Transform tra in self)
                UnityEngine.Object.Destroy(tra.gameObject);
        }

        /// <summary>
        /// The direct children are copied into an array and filtered before any Destroy call runs,
        /// so the predicate sees every child. Grandchildren are never tested on their own; they go
        /// away with their destroyed parent.
        /// </summary>
        public static void DestroyFindAllChild(this Transform self, Predicate<Transform> match)
        {
            foreach (Transform tra in Array.FindAll(self.GetChildrenWithoutGrandchildren(), match).ToArray())
                UnityEngine.Object.Destroy(tra.gameObject);
        }
        #endregion

        #region eventTrigger拡張

        /// <summary>
        /// <Summary>EventTriggerLstenerのイベントを追加</Summary>
        /// </summary>
        public static EventTrigger.Entry AddEventEntry(this EventTrigger trigger, EventTriggerType triggerType, UnityEngine.Events.UnityAction<BaseEventData> callback)
        {
            // The listener is a lambda around callback rather than callback itself, so callback
            // cannot be removed with RemoveListener. To undo the registration, pass the returned
            // Entry to RemoveEventEntry. A null callback gives an entry that does nothing.
            var eventTriggerEntry = new EventTrigger.Entry();
            eventTriggerEntry.eventID = triggerType;
            eventTriggerEntry.callback.AddListener((data) =>
            {
                callback.SafeExecute(data);
            });

            // Each call appends a new entry, even if one for the same triggerType already exists,
            // so repeated calls fire every registered callback.
            trigger.triggers.Add(eventTriggerEntry);

            return eventTriggerEntry;
        }

        /// <summary>
        /// Looks the entry up in the triggers list and removes it only if present, so removing an
        /// entry twice, or one from another trigger, does nothing. Pass the instance returned by
        /// AddEventEntry.
        /// </summary>
        public static void RemoveEventEntry(this EventTrigger f_trigger, EventTrigger.Entry f_entry)
        {
            //因数のEventTriggerが引数のEntryを持っているか
            if (f_trigger.triggers.Contains(f_entry))
            {
                //持っていていれば削除
                f_trigger.triggers.Remove(f_entry);
            }
        }
        #endregion

        #region コルーチン拡張メソッド

        /// <summary>
        /// The digits in the name give the horizontal and vertical targets (H0V0 means 0 on both
        /// axes). Each axis runs as its own coroutine built by KhUtility, both over the same
        /// f_moveTimeSec. The same f_onComplete is passed to both coroutines, so how often it fires
        /// depends on those coroutines.
        /// </summary>
        public static void PositionResetH0V0(this ScrollRect f_scrollRect, float f_moveTimeSec = 0f, Action f_onComplete = null)
        {
            CoroutineHandler.StartCoroutine(KhUtility.HorizontalNormalizedPositionResetTo0(f_scrollRect, f_moveTimeSec, f_onComplete));
            CoroutineHandler.StartCoroutine(KhUtility.VerticalNormalizedPositionResetTo0(f_scrollRect, f_moveTimeSec, f_onComplete));
        }
        public static void PositionResetH1V0(this ScrollRect f_scrollRect, float f_moveTimeSec = 0f, Action f_onComplete = null)
        {
            CoroutineHandler.StartCoroutine(KhUtility.HorizontalNormalizedPositionResetTo1(f_scrollRect, f_moveTimeSec, f_onComplete));
            CoroutineHandler.StartCoroutine(KhUtility.VerticalNormalizedPositionResetTo0(f_scrollRect, f_moveTimeSec, f_onComplete));
        }
        public static void PositionResetH0V1(this ScrollRect f_scrollRect, float f_moveTimeSec = 0f, Action f_onComplete = null)
        {
            CoroutineHandler.StartCoroutine(KhUtility.HorizontalNormalizedPositionResetTo0(f_scrollRect, f_moveTimeSec, f_onComplete));
            CoroutineHandler.StartCoroutine(KhUtility.VerticalNormalizedPositionResetTo1(f_scrollRect, f_moveTimeSec, f_onComplete));
        }
        public static void PositionResetH1V1(this ScrollRect f_scrollRect, float f_moveTimeSec = 0f, Action f_onComplete = null)
        {
            CoroutineHandler.StartCoroutine(KhUtility.HorizontalNormalizedPositionResetTo1(f_scrollRect, f_moveTimeSec, f_onComplete));
            CoroutineHandler.StartCoroutine(KhUtility.VerticalNormalizedPositionResetTo1(f_scrollRect, f_moveTimeSec, f_onComplete));
        }
        #endregion

        #region  アクションリストコルーチン実行拡張メソッド

        /// <summary>
        /// Runs the list as a coroutine on CoroutineHandler: one action per step, with a one-frame
        /// wait after each. A list of N actions therefore spans N frames. Null entries are skipped
        /// by SafeExecute. Changing the list while the coroutine runs makes the List enumerator
        /// throw on its next step.
        /// </summary>
        public static Coroutine StartCoroutine(this List<Action> f_actList)
        {
            return CoroutineHandler.StartCoroutine(ActionCoroutine(f_actList));
        }

        static IEnumerator ActionCoroutine(List<Action> f_actList)
        {
            foreach (var act in f_actList)
            {
                act.SafeExecute();
                // Yielding null after each action defers the next one to the following frame;
                // without it, every action would run in the same frame.
                yield return null;
            }
        }

        /// <summary>
        /// Same frame-by-frame behaviour as the Action list overload, for a list of UnityAction.
        /// </summary>
        public static Coroutine StartCoroutine(this List<UnityEngine.Events.UnityAction> f_actList)
        {
            return CoroutineHandler.StartCoroutine(ActionCoroutine(f_actList));
        }

        static IEnumerator ActionCoroutine(List<UnityEngine.Events.UnityAction> f_actList)
        {
            foreach (var act in f_actList)
            {
                act.SafeExecute();
                yield return null;
            }
        }
        #endregion

        #region Button・UTY拡張メソッド
        /// <summary>
        /// 指定した色とボタンの色を合わせます。 
        /// </summary>
        /// <param name="button">普通の色を変更するボタン。</param>
        /// <param name="color">指定する色</param>
        public static void SetNormalColor(this Button button, Color color)
        {
            // Button.colors returns a ColorBlock copy, so the copy is edited through ChangeValue
            // and written back. Assigning to button.colors.normalColor directly would not compile,
            // because it would modify a temporary copy.
            button.colors = button.colors.ChangeValue((ref ColorBlock colors) => colors.normalColor = color);
        }

        /// <summary>
        /// 指定したAlpha値とボタンの色を合わせます。
        /// </summary>
        /// <param name="button">普通の色を変更するボタン。</param>
        /// <param name="alpha">指定するAlpha</param>
        public static void SetNormalColorAlpha(this Button button, float alpha)
        {
            // Two nested copies are edited: the Color inside the ColorBlock gets a new alpha with
            // r, g and b kept. For example, normalColor (1, 1, 1, 1) with alpha 0.5 becomes (1, 1,
            // 1, 0.5). The result is then written back into button.colors.
            button.colors = button.colors.ChangeValue((ref ColorBlock colors) => colors.normalColor = colors.normalColor.ChangeValue((ref Color color) => color.a = alpha));
        }

        /// <summary>
        /// 指定した文字列のファイル名に使用できない文字が存在した場合、置き換えます。
        /// </summary>
        public static string UtyFileNameEscape(this string str)
        {
            // Forwards the string unchanged to UTY.FileNameEscape and returns its result.
            return UTY.FileNameEscape(str);
        }

        /// <summary>
        /// gameObject以下から特定の名前のついたGameObjectを返します。
        /// </summary>
        /// <param name='gameObject'>
        /// 子オブジェクトを検索するGameObject。
        /// </param>
        /// <param name='strObjName'>
        /// 子オブジェクトの名前。
        /// </param>
        /// <param name='isNoError'>
        /// エラー表示無効。
        /// </param>
        /// <returns>
        /// 子オブジェクト。
        /// </returns>
        public static GameObject UtyGetChildObject(this GameObject gameObject, string strObjName, bool isNoError = false)
        {
            // Forwards to UTY.GetChildObject with the same three arguments; the result and its
            // null handling come from UTY.
            return UTY.GetChildObject(gameObject, strObjName, isNoError);
        }

        /// <summary>
        /// Component overload: searches under the component's own GameObject.
        /// </summary>
        public static GameObject UtyGetChildObject(this Component component, string strObjName, bool isNoError = false)
        {
            return UTY.GetChildObject(component.gameObject, strObjName, isNoError);
        }

        /// <summary>
        /// gameObject以下から特定の名前のついたGameObjectを返します。
        /// </summary>
        /// <param name='gameObject'>
        /// 子オブジェクトを検索するGameObject。
        /// </param>
        /// <param name='strObjName'>
        /// 子オブジェクトの名前。
        /// </param>
        /// <param name='isNoError'>
        /// エラー表示無効。
        /// </param>
        /// <returns>
        /// 子オブジェクト。
        /// </returns>
        public static GameObject UtyGetChildObjectNoError(this GameObject gameObject, string strObjName, bool isNoError = false)
        {
            // Forwards to UTY.GetChildObjectNoError and passes isNoError through as given.
            return UTY.GetChildObjectNoError(gameObject, strObjName, isNoError);
        }

        public static GameObject UtyGetChildObjectNoError(this Component component, string strObjName, bool isNoError = false)
        {
            return UTY.GetChildObjectNoError(component.gameObject, strObjName, isNoError);
        }
        #endregion
    }
}
