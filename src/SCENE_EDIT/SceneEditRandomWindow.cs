/*
 * Shows a panel where each category in EditRandomData gets a toggle button, lets the user switch
 * categories on or off in RandomPresetData, and then runs its random execution. Opening resets the
 * list and starts the CreateView coroutine, which adds one button per frame. While that coroutine
 * runs, the all-on, all-off and execute buttons return at once. The on/off flags live in
 * RandomPresetData.DataDic, and the created buttons are kept in m_categoryDic under the same MPN
 * keys so the bulk handlers can repaint them. Closing stops the coroutine, removes the buttons and
 * saves RandomPresetData.
 */
using System.Collections.Generic;
using UnityEngine;
using rentara;
namespace SCENE_EDIT
{
/// <summary>
/// シーン毎パーツランダムウィンドウクラス
/// </summary>
public class SceneEditRandomWindow : rentara.FadePanelBase
{
#region Define
/// <summary>返すパス: もどる</summary>
private const string ButtonBackFindPath = "Buttons/Back";
/// <summary>返すパス: ボタン表示切替</summary>
private const string ButtonViewFindPath = "Buttons/View";
/// <summary>返すパス: 設定ウィンドウ</summary>
private const string SettingWindowFindPath = "SettingWindow";
/// <summary>返すパス: 設定ウィンドウボタン: 全てON</summary>
private const string ButtonAllEnableFindPath = "SettingWindow/Buttons/AllEnable";
/// <summary>返すパス: 設定ウィンドウボタン: 全てOFF</summary>
private const string ButtonAllDisableFindPath = "SettingWindow/Buttons/AllDisable";
/// <summary>返すパス: 設定ウィンドウボタン: 実行</summary>
private const string ButtonExecuteFindPath = "SettingWindow/Buttons/Execute";
/// <summary>返すパス: 設定ウィンドウ: スクロールビュー</summary>
private const string ScrollViewFindPath = "SettingWindow/ScrollRect";
/// <summary>返すパス: 設定ウィンドウ: スクロールビュー: プレハブ</summary>
private const string CategoryButtonPrefabFindPath = "SettingWindow/ScrollRect/Viewport/Content/CategoryButton";
#endregion
#region SerializeField
/// <summary>ボタン: もどる</summary>
[Header("Path : Buttons/Back")]
[SerializeField]
private UnityEngine.UI.Button m_buttonBack = null;
/// <summary>ボタン: ボタン表示切替</summary>
[Header("Path : Buttons/View")]
[SerializeField]
private UnityEngine.UI.Button m_buttonView = null;
/// <summary>ウィンドウ: 設定ウィンドウ</summary>
[Header("Path : SettingWindow")]
[SerializeField]
private rentara.FadePanel m_settingWindow = null;
/// <summary>ボタン: 全てON</summary>
[Header("Path : SettingWindow/Buttons/AllEnable")]
[SerializeField]
private UnityEngine.UI.Button m_buttonAllEnable = null;
/// <summary>ボタン: 全てOFF</summary>
[Header("Path : SettingWindow/Buttons/AllDisable")]
[SerializeField]
private UnityEngine.UI.Button m_buttonAllDisable = null;
/// <summary>ボタン: 実行</summary>
[Header("Path : SettingWindow/Buttons/Execute")]
[SerializeField]
private UnityEngine.UI.Button m_buttonExecute = null;
/// <summary>ビュー: スクロールビュー</summary>
[Header("Path : SettingWindow/ScrollRect")]
[SerializeField]
private UnityEngine.UI.ScrollRect m_scrollView = null;
/// <summary>プレハブ: スクロールビュー: ボタンプレハブ</summary>
[Header("Path : SettingWindow/ScrollRect/Viewport/Content/CategoryButton")]
[SerializeField]
private SceneEditCategoryButton m_categoryButtonPrefab = null;
#endregion
#region Variable
/// <summary>カテゴリリストビュー生成コルーチン</summary>
private UnityEngine.Coroutine m_createView = null;
/// <summary>表示切替モードフラグ</summary>
bool m_isViewMode = false;
/// <summary>カテゴリ辞書リスト</summary>
private System.Collections.Generic.Dictionary<MPN, SceneEditCategoryButton> m_categoryDic = new System.Collections.Generic.Dictionary<MPN, SceneEditCategoryButton>();
#endregion
#region Accessor
/// <summary>コルーチン関連実行中判定</summary>
private bool IsCoroutineRunning => null != m_createView;
#endregion
#region UnityMethod
/// <summary>
/// 初期化時に呼ばれる関数.
/// コンポーネントの検索やデフォルトの作成を行う
/// 外部呼び出し非推奨
/// </summary>
protected override void Awake()
{
base.Awake();
// ボタンをバインド
this.m_buttonBack.onClick.AddListener(OnClickBack);
this.m_buttonView.onClick.AddListener(OnClickView);
this.m_buttonAllEnable.onClick.AddListener(OnClickAllEnable);
this.m_buttonAllDisable.onClick.AddListener(OnClickAllDisable);
this.m_buttonExecute.onClick.AddListener(OnClickExecute);
}
/// <summary>
/// 開始時に呼ばれる関数 以下の制限有り
/// コンポーネントのオン/オフで呼ばれない可能性がある為、Start関数には初期化処理を書かない
/// </summary>
private void Start()
{
// プレハブは非有効
this.m_categoryButtonPrefab.gameObject.SetActive(false);
}
#endregion
#region Method
// 開始
protected override void OpenInitialize()
{
// 親のメソッドを呼ぶ
base.OpenInitialize();
// コルーチン停止
if(this.IsCoroutineRunning)
{
// The coroutine was started through CoroutineHandler, so it is stopped there. Clearing
// m_createView afterwards is what makes IsCoroutineRunning false again.
CoroutineHandler.StopCoroutine(m_createView);
m_createView = null;
}
// Emptied before the list is rebuilt, because CreateView uses Dictionary.Add, which throws on an
// MPN left over from an earlier open.
m_categoryDic.Clear();
// リストをクリアする
// The prefab is itself a child of the content, so it is kept and only its copies are removed.
this.m_scrollView.content.DestroyFindAllChild((child) => child != this.m_categoryButtonPrefab.transform);
this.m_scrollView.PositionResetH0V0();
// 設定ウィンドウを開く
this.m_settingWindow.Open();
// Opening starts in setting mode with the setting window just opened, so the next press of the
// view button closes it.
m_isViewMode = false;
// 同期
Interactable = true;
// カテゴリリストビュー生成コルーチンをスタートする
m_createView = CoroutineHandler.StartCoroutine(CreateView());
}
/// <summary>
/// クローズが開始された時、最初に呼ばれる関数
/// 外部呼び出し推奨
/// </summary>
protected override void CloseFinalize()
{
// 親のメソッドを呼ぶ
base.CloseFinalize();
// コルーチン停止
if(this.IsCoroutineRunning)
{
CoroutineHandler.StopCoroutine(m_createView);
m_createView = null;
}
m_categoryDic.Clear();
// リストをクリアする
this.m_scrollView.content.DestroyFindAllChild((child) => child != this.m_categoryButtonPrefab.transform);
this.m_scrollView.PositionResetH0V0();
// 設定ウィンドウを閉じる
this.m_settingWindow.Close();
// 同期
Interactable = false;
// The on/off choices edited in this window are written out here, as the panel closes.
RandomPresetData.Save();
}
// カテゴリリストビュー生成コルーチン
private System.Collections.IEnumerator CreateView()
{
// Both stores are loaded before the loop reads DataList and DataDic.
EditRandomData.Load();
RandomPresetData.Load();
// データ数分繰り返す
foreach (var data in EditRandomData.DataList)
{
// インスタンスを取得する
var instance = Instantiate(this.m_categoryButtonPrefab, this.m_scrollView.content);
// ボタン要素をアクティブにする
instance.gameObject.SetActive(true);
instance.Label.text = string.Empty; // 名前非表示
instance.Thumb.texture = SceneEdit.Instance.TextureLoader.LoadTexture(data.IconFileName);
// A category already in the preset keeps its stored flag, drawn at alpha 1 for true and 0.5 for
// false.
if(RandomPresetData.DataDic.ContainsKey(data.Mpn))
{
instance.Button.SetNormalColorAlpha(RandomPresetData.DataDic[data.Mpn] ? 1f : 0.5f);
}
else
{
// A category missing from the preset is added as off. This gives DataDic a key for every listed
// category, so the toggle lambda below can read and flip that key.
RandomPresetData.DataDic.Add(data.Mpn, false); // 初期値: OFF
instance.Button.SetNormalColorAlpha(0.5f);
}
// Each click flips the stored flag and repaints only this button. The lambda captures this
// iteration's data and instance.
instance.Button.onClick.AddListener(() => {
RandomPresetData.DataDic[data.Mpn] = !RandomPresetData.DataDic[data.Mpn];
instance.Button.SetNormalColorAlpha(RandomPresetData.DataDic[data.Mpn] ? 1f : 0.5f);
});
// Dictionary.Add throws if DataList holds the same MPN twice.
m_categoryDic.Add(data.Mpn, instance);
// 1フレーム待つ
yield return null;
}
// コルーチンを無効化する
m_createView = null;
}
/// <summary>
/// もどるボタン押した時の処理
/// </summary>
private void OnClickBack()
{
// メインメニューを開く
SceneEdit.Instance.MainMenuUI.Open();
// 編集メニューを開く
SceneEdit.Instance.EditWindow.Open();
// パーツ選択を閉じる
this.Close();
}
/// <summary>
/// ボタン表示切替ボタン押した時の処理
/// </summary>
private void OnClickView()
{
// The first press closes the setting window and sets this panel's Alpha to 0.5. The second press
// reopens the window and sets Alpha to 1.
if(m_isViewMode)
{
m_settingWindow.Open();
Alpha = 1f;
}
else
{
m_settingWindow.Close();
Alpha = 0.5f;
}
m_isViewMode = !m_isViewMode;
}
/// <summary>
/// 全てONボタン押した時の処理
/// </summary>
private void OnClickAllEnable()
{
// コルーチン実行中だったらメソッドは実行しない
if(this.IsCoroutineRunning)
{ return; }
// The keys are copied into a list first, so values are written through the indexer while iterating
// that copy rather than DataDic's own key collection.
List<MPN> keys = new List<MPN>(RandomPresetData.DataDic.Keys);
foreach(var mpn in keys)
{
RandomPresetData.DataDic[mpn] = true;
// Only categories that got a button in this open are repainted. Preset keys with no listed
// category still have their value changed.
if(m_categoryDic.ContainsKey(mpn))
m_categoryDic[mpn].Button.SetNormalColorAlpha(1f);
}
}
/// <summary>
/// 全てOFFボタン押した時の処理
/// </summary>
private void OnClickAllDisable()
{
// コルーチン実行中だったらメソッドは実行しない
if(this.IsCoroutineRunning)
{ return; }
List<MPN> keys = new List<MPN>(RandomPresetData.DataDic.Keys);
foreach(var mpn in keys)
{
RandomPresetData.DataDic[mpn] = false;
if(m_categoryDic.ContainsKey(mpn))
m_categoryDic[mpn].Button.SetNormalColorAlpha(0.5f);
}
}
/// <summary>
/// 実行ボタン押した時の処理
/// </summary>
private void OnClickExecute()
{
// コルーチン実行中だったらメソッドは実行しない
if(this.IsCoroutineRunning)
{ return; }
// 実行する
RandomPresetData.RandomExec();
}
#endregion
}
}
