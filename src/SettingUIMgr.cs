/*
 * Holds the settings windows and initializes them in two stages. Init1st collects every
 * SettingUIWindow on a direct child, caches the CanvasGroup and initializes only the general
 * config; Init2nd initializes the other referenced windows. Each stage is guarded by its own flag,
 * so repeat calls do nothing. AnyWindowOpen reports whether any collected window is active in the
 * hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SettingUIMgr : MonoBehaviour
{
	[SerializeField]
	private BgListViewer m_BgSelectWindow;

	[SerializeField]
	private LiveMaidSelectUI m_MaidSelectWindow;

	[SerializeField]
	private LipSyncConfigUI m_LipsyncConfig;

	[SerializeField]
	private GenericConfigUI m_GengericConfig;

	[SerializeField]
	private CameraConfigUI m_CameraConfig;

	[SerializeField]
	private ShortcutSetUI m_ShortcutSet;

	[SerializeField]
	private LiveConfigUI m_LiveConfig;

	[SerializeField]
	private HelpWindow m_HelpWindow;

	private List<SettingUIWindow> m_SettingUIList = new List<SettingUIWindow>();

	private CanvasGroup m_MyCanvas;

	private bool m_IsInited1st;

	private bool m_IsInited2nd;

	public BgListViewer BgSelectWindow => m_BgSelectWindow;

	public LiveMaidSelectUI MaidSelectWindow => m_MaidSelectWindow;

	public LipSyncConfigUI LipsyncConfig => m_LipsyncConfig;

	public GenericConfigUI GenericConfig => m_GengericConfig;

	public CameraConfigUI CameraConfig => m_CameraConfig;

	public ShortcutSetUI ShortcutSet => m_ShortcutSet;

	public LiveConfigUI LiveConfig => m_LiveConfig;

	public HelpWindow HelpWindow => m_HelpWindow;

	public CanvasGroup MyCanvas => m_MyCanvas;

	public List<SettingUIWindow> SettingUIList => m_SettingUIList;

	public bool AnyWindowOpen => m_SettingUIList.Any((SettingUIWindow window) => window.gameObject.activeInHierarchy);

	public void Init1st()
	{
		if (!m_IsInited1st)
		{
			m_IsInited1st = true;
			// Only direct children are scanned, so deeper windows are not added to SettingUIList.
			for (int i = 0; i < base.transform.childCount; i++)
			{
				Transform child = base.transform.GetChild(i);
				SettingUIWindow window = child.GetComponent<SettingUIWindow>();
				if (window)
				{
					m_SettingUIList.Add(window);
				}
			}
			m_MyCanvas = GetComponent<CanvasGroup>();
			m_GengericConfig.Init();
		}
	}

	public void Init2nd()
	{
		if (!m_IsInited2nd)
		{
			m_IsInited2nd = true;
			m_BgSelectWindow.Init();
			m_MaidSelectWindow.Init();
			m_LipsyncConfig.Init();
			m_CameraConfig.Init();
			m_ShortcutSet.Init();
			m_LiveConfig.Init();
			m_HelpWindow.Init();
		}
	}

	private void OnApplicationQuit()
	{
		// The config is written on quit only if both init stages ran.
		if (m_IsInited1st && m_IsInited2nd)
		{
			MobileConfigData.config.Write();
		}
	}
}
