using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using VRMExporterCOM3D2;
using Xunit;

public class PluginTests
{
	static string RepoRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "GameData")) || !Directory.Exists(Path.Combine(dir, "Resources")))
		{
			dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\'));
		}
		return dir;
	}

	static string Fresh()
	{
		EngineHost.Reset();
		Application.dataPath = RepoRoot();
		string save = Path.Combine(Path.GetTempPath(), "PluginTests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(save);
		Application.persistentDataPath = save;
		return save;
	}

	/// <summary>
	/// What the character code looks up on GameMain (its thumbnail camera), a character manager
	/// and an active maid loaded over frames.
	/// </summary>
	static Maid LoadedMaid()
	{
		GameUty.Init();
		GameObject main = new GameObject("__GameMain__");
		main.SetActive(false);
		GameObject thum = new GameObject("ThumCamera");
		thum.transform.SetParent(main.transform, false);
		Camera cam = thum.AddComponent<Camera>();
		thum.AddComponent<ThumShot>();
		GameMain gameMain = main.AddComponent<GameMain>();
		typeof(GameMain).GetField("m_objInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, gameMain);
		typeof(GameMain).GetField("m_camThumCamera", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gameMain, cam);
		CharacterMgr mgr = new GameObject("CharacterMgr").AddComponent<CharacterMgr>();
		mgr.Init(gameMain);
		mgr.CharacterAll.transform.SetParent(null, false);

		Maid maid = mgr.AddStockMaid();
		mgr.SetActiveMaid(maid, 0);
		maid.Visible = true;
		for (int i = 0; i < 600 && maid.IsBusy; i++)
		{
			EngineHost.Step();
		}
		return maid;
	}

	[Fact]
	public void VrmExportOfAMaidWritesAGlbWithTheVrmExtension()
	{
		string save = Fresh();
		Maid maid = LoadedMaid();
		string path = Path.Combine(save, "maid.vrm");

		ExportManager export = ExportManager.Execute(maid, path);
		for (int i = 0; i < 3000 && export != null; i++)
		{
			EngineHost.Step();
		}
		Assert.True(export == null);

		// GLB: "glTF", version 2, total length, then the JSON chunk.
		byte[] glb = File.ReadAllBytes(path);
		Assert.Equal(0x46546C67, BitConverter.ToInt32(glb, 0));
		Assert.Equal(2, BitConverter.ToInt32(glb, 4));
		Assert.Equal(glb.Length, BitConverter.ToInt32(glb, 8));
		JObject json = JObject.Parse(Encoding.UTF8.GetString(glb, 20, BitConverter.ToInt32(glb, 12)));
		Assert.Contains("VRM", json["extensionsUsed"].Values<string>());
		JToken vrm = json["extensions"]["VRM"];
		Assert.Equal("VRM Title", (string)vrm["meta"]["title"]);
		Assert.Contains("hips", vrm["humanoid"]["humanBones"].Select(x => (string)x["bone"]));
		Assert.Equal(17, vrm["blendShapeMaster"]["blendShapeGroups"].Count());
		Assert.Contains("Bip01 Head", json["nodes"].Select(x => (string)x["name"]));
		Assert.NotEmpty(json["meshes"]);
	}

	public class TweenReceiver : MonoBehaviour
	{
		public float last = -1f;
		public int updates;
		public bool completed;
		public float valueAtComplete = -1f;

		void OnValue(float value)
		{
			last = value;
			updates++;
		}

		void OnDone()
		{
			completed = true;
			valueAtComplete = last;
		}
	}

	[Fact]
	public void ValueToSendsEachFrameAndCallsCompleteAtTheEnd()
	{
		Fresh();
		var go = new GameObject("tween");
		var receiver = go.AddComponent<TweenReceiver>();
		iTween.ValueTo(go, iTween.Hash("from", 0, "to", 1.0, "time", 0.5, "easetype", iTween.EaseType.linear, "onUpdate", "OnValue", "onComplete", "OnDone"));

		EngineHost.Step(15);
		Assert.False(receiver.completed);
		Assert.InRange(receiver.last, 0.2f, 0.8f);

		EngineHost.Step(20);
		Assert.True(receiver.completed);
		Assert.Equal(1f, receiver.valueAtComplete);
		Assert.Null(go.GetComponent<iTween>());
	}

	[Fact]
	public void OrbitCameraStaysAtDistanceFromTargetWithinTheLimits()
	{
		Fresh();
		var target = new GameObject("target");
		target.transform.position = new Vector3(1f, 2f, 3f);
		var camera = new GameObject("camera").AddComponent<UltimateOrbitCamera>();
		camera.target = target.transform;
		camera.distance = 4f;
		camera.SetAroundAngle(new Vector2(90f, 120f));
		EngineHost.Step();

		// Up and down is held at yMaxLimit; the camera looks at the target from 4 away.
		Assert.Equal(camera.yMaxLimit, camera.GetAroundAngle().y, 3);
		Assert.Equal(4f, Vector3.Distance(camera.transform.position, target.transform.position), 3);
		Vector3 toTarget = (target.transform.position - camera.transform.position).normalized;
		Assert.True(Vector3.Dot(toTarget, camera.transform.forward) > 0.999f);
	}
}
