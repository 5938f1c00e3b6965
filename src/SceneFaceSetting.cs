/*
 * Calibrates a tracking offset from the first maid's neck. Loading records the neck's world
 * rotation with its local rotation cleared, and OK stores m_BaseRot's local rotation as
 * MobileConfigData's trackingOffset and writes the config. Back fades out and then loads
 * m_BackSceneName, which starts as SceneMain and can be changed with SetbackSceneName.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class SceneFaceSetting : CMCastScenebase<SceneFaceSetting>
{
[SerializeField]
private Button m_OkButton = null;
[SerializeField]
private Button m_BackButton = null;
private Transform m_BaseRot = null;
private Transform m_CurRot = null;
private Quaternion m_FirstRot;
protected override void Start()
{
base.Start();
m_OkButton.onClick.AddListener(() =>
{
MobileConfigData.config.trackingOffset = m_BaseRot.localRotation;
MobileConfigData.config.Write();
});
m_BackButton.onClick.AddListener(() => FadeOut());
GameObject rotBase = new GameObject("RotInfo");
rotBase.transform.eulerAngles = Vector3.up * 180f;
m_CurRot = new GameObject("CurRot").transform;
m_CurRot.SetParent(rotBase.transform, false);
m_BaseRot = new GameObject("BaseRot").transform;
m_BaseRot.SetParent(m_CurRot, false);
}
protected override void LoadEnd()
{
Maid maid = GameMain.Instance.CharacterMgr.GetMaid(0);
base.LoadEnd();
OvrMobileIK.InitStart();
// The local rotation is zeroed only long enough to read the rest world rotation, then put back, so
// the pose shown is unchanged.
Quaternion neckLocalRot = maid.body0.trsNeck.localRotation;
maid.body0.trsNeck.localRotation = Quaternion.identity;
Quaternion neckRestRot = maid.body0.trsNeck.rotation;
this.m_BaseRot.rotation = neckRestRot;
this.m_FirstRot = neckRestRot;
maid.body0.trsNeck.localRotation = neckLocalRot;
GameMain.Instance.SettingUIMgr.HelpWindow.OpenForFirstTime("初期位置");
}
void Update()
{
Maid maid = GameMain.Instance.CharacterMgr.GetMaid(0);
// m_CurRot follows the neck with the saved offset removed, while its child m_BaseRot is held at
// the rest rotation. The child's local rotation, which OK saves, is therefore the rest rotation
// relative to m_CurRot.
m_CurRot.rotation = maid.body0.trsNeck.rotation * Quaternion.Inverse(MobileConfigData.config.trackingOffset);
m_BaseRot.rotation = m_FirstRot;
}
protected override void FadeOutEnd()
{
SceneManager.LoadScene(m_BackSceneName);
base.FadeOutEnd();
}
void OnDestroy()
{
OvrMobileIK.UninitEnd();
}
private static string m_BackSceneName = "SceneMain";
public static void SetbackSceneName(string scene_name)
{
m_BackSceneName = scene_name;
}
}
