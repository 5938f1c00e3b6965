/*
 * Fills a scroll view with one entry per saved character file, alternating between two prefabs.
 * MaidViewList and MaidDataList stay index-aligned with the created entries. Clicking an entry
 * calls MaidClickAction with character slot 0 and that entry's file data. MaidViewReset clears the
 * content and both lists and restarts the alternation, and each load calls it first so entries are
 * not duplicated.
 */
using System.Collections.Generic;
using rentara;
using UnityEngine;
using UnityEngine.UI;

public class MaidView : MonoBehaviour
{
	[SerializeField] private ScrollRect _maidScrollView;
	[SerializeField] private GameObject _maidPrefabTypeA;
	[SerializeField] private GameObject _maidPrefabTypeB;
	private bool _prefabSwitch;
	[SerializeField] private CanvasGroup _canvasGroup;
	private List<MaidViewContentData> _maidViewList = new List<MaidViewContentData>();
    private List<CharacterMgr.MaidFileData> _maidFileList = new List<CharacterMgr.MaidFileData>();

    public CanvasGroup CanvasGroup
    {
        get
        {
            return _canvasGroup;
        }
    }

    public List<MaidViewContentData> MaidViewList
    {
        get
        {
            return _maidViewList;
        }
    }

    public List<CharacterMgr.MaidFileData> MaidDataList
    {
        get
        {
            return _maidFileList;
        }
    }

    public UnityEngine.Events.UnityAction<Maid, CharacterMgr.MaidFileData> MaidClickAction
    {
        get;
        set;
    }

    void Awake()
	{
		_maidViewList = new List<MaidViewContentData>();
		MaidViewReset();
	}

	public void LoadMaidSaveData()
	{
		MaidViewReset();
		// サムネイル読み込み
		CharacterMgr mgr = GameMain.Instance.CharacterMgr;
		var maidDataList = mgr.MaidFileListLoad();
		foreach (CharacterMgr.MaidFileData data in maidDataList)
		{
			GameObject maidObject;
			// _prefabSwitch is true after a reset, so entries go A, B, A, B; for example, three
			// files give A, B, A.
			if (_prefabSwitch)
			{
				maidObject = Instantiate(_maidPrefabTypeA, _maidScrollView.content);
			}
			else
			{
				maidObject = Instantiate(_maidPrefabTypeB, _maidScrollView.content);
			}
			MaidViewContentData content = maidObject.GetComponent<MaidViewContentData>();
            // イベント登録
            content.MyButton.onClick.AddListener(() => { MaidClickAction.SafeExecute(mgr.GetMaid(0), data); });
            content.NameLabel.text = data.status.m_lastName + " " + data.status.m_firstName;
            content.Thumb.texture = data.preset.texThum;
			_maidViewList.Add(content);
            _prefabSwitch = !_prefabSwitch;

            _maidFileList.Add(data);
        }
	}

	public void MaidViewReset()
	{
		_prefabSwitch = true;
		_maidScrollView.content.DestroyAllChild();
		_maidViewList.Clear();
        _maidFileList.Clear();
    }
}
