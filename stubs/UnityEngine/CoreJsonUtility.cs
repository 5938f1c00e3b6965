// Stands in for the Unity engine's JsonUtility: its field rules over Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	public static class JsonUtility
	{
		// Public fields and [SerializeField] fields of serializable types; no properties, no dictionaries,
		// no references to engine objects.
		private class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				List<Type> chain = new List<Type>();
				for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				{
					chain.Insert(0, t);
				}
				foreach (Type t in chain)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Engine object fields are skipped in this stub; Unity writes them as
						// instance IDs.
						if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Object).IsAssignableFrom(f.FieldType) || !SerializedCopy.IsSerializableType(f.FieldType))
						{
							continue;
						}
						if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
						{
							members.Add(f);
						}
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				return p;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract c = base.CreateObjectContract(objectType);
				if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
				{
					c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
					c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
				}
				if (c.DefaultCreator == null && !objectType.IsAbstract)
				{
					// Like the engine's serializer, a class without a parameterless constructor is made without one.
					bool hasDefault = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
					c.DefaultCreator = () => hasDefault ? Activator.CreateInstance(objectType, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
				}
				return c;
			}
		}

		private static JsonSerializer s_Serializer = JsonSerializer.Create(new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			MaxDepth = 10
		});

		/// <summary>
		/// Unity also has ToJson with only the object, and FromJsonOverwrite; this stub has
		/// neither.
		/// </summary>
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return "";
			}
			StringWriter sw = new StringWriter();
			using (JsonTextWriter writer = new JsonTextWriter(sw))
			{
				writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
				writer.Indentation = 4;
				s_Serializer.Serialize(writer, obj);
			}
			return sw.ToString();
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			}
			try
			{
				return s_Serializer.Deserialize(new StringReader(json), type);
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message);
			}
		}
	}
}
