using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EngineTests
{
	// Scripts that record the messages they receive.
	public class Recorder : MonoBehaviour
	{
		public static List<string> s_Log = new List<string>();
		public string m_Tag = "";

		void Awake() { s_Log.Add(m_Tag + "Awake"); }
		void OnEnable() { s_Log.Add(m_Tag + "OnEnable"); }
		void Start() { s_Log.Add(m_Tag + "Start"); }
		void Update() { s_Log.Add(m_Tag + "Update"); }
		void OnDisable() { s_Log.Add(m_Tag + "OnDisable"); }
		void OnDestroy() { s_Log.Add(m_Tag + "OnDestroy"); }
	}

	public class SelfDestroyer : MonoBehaviour
	{
		public bool m_AliveInLateUpdate;

		void Update() { Destroy(gameObject); }
		void LateUpdate() { m_AliveInLateUpdate = this != null && gameObject != null; }
	}

	public class Waiter : MonoBehaviour
	{
		public int m_DoneFrame = -1;
		public List<string> m_Steps = new List<string>();

		public IEnumerator Run()
		{
			yield return Inner();
			m_Steps.Add("inner done " + Time.frameCount);
			yield return StartCoroutine(Child());
			m_Steps.Add("child done");
			m_DoneFrame = Time.frameCount;
		}

		IEnumerator Inner()
		{
			yield return null;
			yield return new WaitForSeconds(0.5f);
		}

		IEnumerator Child()
		{
			yield return new WaitUntil(() => Time.frameCount >= 40);
		}
	}

	public class Linked : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_Target;
		public int m_Count;
		public bool m_Awoken;

		public GameObject Target { get { return m_Target; } }

		void Awake() { m_Awoken = true; }
	}

	[Serializable]
	public class Saved : ISerializationCallbackReceiver
	{
		[SerializeField]
		private int m_nHidden = 1;
		private int m_nSkipped = 2;
		public Vector3 m_Pos;
		public List<string> m_Names = new List<string>();
		public int Property { get { return m_nHidden; } set { m_nHidden = value; } }
		public int Skipped { get { return m_nSkipped; } set { m_nSkipped = value; } }
		[NonSerialized]
		public int m_nAfter;

		public void OnBeforeSerialize() { }
		public void OnAfterDeserialize() { m_nAfter++; }
	}

	public EngineTests()
	{
		EngineHost.Reset();
		Recorder.s_Log.Clear();
	}

	[Fact]
	public void HierarchyKeepsWorldOrLocalPose()
	{
		GameObject parent = new GameObject("Parent");
		parent.transform.position = new Vector3(1f, 2f, 3f);
		parent.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		parent.transform.localScale = new Vector3(2f, 2f, 2f);
		GameObject child = new GameObject("Child");
		child.transform.SetParent(parent.transform, false);
		child.transform.localPosition = new Vector3(1f, 0f, 0f);

		Assert.True(new Vector3(1f, 2f, 1f) == child.transform.position);
		Assert.True(new Vector3(1f, 0f, 0f) == parent.transform.InverseTransformPoint(child.transform.position));
		Assert.True(new Vector3(0f, 0f, -1f) == child.transform.right);
		Assert.Same(child.transform, parent.transform.Find("Child"));

		child.transform.SetParent(null, true);
		Assert.True(new Vector3(1f, 2f, 1f) == child.transform.localPosition);
		Assert.True(new Vector3(2f, 2f, 2f) == child.transform.localScale);
		Assert.Equal(0, parent.transform.childCount);
	}

	[Fact]
	public void MessagesFollowActivationAndDestroy()
	{
		GameObject parent = new GameObject("Parent");
		parent.SetActive(false);
		GameObject go = new GameObject("Go");
		go.transform.SetParent(parent.transform);
		go.AddComponent<Recorder>();
		Assert.Empty(Recorder.s_Log);

		parent.SetActive(true);
		EngineHost.Step();
		go.SetActive(false);
		go.SetActive(true);
		Object.Destroy(go);
		Assert.NotNull(go.GetComponent<Recorder>());
		EngineHost.Step();

		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "OnDisable", "OnEnable", "Update", "OnDisable", "OnDestroy" }, Recorder.s_Log);
	}

	[Fact]
	public void DestroyWaitsForTheEndOfTheFrame()
	{
		GameObject go = new GameObject("Doomed");
		SelfDestroyer script = go.AddComponent<SelfDestroyer>();
		EngineHost.Step();

		Assert.True(script.m_AliveInLateUpdate);
		Assert.True(go == null);
		Assert.False(script);
		Assert.Null(GameObject.Find("Doomed"));
	}

	[Fact]
	public void CoroutineRunsNestedAndWaits()
	{
		Waiter w = new GameObject("Waiter").AddComponent<Waiter>();
		w.StartCoroutine(w.Run());

		// yield null ends at frame 1, then half a second of 1/60 s frames ends at frame 31.
		EngineHost.Step(30);
		Assert.Empty(w.m_Steps);
		EngineHost.Step();
		Assert.Equal("inner done 31", w.m_Steps[0]);
		EngineHost.Step(8);
		Assert.Equal(-1, w.m_DoneFrame);
		EngineHost.Step();
		Assert.Equal(40, w.m_DoneFrame);
	}

	[Fact]
	public void LoadSceneReplacesAllButDontDestroyOnLoad()
	{
		GameObject kept = new GameObject("Kept");
		Object.DontDestroyOnLoad(kept);
		GameObject lost = new GameObject("Lost");
		List<string> loaded = new List<string>();
		// What the loaded scene holds is put there by its host.
		SceneManager.sceneLoaded += (s, mode) =>
		{
			loaded.Add(s.name);
			new GameObject("Built");
		};

		SceneManager.LoadScene("SceneNext");
		Assert.False(SceneManager.GetSceneByName("SceneNext").isLoaded);
		Assert.True(lost != null);
		EngineHost.Step();

		Assert.Equal(new[] { "SceneNext" }, loaded);
		Assert.True(lost == null);
		Assert.True(kept != null);
		Assert.Equal("SceneNext", SceneManager.GetActiveScene().name);
		Assert.Equal("Built", SceneManager.GetActiveScene().GetRootGameObjects()[0].name);
	}

	[Fact]
	public void JsonUtilityKeepsSerializedFieldsOnly()
	{
		Saved s = new Saved();
		s.Property = 7;
		s.Skipped = 9;
		s.m_Pos = new Vector3(1f, 2f, 3f);
		s.m_Names.Add("a");

		string json = JsonUtility.ToJson(s);
		Assert.Equal("{\"m_nHidden\":7,\"m_Pos\":{\"x\":1.0,\"y\":2.0,\"z\":3.0},\"m_Names\":[\"a\"]}", json);

		Saved back = JsonUtility.FromJson<Saved>(json);
		Assert.Equal(7, back.Property);
		Assert.Equal(2, back.Skipped);
		Assert.Equal(new[] { "a" }, back.m_Names);
		Assert.Equal(1, back.m_nAfter);
	}

	[Fact]
	public void PrefabLoadsAsTemplateAndInstantiatesWithLinks()
	{
		string root = Path.Combine(Path.GetTempPath(), "engine_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(root, "Resources", "UI"));
		File.WriteAllText(Path.Combine(root, "Resources", "UI", "Panel.prefab"),
			"# a panel\n" +
			"Panel\n" +
			"  +EngineTests+Linked m_Target=@Body/Label m_Count=3\n" +
			"  Body\n" +
			"    Label (inactive)\n");
		Application.dataPath = root;

		GameObject template = Resources.Load<GameObject>("UI/Panel");
		Assert.False(template.GetComponent<Linked>().m_Awoken);
		GameObject copy = Object.Instantiate(template);
		Linked linked = copy.GetComponent<Linked>();

		Assert.Equal("Panel(Clone)", copy.name);
		Assert.True(linked.m_Awoken);
		Assert.Equal(3, linked.m_Count);
		Assert.Same(copy.transform.Find("Body/Label").gameObject, linked.Target);
		Assert.False(linked.Target.activeSelf);
		Assert.Same(template, Resources.Load("UI/Panel"));
		Assert.Null(GameObject.Find("Panel"));
	}
}
