using System.IO;
using UnityEngine;
using VRMExporterCOM3D2;
using Xunit;

/// <summary>The debug test scene's immediate-mode buttons, pressed through its own OnGUI.</summary>
public class DebugSceneTests
{
	[Fact]
	public void ExportVrmWritesTheFileAttachNeckFollowsTheTrackerAndBgHidesThenShowsTheStage()
	{
		string save = TestScene.Fresh();
		TestScene.StartGameMain();
		TestScene.ActiveMaid(GameMain.Instance.CharacterMgr, 0);

		// What the debug scene holds: its manager with the (inactive) face tracker, and the stage.
		GameObject stage = new GameObject("LiveStage");
		GameObject scene = new GameObject("SceneTest");
		scene.SetActive(false);
		SceneTest sceneTest = scene.AddComponent<SceneTest>();
		sceneTest.m_goFaceTracker = new GameObject("FaceTracker");
		GameObject trackedNeck = new GameObject("Neck");
		GameObject arObjects = new GameObject("ARObjects");
		arObjects.transform.SetParent(sceneTest.m_goFaceTracker.transform, false);
		trackedNeck.transform.SetParent(arObjects.transform, false);
		sceneTest.m_goFaceTracker.SetActive(false);
		scene.SetActive(true);
		EngineHost.Step(120);

		GUI.Press("Export VRM");
		EngineHost.Step();
		Assert.NotNull(Object.FindObjectOfType<ExportManager>());
		for (int i = 0; i < 3000 && Object.FindObjectOfType<ExportManager>() != null; i++)
		{
			EngineHost.Step();
		}
		Assert.True(File.Exists(Path.Combine(save, "_out.vrm")));

		// The neck follows the tracker's Neck, which is found while the tracker is switched off.
		GUI.Press("Attach Neck");
		EngineHost.Step();
		Assert.Equal(1, trackedNeck.transform.childCount);
		Assert.Equal("DummyNeck", trackedNeck.transform.GetChild(0).name);

		GUI.Press("BG");
		EngineHost.Step();
		Assert.False(stage.activeSelf);
		GUI.Press("BG");
		EngineHost.Step();
		Assert.True(stage.activeSelf);
	}
}
