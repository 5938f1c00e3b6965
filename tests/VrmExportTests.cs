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
}
