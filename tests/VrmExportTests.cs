/*
 * Exports a character to VRM and checks the result by parsing the written GLB.
 * ExportManager.Execute returns an object that the tests step frames against until it becomes
 * null, which marks the end of the export. A successful export and a failed write both end that
 * way; the failure must leave no work object and no file behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using VRMExporterCOM3D2;
using Xunit;

public class VrmExportTests
{
	[Fact]
	public void VrmExportOfAMaidWritesAGlbWithTheVrmExtension()
	{
		string save = TestScene.Fresh();
		Maid maid = TestScene.ActiveMaid(TestScene.StartCharacterMgr(), 0);
		string path = Path.Combine(save, "maid.vrm");
		// A swaying ribbon on the head: a spring bone with the exporter's own non-default settings.
		new GameObject("Ribbon_yure_soft_A").transform.SetParent(ExportManager.FindGameObject(maid.body0.m_Bones, "Bip01 Head").transform, false);

		ExportManager export = ExportManager.Execute(maid, path);
		// The export runs across frames, with up to 3000 steps allowed.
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
		// The JSON chunk's length is stored at byte 12, and its data starts at byte 20, after the
		// 12-byte header and the chunk's 8-byte length and type.
		JObject json = JObject.Parse(Encoding.UTF8.GetString(glb, 20, BitConverter.ToInt32(glb, 12)));
		Assert.Contains("VRM", json["extensionsUsed"].Values<string>());
		JToken vrm = json["extensions"]["VRM"];
		Assert.Equal("VRM Title", (string)vrm["meta"]["title"]);
		Assert.Contains("hips", vrm["humanoid"]["humanBones"].Select(x => (string)x["bone"]));
		Assert.Equal(17, vrm["blendShapeMaster"]["blendShapeGroups"].Count());
		Assert.Contains("Bip01 Head", json["nodes"].Select(x => (string)x["name"]));
		Assert.NotEmpty(json["meshes"]);
		// The ribbon's bone group is picked by its comment; its 'stiffiness' and dragForce must be
		// the exporter's non-default 0.32 and 0.6.
		JToken ribbon = vrm["secondaryAnimation"]["boneGroups"].Single(x => (string)x["comment"] == "汎用");
		Assert.Equal(0.32f, (float)ribbon["stiffiness"]);
		Assert.Equal(0.6f, (float)ribbon["dragForce"]);
	}

	[Fact]
	public void VrmExportToAFolderThatIsMissingEndsAndCleansUp()
	{
		string save = TestScene.Fresh();
		Maid maid = TestScene.ActiveMaid(TestScene.StartCharacterMgr(), 0);

		ExportManager export = ExportManager.Execute(maid, Path.Combine(save, "missing", "maid.vrm"));
		for (int i = 0; i < 3000 && export != null; i++)
		{
			EngineHost.Step();
		}
		Assert.True(export == null);
		// No leftover VRM Work Data object remains, so the failed export still cleaned up.
		Assert.Null(GameObject.Find("VRM Work Data"));
		Assert.False(File.Exists(Path.Combine(save, "missing", "maid.vrm")));
	}
}
