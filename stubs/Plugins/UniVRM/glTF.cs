// Stands in for UniGLTF (UniVRM's glTF 2.0 model and binary .glb writer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UniGLTF
{
	public class glTFAssets
	{
		public string version = "2.0";
	}

	public class glTFBuffer
	{
		public int byteLength;
	}

	public class glTFBufferView
	{
		public int buffer;
		public int byteOffset;
		public int byteLength;
		public int? target;
	}

	public class glTFAccessor
	{
		public int bufferView;
		public string type;
		public int componentType;
		public int count;
		public float[] max;
		public float[] min;
	}

	public class glTFNode
	{
		public string name;
		public List<int> children;
		public float[] translation;
		public float[] rotation;
		public float[] scale;
		public int? mesh;
		public int? skin;
	}

	public class glTFPrimitive
	{
		public Dictionary<string, int> attributes = new Dictionary<string, int>();
		public int? indices;
		public int? material;
		public List<Dictionary<string, int>> targets;
	}

	public class glTFMesh
	{
		public string name;
		public List<glTFPrimitive> primitives = new List<glTFPrimitive>();
		public JObject extras;
	}

	public class glTFSkin
	{
		public int inverseBindMatrices;
		public int[] joints;
		public int? skeleton;
	}

	public class glTFPbrMetallicRoughness
	{
		public float[] baseColorFactor = { 1f, 1f, 1f, 1f };
		public float metallicFactor = 0f;
	}

	/// <summary>
	/// This stub's material holds only a name and the PBR base color and metallic factor, unlike
	/// UniGLTF's, which also carries textures, emissive factor, alpha mode and double-sidedness.
	/// </summary>
	public class glTFMaterial
	{
		public string name;
		public glTFPbrMetallicRoughness pbrMetallicRoughness = new glTFPbrMetallicRoughness();
	}

	public class glTFScene
	{
		public List<int> nodes = new List<int>();
	}

	public class glTF
	{
		public glTFAssets asset = new glTFAssets();
		public List<glTFBuffer> buffers = new List<glTFBuffer>();
		public List<glTFBufferView> bufferViews = new List<glTFBufferView>();
		public List<glTFAccessor> accessors = new List<glTFAccessor>();
		public List<glTFNode> nodes = new List<glTFNode>();
		public List<glTFMesh> meshes = new List<glTFMesh>();
		public List<glTFSkin> skins = new List<glTFSkin>();
		public List<glTFMaterial> materials = new List<glTFMaterial>();
		public List<glTFScene> scenes = new List<glTFScene>();
		public int scene;
		public List<string> extensionsUsed = new List<string>();
		public JObject extensions = new JObject();

		// Empty arrays are not allowed in the file: those lists are left out instead.
		public bool ShouldSerializemeshes()
		{
			return meshes.Count > 0;
		}

		public bool ShouldSerializeskins()
		{
			return skins.Count > 0;
		}

		public bool ShouldSerializematerials()
		{
			return materials.Count > 0;
		}

		public bool ShouldSerializeaccessors()
		{
			return accessors.Count > 0;
		}

		public bool ShouldSerializebufferViews()
		{
			return bufferViews.Count > 0;
		}

		// The one binary buffer the accessors point into (the GLB's BIN chunk).
		[JsonIgnore]
		public MemoryStream Body = new MemoryStream();

		const int ARRAY_BUFFER = 34962;
		const int ELEMENT_ARRAY_BUFFER = 34963;
		const int FLOAT = 5126;

		/// <summary>
		/// Appends floats (in groups of the type's width) to the buffer and returns the accessor index.
		/// </summary>
		public int AddAccessor(float[] values, string type, bool withBounds = false, bool vertexAttribute = true)
		{
			int width = type == "SCALAR" ? 1 : type == "VEC2" ? 2 : type == "VEC3" ? 3 : type == "VEC4" ? 4 : 16;
			var bytes = new byte[values.Length * 4];
			Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
			var accessor = new glTFAccessor { bufferView = AddView(bytes, vertexAttribute ? ARRAY_BUFFER : (int?)null), type = type, componentType = FLOAT, count = values.Length / width };
			if (withBounds && accessor.count > 0)
			{
				accessor.min = new float[width];
				accessor.max = new float[width];
				for (int c = 0; c < width; c++)
				{
					accessor.min[c] = float.MaxValue;
					accessor.max[c] = float.MinValue;
				}
				for (int i = 0; i < values.Length; i++)
				{
					accessor.min[i % width] = Math.Min(accessor.min[i % width], values[i]);
					accessor.max[i % width] = Math.Max(accessor.max[i % width], values[i]);
				}
			}
			accessors.Add(accessor);
			return accessors.Count - 1;
		}

		/// <summary>
		/// Appends unsigned 32-bit indices (componentType 5125) or unsigned 16-bit joints (5123, VEC4).
		/// </summary>
		public int AddAccessor(int[] values, string type, bool indices)
		{
			byte[] bytes;
			int componentType;
			if (indices)
			{
				bytes = new byte[values.Length * 4];
				Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
				componentType = 5125;
			}
			else
			{
				bytes = new byte[values.Length * 2];
				for (int i = 0; i < values.Length; i++)
				{
					BitConverter.GetBytes((ushort)values[i]).CopyTo(bytes, i * 2);
				}
				componentType = 5123;
			}
			int width = type == "SCALAR" ? 1 : 4;
			accessors.Add(new glTFAccessor { bufferView = AddView(bytes, indices ? ELEMENT_ARRAY_BUFFER : ARRAY_BUFFER), type = type, componentType = componentType, count = values.Length / width });
			return accessors.Count - 1;
		}

		int AddView(byte[] bytes, int? target)
		{
			// Views start on 4-byte boundaries as the format requires.
			while (Body.Length % 4 != 0)
			{
				Body.WriteByte(0);
			}
			var view = new glTFBufferView { buffer = 0, byteOffset = (int)Body.Length, byteLength = bytes.Length, target = target };
			Body.Write(bytes, 0, bytes.Length);
			bufferViews.Add(view);
			return bufferViews.Count - 1;
		}

		public string ToJson()
		{
			buffers.Clear();
			buffers.Add(new glTFBuffer { byteLength = (int)Body.Length });
			return JsonConvert.SerializeObject(this, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
		}

		/// <summary>
		/// The binary glTF: 12-byte header, JSON chunk padded with spaces, BIN chunk padded with zeros.
		/// </summary>
		public byte[] ToGlbBytes()
		{
			var json = Encoding.UTF8.GetBytes(ToJson());
			int jsonLength = (json.Length + 3) & ~3;
			var bin = Body.ToArray();
			int binLength = (bin.Length + 3) & ~3;
			using (var ms = new MemoryStream())
			using (var w = new BinaryWriter(ms))
			{
				w.Write(0x46546C67); // "glTF"
				w.Write(2);
				w.Write(12 + 8 + jsonLength + 8 + binLength);
				w.Write(jsonLength);
				w.Write(0x4E4F534A); // "JSON"
				w.Write(json);
				for (int i = json.Length; i < jsonLength; i++)
				{
					w.Write((byte)' ');
				}
				w.Write(binLength);
				w.Write(0x004E4942); // "BIN\0"
				w.Write(bin);
				for (int i = bin.Length; i < binLength; i++)
				{
					w.Write((byte)0);
				}
				w.Flush();
				return ms.ToArray();
			}
		}
	}
}
