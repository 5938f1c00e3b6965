using System.IO;
using UnityEngine;
using VRMExporterCOM3D2;
using Xunit;

/// <summary>The debug test scene's immediate-mode buttons, pressed through its own OnGUI.</summary>
public class DebugSceneTests
{
	[Fact]
	public void ExportVrmWritesTheFileAndBgHidesThenShowsTheStage()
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

		GUI.Press("BG");
		EngineHost.Step();
		Assert.False(stage.activeSelf);
		GUI.Press("BG");
		EngineHost.Step();
		Assert.True(stage.activeSelf);
	}
}
