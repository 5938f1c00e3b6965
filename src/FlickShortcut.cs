/*
 * Lets the player trigger face, motion and stamp shortcuts by pressing on a screen region,
 * holding, then flicking outward toward one of the items on a circular shortcut menu. Each
 * Shortcut keeps a serialized category and data ID and builds a ShortcutData subclass that looks
 * up and applies the matching live item. Pointer callbacks and the hold timer in Update raise
 * flags. CheckFlick runs every frame but acts only after the touch has started, the hold has
 * finished, the pointer has left the touch rect and selection is re-armed. It then picks the
 * circle item whose direction best matches the drag and toggles it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FlickShortcut : MonoBehaviour {
    [System.Serializable]
    public class Shortcut {
        [SerializeField]
        Category m_Category;
        [SerializeField]
        int m_DataID = -1;
        ShortcutData m_MyData = null;
        /// <summary>
        /// True while this entry's item is applied: Apply sets it, while every SetData overload and
        /// Reset clear it. CheckFlick reads it to choose between applying and resetting.
        /// </summary>
        [System.NonSerialized]
        public bool IsSelect;

        /// <summary>
        /// Raised at the end of ChangeCategory, after category, data object and ID are already
        /// updated, so handlers see the new state.
        /// </summary>
        public System.Action<Category> OnChangeCategory;

        public Category category { get { return m_Category; } }
        public int dataID { get { return m_DataID; } }
        public ShortcutData myData { get { return m_MyData; } }
        public bool IsNothing { get { return category == Category.Nothing; } }

        /// <summary>
        /// Rebuilds the non-serialized data object from the saved category and ID. A saved Stamp
        /// entry is turned into Nothing with ID -1, as is a Face or Motion entry whose saved ID no
        /// longer yields an item.
        /// </summary>
        public void Restore() {
            if(!IsNothing) {
                //Stampはインスタンス化したものが見つからない場合不正
                if(category == FlickShortcut.Category.Stamp) {
                    m_Category = Category.Nothing;
                    m_MyData = null;
                    m_DataID = -1;
                } else {
                    m_MyData = CurCategoryData();
                    // If the lookup leaves the item null, ItemExist is false and the entry is
                    // cleared below.
                    m_MyData.SetData(m_DataID);

                    if(!m_MyData.ItemExist) {
                        m_Category = Category.Nothing;
                        m_MyData = null;
                        m_DataID = -1;
                    }
                }
            } else {
                // Nothing entries carry ID -1, matching what ChangeCategory does.
                m_DataID = -1;
            }
        }

        ShortcutData CurCategoryData() {
            return GetCategoryData(m_Category);
        }

        /// <summary>
        /// Always builds a fresh data object for the new category. Without change_data, the
        /// category's InitDataID item is loaded. With change_data, SetData(object) casts it to the
        /// category's item type, so it must match, e.g. a LiveFaceData for Face; only this path
        /// clears IsSelect. Switching to Nothing leaves myData null and ID -1.
        /// </summary>
        public void ChangeCategory(Category change, object change_data = null) {
            m_Category = change;
            m_MyData = CurCategoryData();
            if(!IsNothing) {
                if(change_data == null) {
                    m_DataID = m_MyData.InitDataID;
                    m_MyData.SetData(m_DataID);
                } else {
                    SetData(change_data);
                }

            } else {
                m_DataID = -1;
            }

            if(OnChangeCategory != null) {
                OnChangeCategory(change);
            }
        }

        /// <summary>
        /// Face, Motion and Stamp get a data object; Nothing gives null, so callers must check
        /// myData.
        /// </summary>
        public static ShortcutData GetCategoryData(Category category) {
            switch(category) {
                case Category.Face:
                    return new FaceShortcut();
                case Category.Motion:
                    return new MotionShortcut();
                case Category.Stamp:
                    return new StampShortcut();
            }
            return null;
        }

        /// <summary>
        /// ChangeCategory first loads the category's initial item, then the name lookup replaces
        /// it; for Nothing the name is ignored.
        /// </summary>
        public static Shortcut CreateShortcut(Category category, string name = "") {
            Shortcut s = new Shortcut();
            s.ChangeCategory(category);
            if(!s.IsNothing)
                s.SetData(name);

            return s;
        }

        /// <summary>
        /// A negative id keeps the category's initial item. For example, Face with -1 ends on
        /// LiveFaceData.InitData's ID.
        /// </summary>
        public static Shortcut CreateShortcut(Category category, int id = -1) {
            Shortcut s = new Shortcut();
            s.ChangeCategory(category);
            if(!s.IsNothing) {
                if(id < 0) {
                    id = s.myData.InitDataID;
                }
                s.SetData(id);
            }

            return s;
        }

        /// <summary>
        /// Uses an as-cast, so asking for the wrong subclass, e.g. MotionShortcut on a Face entry,
        /// returns null just like an empty entry.
        /// </summary>
        public T GetData<T>() where T : ShortcutData {
            if(myData != null) {
                return myData as T;
            }

            return default(T);
        }

        /// <summary>
        /// m_DataID is copied back from the looked-up item, so the saved ID follows what the lookup
        /// returned. Clearing IsSelect makes the next flick apply the new item instead of resetting
        /// it.
        /// </summary>
        public void SetData(int id) {
            if(myData != null) {
                myData.SetData(id);
                m_DataID = myData.ID;
            }
            IsSelect = false;
        }

        public void SetData(string name) {
            if(myData != null) {
                myData.SetData(name);
                m_DataID = myData.ID;
            }
            IsSelect = false;
        }

        public void SetData(object data) {
            if(myData != null) {
                myData.SetData(data);
                m_DataID = myData.ID;
            }
            IsSelect = false;
        }

        /// <summary>
        /// IsSelect becomes true even when there is no data object, e.g. a Nothing entry.
        /// </summary>
        public void Apply() {
            if(m_MyData != null) {
                m_MyData.ApplyData();
            }
            IsSelect = true;
        }
        /// <summary>
        /// Puts the category back to its default through its ResetData item and marks the entry
        /// unselected.
        /// </summary>
        public void Reset() {
            if(m_MyData != null) {
                m_MyData.Reset();
            }
            IsSelect = false;
        }
    }

    /// <summary>
    /// Per-category adapter that loads an item by ID, name or object, reports it, and applies
    /// either that item or the category's reset item. Name and ID read the loaded item, so they
    /// need ItemExist to be true.
    /// </summary>
    public abstract class ShortcutData {
        public abstract int InitDataID { get; }
        public abstract string Name { get; }
        public abstract int ID { get; }
        public abstract bool ItemExist { get; }

        public abstract void ApplyData();
        public abstract void Reset();
        public abstract void SetData(int id);
        public abstract void SetData(string name);
        public abstract void SetData(object data);
    }

    /// <summary>
    /// Applies the loaded face to the character at index 0 of CharacterMgr; Reset applies
    /// LiveFaceData.ResetData to that same character.
    /// </summary>
    public class FaceShortcut : ShortcutData {
        LiveFaceData m_Item;

        public LiveFaceData Item { get { return m_Item; } }
        public override bool ItemExist { get { return m_Item != null; } }
        public override int InitDataID { get { return LiveFaceData.InitData.ID; } }
        public override string Name { get { return m_Item.DisplayName; } }
        public override int ID { get { return m_Item.ID; } }

        public override void ApplyData() {
            var maid = GameMain.Instance.CharacterMgr.GetMaid(0);
            m_Item.Apply(maid);
        }
        public override void Reset() {
            var maid = GameMain.Instance.CharacterMgr.GetMaid(0);
            LiveFaceData.ResetData.Apply(maid);
        }

        public override void SetData(int id) {
            m_Item = LiveFaceData.Get(id);
        }
        public override void SetData(string name) {
            m_Item = LiveFaceData.Get(name);
        }
        public override void SetData(object data) {
            m_Item = ((LiveFaceData)data);
        }
    }

    /// <summary>
    /// Same pattern as faces, but for LiveMotionData on the character at index 0.
    /// </summary>
    public class MotionShortcut : ShortcutData {
        LiveMotionData m_Item;

        public LiveMotionData Item { get { return m_Item; } }
        public override bool ItemExist { get { return m_Item != null; } }
        public override int InitDataID { get { return LiveMotionData.InitData.ID; } }
        public override string Name { get { return m_Item.DisplayName; } }
        public override int ID { get { return m_Item.ID; } }

        public override void ApplyData() {
            var maid = GameMain.Instance.CharacterMgr.GetMaid(0);
            m_Item.Apply(maid);
        }

        public override void Reset() {
            var maid = GameMain.Instance.CharacterMgr.GetMaid(0);
            LiveMotionData.ResetData.Apply(maid);
        }

        public override void SetData(int id) {
            m_Item = LiveMotionData.Get(id);
        }
        public override void SetData(string name) {
            m_Item = LiveMotionData.Get(name);
        }
        public override void SetData(object data) {
            m_Item = ((LiveMotionData)data);
        }
    }

    //参照プレハブからの生成になる為
    //自分がどのインスタンスか判定できない
    public class StampShortcut : ShortcutData {
        LiveStampData m_Item;

        public LiveStampData Item { get { return m_Item; } }
        public override bool ItemExist { get { return m_Item != null; } }
        public override int InitDataID { get { return LiveStampData.InitData.ID; } }
        public override string Name { get { return m_Item.DisplayName; } }
        public override int ID { get { return m_Item.ID; } }

        /// <summary>
        /// Stamps apply and reset without a target character, unlike faces and motions.
        /// </summary>
        public override void ApplyData() {
            m_Item.Apply();
        }
        public override void Reset() {
            LiveStampData.ResetData.Apply();
        }

        public override void SetData(int id) {
            m_Item = LiveStampData.Get(id);
        }
        public override void SetData(string name) {
            m_Item = LiveStampData.Get(name);
        }
        public override void SetData(object data) {
            m_Item = ((LiveStampData)data);
        }
    }


    /// <summary>
    /// Numeric values do not follow declaration order: Nothing is 2 and Stamp is 3. Unity stores
    /// serialized enums by value, so renumbering would change what saved m_Category values load as.
    /// </summary>
    public enum Category {
        Face = 0,
        Motion = 1,
        Stamp = 3,
        Nothing = 2,
    }

    /// <summary>
    /// Splits the screen between flick region and background. Flick_BG places the region in the
    /// half above centre, BG_Flick in the half below, All_Flick over the whole screen, and All_BG
    /// disables it.
    /// </summary>
    public enum OperateType {
        Flick_BG,
        BG_Flick,
        All_Flick,
        All_BG
    }

    /// <summary>
    /// Re-arms selection. It is set when the pointer re-enters the touch rect or the state resets,
    /// and cleared once CheckFlick reaches its end, so one outward drag triggers at most one
    /// shortcut.
    /// </summary>
    bool m_SelectReset = false;
    /// <summary>
    /// Set when the pointer leaves the touch rect after the hold has finished; cleared on re-entry
    /// and on reset.
    /// </summary>
    bool m_FlickOn = false;
    /// <summary>
    /// Set by the first pointer-down and held until the touch ends or a settings window opens.
    /// </summary>
    bool m_TouchStart = false;
    /// <summary>
    /// Hold finished: set after m_FlickStartTime seconds of stationary touch, or at once when that
    /// time is zero or less.
    /// </summary>
    bool m_FlickStart = false;

    [SerializeField]
    GenericEventUI m_TouchOnUI = null;
    RectTransform m_TouchOnRect = null;
    [SerializeField]
    RectTransform m_CanvasRect = null;
    RectTransform m_TouchOnParent = null;

    /// <summary>
    /// Update adds to m_TouchTimer only on stationary frames; moving frames neither add nor reset
    /// it. At 60 fps, the default 1.0 takes about 60 still frames.
    /// </summary>
    [SerializeField]
    float m_FlickStartTime = 1.0f;
    float m_TouchTimer = 0f;

    /// <summary>
    /// StateReset moves this to m_lastSelectShortcut, and the next pointer-down copies it back, so
    /// a new touch continues from the previous choice.
    /// </summary>
    Shortcut m_NowSelectShortcut = null;
    Shortcut m_lastSelectShortcut = null;

    Vector3 m_LastTouchPos = Vector3.zero;
    Vector2 m_OriginFlickRange = Vector2.zero;

    public static FlickShortcut Instance { get; private set; }

    /// <summary>
    /// Uses integer division, so a 1081-pixel-wide screen gives x = 540.
    /// </summary>
    Vector3 m_CenterPos { get { var v = Vector3.zero; v.x = Screen.width / 2; v.y = Screen.height / 2; return v; } }
    CircleCommandUI m_ShortcutCircle {
        get { return GameMain.Instance.SettingUIMgr.ShortcutSet.CircleCommand; }
    }


    /// <summary>
    /// Caches the touch rect, its original size and its parent, then hooks pointer events, clears
    /// IsSelect on every saved shortcut and lays the region out. Instance is null until this runs.
    /// </summary>
    void Start() {
        Instance = this;
        m_TouchOnRect = m_TouchOnUI.GetComponent<RectTransform>();
        m_OriginFlickRange = m_TouchOnRect.sizeDelta;
        m_TouchOnParent = m_TouchOnUI.transform.parent.GetComponent<RectTransform>();
        m_LastTouchPos = m_TouchOnParent.position;

        // Acts on the first press only. It restores the previous choice, starts the flick at once
        // if no hold is needed, moves the rect under the finger and restores its original size,
        // which All_Flick had stretched to full screen.
        m_TouchOnUI.OnPointerDownCall += (data) => {
            if(!m_TouchStart) {
                m_TouchStart = true;
                m_NowSelectShortcut = m_lastSelectShortcut;
                if(m_FlickStartTime <= 0.0f) {
                    m_FlickStart = true;
                }

                m_TouchOnUI.transform.position = TouchUty.GetTouchPosition();
                m_TouchOnRect.sizeDelta = m_OriginFlickRange;
            }
        };

        // Coming back into the rect cancels the current flick and re-arms selection, so the next
        // outward drag can pick another shortcut.
        m_TouchOnUI.OnPointerEnterCall += (data) => {
            if(m_TouchStart) {
                m_SelectReset = true;
                m_FlickOn = false;
            }
        };

        // Leaving counts only once the hold is done; leaving earlier has no effect until the
        // pointer re-enters and exits again.
        m_TouchOnUI.OnPointerExitCall += (data) => {
            if(m_TouchStart && m_FlickStart) {
                m_FlickOn = true;
            }
        };

        //シーン初回起動時のリセット処理
        for(int si = 0; si < MobileConfigData.config.shortcutList.Count; si++) {
            MobileConfigData.config.shortcutList[si].IsSelect = false;
        }

        ApplyFlickOperate();
    }

    /// <summary>
    /// Runs again on every StateReset. Example for 1920x1080 with Flick_BG: centre (960, 540) plus
    /// (0, 270) gives position (960, 810) with size 1920x540.
    /// </summary>
    public void ApplyFlickOperate() {
        var conf = MobileConfigData.config;

        // Re-enabled first because All_BG disables it, and a later change of operate type must
        // bring it back.
        m_TouchOnParent.gameObject.SetActive(true);
        switch(conf.flickOperate) {
            case OperateType.Flick_BG:
                m_TouchOnParent.position = m_CenterPos + (Vector3.up * Screen.height / 4);
                m_TouchOnParent.sizeDelta = new Vector2(Screen.width, Screen.height / 2);
                break;
            case OperateType.BG_Flick:
                m_TouchOnParent.position = m_CenterPos + (Vector3.down * Screen.height / 4);
                m_TouchOnParent.sizeDelta = new Vector2(Screen.width, Screen.height / 2);
                break;
            case OperateType.All_Flick:
                m_TouchOnParent.position = m_CenterPos;
                // Only All_Flick also resizes the touch rect itself; the next pointer-down shrinks
                // it back to m_OriginFlickRange.
                m_TouchOnParent.sizeDelta = m_TouchOnRect.sizeDelta = new Vector2(Screen.width, Screen.height);
                break;
            case OperateType.All_BG:
                m_TouchOnParent.gameObject.SetActive(false);
                break;
        }
    }

    void Update() {
        // While any settings window is open, touches are ignored and the flick state is cleared
        // every frame.
        if(GameMain.Instance.SettingUIMgr.AnyWindowOpen) {
            StateReset();
            return;
        }
        switch(TouchUty.GetTouch()) {
            case TouchUty.TouchInfo.Stationary:
                if(m_TouchStart && !m_FlickStart) {
                    if(m_FlickStartTime > 0f) {
                        m_TouchTimer += Time.deltaTime;

                        if(m_TouchTimer >= m_FlickStartTime) {
                            m_FlickStart = true;
                        }
                    } else {
                        m_FlickStart = true;
                    }
                }
                break;
            case TouchUty.TouchInfo.Moved:
                break;
            // CheckFlick still runs this frame but returns early, because the flags were just
            // cleared.
            case TouchUty.TouchInfo.Ended:
                StateReset();
                break;
        }

        CheckFlick();

        // Stored after CheckFlick, so the next frame's direction check compares against this
        // frame's position.
        m_LastTouchPos = TouchUty.GetTouchPosition();
    }

    /// <summary>
    /// Ends a gesture, keeps the current choice for the next touch and moves the touch rect back to
    /// its parent's origin.
    /// </summary>
    void StateReset() {
        m_FlickOn = false;
        m_FlickStart = false;
        m_TouchStart = false;
        m_SelectReset = true;

        m_lastSelectShortcut = m_NowSelectShortcut;
        m_NowSelectShortcut = null;
        m_TouchTimer = 0.0f;

        m_TouchOnUI.transform.localPosition = Vector3.zero;

        ApplyFlickOperate();
    }

    void CheckFlick() {
        if(!m_FlickOn
            || !m_FlickStart
            || !m_SelectReset)
            return;

        var tPos = TouchUty.GetTouchPosition();
        //フリック開始地点が遠くなっていないか
        if(Vector3.Dot(tPos - m_LastTouchPos, tPos - m_TouchOnRect.position) < 0) {
            return;
        }

        // Item i sits at offsetAngle + i * step degrees, and shortcutList[i] is taken as circle
        // item i, so both must share an order. With 8 items, offset 90 and clockwise, step is -45:
        // item 0 points up, item 1 at 45 and item 2 at 0. A drag to the right scores 1 for item 2,
        // which wins.
        var maxCount = m_ShortcutCircle.listViewer.ItemArray.Length;
        //項目間の角度を求める
        float step = 360.0f / maxCount;
        float nowOfs = m_ShortcutCircle.offsetAngle;
        if(m_ShortcutCircle.isClockwise) {
            step *= -1.0f;
        }

        // Because the comparison is strict, an earlier item wins a tie.
        float dotMax = -1;
        Shortcut near_shortcut = null;
        for(int i = 0; i < maxCount; i++) {
            Vector3 itemVec = Vector3.zero;
            itemVec.x = Mathf.Cos(nowOfs * Mathf.Deg2Rad);
            itemVec.y = Mathf.Sin(nowOfs * Mathf.Deg2Rad);

            Vector3 moveVec = (tPos - m_TouchOnRect.position).normalized;

            var itemDot = Vector3.Dot(itemVec, moveVec);
            if(dotMax < itemDot) {
                dotMax = itemDot;
                near_shortcut = MobileConfigData.config.shortcutList[i];
            }

            nowOfs += step;
        }

        // If the circle has no items, near_shortcut stays null and this line throws.
        if(!near_shortcut.IsNothing) {
            //iOSでセンサーで行った操作に対する
            //フリックによるリセットを抑止
            if(UTY.IsIphoneX()) {
                if(near_shortcut.category == FlickShortcut.Category.Face
                    && MobileConfigData.config.useSensor) {
                    return;
                }
            }

            // The previous shortcut's IsSelect is cleared only when it shares the category with
            // the new one, so flicking back to it later applies it again instead of resetting.
            if(near_shortcut != m_NowSelectShortcut) {
                m_lastSelectShortcut = m_NowSelectShortcut;
                m_NowSelectShortcut = near_shortcut;
                if(m_lastSelectShortcut != null &&
                    m_lastSelectShortcut.category == near_shortcut.category
                    ) {
                    m_lastSelectShortcut.IsSelect = false;
                }
            }
            // Toggle: a selected shortcut is reset and an unselected one applied. For a stamp, the
            // onPostShrink callback clears IsSelect later, so the next flick on it applies again.
            if(near_shortcut.IsSelect) {
                near_shortcut.Reset();
            } else {
                if(near_shortcut.category == Category.Stamp
                    && StampMgr.Instance) {
                    StampMgr.Instance.onPostShrink.Add(() => {
                        near_shortcut.IsSelect = false;
                    }, true);
                }
                near_shortcut.Apply();
            }

            if(!MobileConfigData.config.forceLipSync) {
                // Lip sync turns off while the chosen shortcut stays applied and back on once it
                // is reset, unless forceLipSync is set.
                GameMain.Instance.LipSyncMgr.DoLipSync = !near_shortcut.IsSelect;
            }
        }

        // Disarmed until the pointer re-enters the rect or the gesture resets.
        m_SelectReset = false;
    }

    /// <summary>
    /// True during a press or hold while a touch is still reported.
    /// </summary>
    public bool BeginRangeIn() {
        return (m_FlickStart || m_TouchStart) && TouchUty.GetTouch() != TouchUty.TouchInfo.None;
    }
}
