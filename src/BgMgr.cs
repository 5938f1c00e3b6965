/*
 * Loads, swaps and tears down one background under a child object named "BG", either as an
 * instantiated 3D prefab or as a texture on a 2D RawImage, and attaches extra named prefabs to it.
 * Init must run before anything else, since every change path uses the parent and the RawImage it
 * finds. Each ChangeBg variant runs the same teardown before loading: stop the follow coroutine,
 * reset the parent transform, destroy attachments and the old background, and save the
 * desktop-screen placement. Prefabs come from asset bundles, which are cached by file name and
 * unloaded only in OnDestroy, or from Resources. In VR, a desktop screen's placement is stored per
 * background name in a shared settings dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UObject = UnityEngine.Object;
using Color = UnityEngine.Color;
using Rect = UnityEngine.Rect;

public class BgMgr : MonoBehaviour
{
	/// <summary>
	/// The "BG" child found by Init. It holds the background, is the fallback parent for
	/// attachments when no 3D background exists, and is what SetPos and SetRot move.
	/// </summary>
	GameObject m_goParent = null;
	/// <summary>
	/// The instantiated 3D background. It is null when there is none or when a 2D texture
	/// background is shown.
	/// </summary>
	GameObject m_goBg = null;
	RawImage _bg2dThumb = null;
	Canvas _bg2dCanvas = null;
	/// <summary>
	/// The VR desktop screen instance. A non-null value is what isShowDesktopScreen reports as
	/// shown.
	/// </summary>
	GameObject desktop_screen_ = null;

	/// <summary>
	/// Pairs a loaded bundle with the object picked from it, so the object can be reused from the
	/// cache and the bundle unloaded later.
	/// </summary>
	struct AssetBundleObj
	{
		public AssetBundle ab;
		public UObject obj;
	}

	/// <summary>
	/// Keyed by lowercase name plus ".asset_bg". Entries survive background changes, so a second
	/// request for the same name returns the cached object without reading the file again.
	/// </summary>
	private Dictionary<string, AssetBundleObj> asset_bundle_dic = new Dictionary<string, AssetBundleObj>();
	/// <summary>
	/// Name of the loaded prefab or texture file, or empty when nothing loaded. It is the key for
	/// the stored desktop-screen placement.
	/// </summary>
	string m_strBGName = string.Empty;

	/// <summary>
	/// Attachments by the name given when added. Names are unique, and DelPrefabFromBgAll empties
	/// the dictionary on every background change.
	/// </summary>
	Dictionary<string, GameObject> m_dicAttachObj = new Dictionary<string, GameObject>();

	public GameObject Parent { get { return m_goParent; } }
	public GameObject BgObject { get { return m_goBg; } }
	public RawImage Bg2DThumb { get { return _bg2dThumb; } }
	public Canvas Bg2DCanvas { get { return _bg2dCanvas; } }

	void Awake()
	{
	}

	public void Init()
	{
		m_goParent = UTY.GetChildObject(this.gameObject, "BG");
		NDebug.Assert(m_goParent != null, "__GameMain__/BG が見つかりません");

		GameObject goBG2DThumb = UTY.GetChildObject(m_goParent, "Canvas2DBG/BG-Texture");
		_bg2dCanvas = EvretecUtility.GetChildObject<Canvas>(m_goParent, "Canvas2DBG");
		NDebug.Assert(goBG2DThumb != null, "__GameMain__/BG/Canvas2DBG/BG-Texture が見つかりません");
		_bg2dThumb =goBG2DThumb.GetComponent<RawImage>();
		if (_bg2dThumb == null)
		{
			_bg2dThumb = goBG2DThumb.AddComponent<RawImage>();
		}
		// Starts hidden and blank, with the full texture shown (UV 0..1). raycastTarget is off so
		// the image does not take UI pointer hits.
		_bg2dThumb.texture = null;
		_bg2dThumb.color = Color.white;
		_bg2dThumb.material = null;
		_bg2dThumb.raycastTarget = false;
		_bg2dThumb.uvRect = new Rect(0f, 0f, 1f, 1f);
		_bg2dThumb.enabled = false;

	}

	public void OnDestroy()
	{
		// Unload(true) also frees the assets loaded from each bundle, so the cache is cleared
		// rather than left pointing at them.
		foreach (var v in asset_bundle_dic)
		{
			v.Value.ab.Unload(true);
		}
		asset_bundle_dic.Clear();
	}

	/// <summary>
	/// A null or empty name only clears the background. Lookup order for "Room": bundle
	/// "room.asset_bg", then Resources "BG/Room", then "BG/2_0/Room".
	/// </summary>
	public void ChangeBg(string f_strPrefubName)
	{
		// The coroutine moves an attachment every frame, and that attachment is about to be
		// destroyed.
		StopCoroutine("CoWaitMovePrefabToChara");

		// The new background starts at the world origin with no rotation.
		SetPos(Vector3.zero);
		SetRot(Vector3.zero);
		DelPrefabFromBgAll();

		if (m_goBg != null)
		{
			GameObject.Destroy(m_goBg);
			m_goBg = null;
			// This runs before m_strBGName is cleared, so the screen placement is saved under the
			// outgoing background's name.
			SaveOvrDDPos(true);
		}

		// Any 2D background is cleared too, so only one kind shows at a time.
		_bg2dThumb.texture = null;
		_bg2dThumb.enabled = false;

		m_strBGName = string.Empty;

		if (!string.IsNullOrEmpty(f_strPrefubName))
		{
			UObject objPrefub = CreateAssetBundle(f_strPrefubName);

			if (objPrefub == null)
			{
				objPrefub = Resources.Load("BG/" + f_strPrefubName);
				if (objPrefub == null)
				{
					objPrefub = Resources.Load("BG/2_0/" + f_strPrefubName);
				}
			}

			if (objPrefub != null)
			{
				m_strBGName = f_strPrefubName;

				m_goBg = UObject.Instantiate(objPrefub) as GameObject;

				MeshRenderer[] amr = m_goBg.GetComponentsInChildren<MeshRenderer>();
				for (int i = 0; i < amr.Length; i++)
				{
					if (amr[i] != null)
					{
						// Shadow casting is turned off on every MeshRenderer whose object name
						// lacks "castshadow" in any letter case. For example, "Wall_CastShadow"
						// keeps its setting and "Wall" loses it.
						if (amr[i].gameObject.name.ToLower().IndexOf("castshadow") < 0)
						{
							amr[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
						}
					}
				}
				// With false, the prefab keeps its own local transform relative to BG.
				m_goBg.transform.SetParent(m_goParent.transform, false);

				if (GameMain.Instance.VRMode && Application.isPlaying)
				{
					// VR collision object. It first tries "<name>_hit" from BG_Hit or a bundle; if
					// that fails, it tries "<name>_Hit" and then "<name>_hit" as named
					// attachments. The AddHitToBg result is not tracked in m_dicAttachObj; it is
					// destroyed with the background.
					if (AddHitToBg(f_strPrefubName + "_hit") == null)
					{
						if (AddPrefabToBg((f_strPrefubName + "_Hit"), f_strPrefubName + "_Hit", null, Vector3.zero, Vector3.zero) == null)
						{
							AddPrefabToBg((f_strPrefubName + "_hit"), f_strPrefubName + "_hit", null, Vector3.zero, Vector3.zero);
						}
					}
				}


				// VR表示
				ShowOvrDD(false);
			}
			else
			{
				Debug.LogError("BGプレハブが見つかりませんでした。BG/" + f_strPrefubName);
			}
		}
		// Frees assets left unreferenced by the destroyed background. This also runs when the name
		// is empty.
		Resources.UnloadUnusedAssets();
	}

	public void ChangeBgMyRoom(string guid)
	{ 
		// Same teardown as ChangeBg, leaving the background name empty.
		StopCoroutine("CoWaitMovePrefabToChara");

		SetPos(Vector3.zero);
		SetRot(Vector3.zero);
		DelPrefabFromBgAll();

		if (m_goBg != null)
		{
			GameObject.Destroy(m_goBg);
			m_goBg = null;
			SaveOvrDDPos(true);
		}

		_bg2dThumb.texture = null;
		_bg2dThumb.enabled = false;

		m_strBGName = string.Empty;

		if (!string.IsNullOrEmpty(guid))
		{
		}
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// A load exception is logged and treated like a missing texture. On success the file name
	/// becomes the background name and the RawImage is shown; m_goBg stays null, so attachments go
	/// under the parent.
	/// </summary>
	public void ChangeBg2D(string texFileName)
	{
		StopCoroutine("CoWaitMovePrefabToChara");

		SetPos(Vector3.zero);
		SetRot(Vector3.zero);
		DelPrefabFromBgAll();

		if (m_goBg != null)
		{
			GameObject.Destroy(m_goBg);
			m_goBg = null;
			SaveOvrDDPos(true);
		}

		_bg2dThumb.texture = null;
		_bg2dThumb.enabled = false;

		m_strBGName = string.Empty;

		if (!string.IsNullOrEmpty(texFileName))
		{
			Texture2D createdTex = null;
			try
			{
				createdTex = ImportCM.CreateTexture(texFileName);
			}
			catch (Exception exception)
			{
				Debug.LogErrorFormat("テクスチャの読み込みでエラーが発生しました。file name:{0}\n{1}", texFileName, exception.Message);
			}

			if (createdTex != null)
			{
				m_strBGName = texFileName;

				_bg2dThumb.texture = createdTex;

				_bg2dThumb.enabled = true;
			}
			else
			{
				Debug.LogErrorFormat("テクスチャが見つかりませんでした。file name:{0}", texFileName);
			}
		}
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Returns null when the name is not listed in GameUty.BgFiles. A listed bundle is read and
	/// loaded once; later calls return the cached object.
	/// </summary>
	public GameObject CreateAssetBundle(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}

		// Lowercased so that "Room" and "room" share one cache entry and one file.
		name = name.ToLower();
		bool existFlg = false;
		string fileName = string.Empty;
		AFileSystemBase fileSys = null;
		if (GameUty.BgFiles != null && GameUty.BgFiles.ContainsKey(name + ".asset_bg"))
		{
			existFlg = true;
			fileName = name + ".asset_bg";
			fileSys = GameUty.BgFiles[name + ".asset_bg"];
		}

		UObject obResult = null;

		if (existFlg && !string.IsNullOrEmpty(fileName))
		{
			if (!asset_bundle_dic.ContainsKey(fileName))
			{
				using (AFileBase afb = fileSys.FileOpen(fileName))
				{
					// 背景アセットバンドルデータの取り出し
					byte[] data = afb.ReadAll();
					AssetBundle myLoadedAssetBundle = AssetBundle.LoadFromMemory(data);



					AssetBundleObj abo = new AssetBundleObj();

					// The bundle's main asset is preferred; otherwise the first GameObject it
					// holds is used.
					if (myLoadedAssetBundle.mainAsset != null)
					{
						abo.obj = myLoadedAssetBundle.mainAsset;
					}
					else
					{
						abo.obj = myLoadedAssetBundle.LoadAllAssets<GameObject>()[0];
					}

					abo.ab = myLoadedAssetBundle;

					asset_bundle_dic.Add(fileName, abo);



					obResult = abo.obj;


					// シェーダーデータの取得

					string shaderName = name + ".asset_bg_shader";
					AFileSystemBase shaderFileSys = null;

					
					
					// The optional shader file is looked up in the general file system, not in
					// BgFiles.
					if (GameUty.FileSystem.IsExistentFile(shaderName))
					{
						shaderFileSys = GameUty.FileSystem;
					}

					if(shaderFileSys != null)
					{
						byte[] shaderData = null;
						using (AFileBase afb2 = shaderFileSys.FileOpen(shaderName))
						{
							shaderData = afb2.ReadAll();
						}

						if (shaderData != null)
						{
							// Shaders are set on the bundle's prefab asset itself, so every
							// instance and later cached return carries them. This happens only on
							// first load.
							LoadAssetBgShaderData(obResult as GameObject, shaderData);
						}
					}
				}
			}
			else
			{
				obResult = asset_bundle_dic[fileName].obj;
			}
		}

		// The `as` cast yields null when the chosen asset is not a GameObject.
		return obResult == null ? null : obResult as GameObject;
	}

	/// <summary>
	/// Expected layout: Int32, Int16 shader count and that many names, then Int16 renderer count,
	/// each with a name, an Int16 material count and that many Int32 shader indices. Example:
	/// shaders [A, B] and "Floor" with [1, 0] give Floor's first non-null material B and its second
	/// A.
	/// </summary>
	private void LoadAssetBgShaderData(GameObject bgObject, byte[] binary)
	{
		// バイナリ情報がない場合はそのままreturn
		if (binary == null || binary.Length <= 0) return;

		using (MemoryStream ms = new MemoryStream(binary))
		{
			using (BinaryReader br = new BinaryReader(ms))
			{
				// バージョンの読み込み
				int version = br.ReadInt32();

				// Shaderの一覧を作成
				List<Shader> shaderList = new List<Shader>();

				Dictionary<string, List<int>> materialShaderIndexDic = new Dictionary<string, List<int>>();

				int listSize = br.ReadInt16();
				for (int i = 0; i < listSize; ++i)
				{
					string shaderName = br.ReadString();
					Shader shader = Shader.Find(shaderName);

					// A shader that cannot be found keeps its slot as null, so the later indices in
					// the file still point where written; its materials keep their own shader.
					if (shader == null)
					{
						Debug.LogError("shader名[" + shaderName + "]からshaderを特定できませんでした");
					}
					shaderList.Add(shader);
				}

				listSize = br.ReadInt16();
				for (int stepMeshRender = 0; stepMeshRender < listSize; ++stepMeshRender)
				{
					string meshRendererName = br.ReadString();
					List<int> shaderIndexList = new List<int>();
					int sharedMaterialLength = br.ReadInt16();
					for (int step = 0; step < sharedMaterialLength; step++)
					{
						shaderIndexList.Add(br.ReadInt32());
					}
					// Dictionary.Add throws if the file lists the same renderer name twice.
					materialShaderIndexDic.Add(meshRendererName, shaderIndexList);
				}

				// BG以下のMeshRendererを設定していく
				Renderer[] renderers = bgObject.GetComponentsInChildren<Renderer>(true);

				foreach (Renderer renderer in renderers)
				{
					// Rendererの名前を取得しDicのキー値で取得しておく															
					List<int> shaderIndexList = materialShaderIndexDic[renderer.gameObject.name];


					// i advances only past non-null materials, so the file's index list counts
					// non-null materials in order.
					int i = 0;
					// 同一オブジェクト内の複数マテリアルの対応としてインデックスで管理
					foreach (var material in renderer.sharedMaterials)
					{
						if (material == null)
						{
							continue;
						}

						int shaderIndex = shaderIndexList[i];
						if (shaderList[shaderIndex] != null)
						{
							// These are shared materials, so the shader change reaches every
							// renderer using the same material.
							material.shader = shaderList[shaderIndex];
						}

						// インデックスを加算
						i++;
					}
				}
			}
		}
	}

	public void SetPos(Vector3 f_vWorldPos)
	{
		// World position. The background and attachments under it move with the parent.
		m_goParent.transform.position = f_vWorldPos;
	}

	public void SetRot(Vector3 f_vWorldRot)
	{
		m_goParent.transform.rotation = Quaternion.Euler(f_vWorldRot);
	}

	public void DeleteBg()
	{
		// Both calls only tear down; the second finds nothing left but runs the teardown steps
		// again.
		ChangeBg(null);
		ChangeBg2D(null);
	}

	public string GetBGName()
	{
		return m_strBGName;
	}

	/// <summary>
	/// Unlike ChangeBg, Resources "BG_Hit/" is tried before the bundle. The instance is named after
	/// the source and parented under the background, or under the parent when there is none.
	/// </summary>
	public GameObject AddHitToBg(string f_strSrc)
	{
		GameObject go = null;
		UObject objPrefub = Resources.Load("BG_Hit/" + f_strSrc);

		if (objPrefub == null)
		{
			objPrefub = CreateAssetBundle(f_strSrc);
		}
		if (objPrefub == null)
		{
			return null;
		}

		go = UObject.Instantiate(objPrefub) as GameObject;
		go.name = f_strSrc;

		if (m_goBg != null)
		{
			go.transform.SetParent(m_goBg.transform, false);
		}
		else
		{
			go.transform.SetParent(m_goParent.transform, false);
		}


		return go;
	}

	/// <summary>
	/// If f_strName is already attached, that object is reused and only re-parented and re-placed;
	/// f_strSrc is then ignored. Position and rotation are local to the chosen parent: the named
	/// child path, the background, or BG when no 3D background exists.
	/// </summary>
	public GameObject AddPrefabToBg(string f_strSrc, string f_strName, string f_strDest, Vector3 f_vPos, Vector3 f_vRot)
	{
		GameObject go = null;

		if (!m_dicAttachObj.TryGetValue(f_strName, out go))
		{
			UObject objPrefub = Resources.Load("Prefab/" + f_strSrc);

			if (objPrefub == null)
			{
				objPrefub = CreateAssetBundle(f_strSrc);
			}

			if (objPrefub == null)
			{
				return null;
			}

			go = UObject.Instantiate(objPrefub) as GameObject;
			go.name = f_strName;

			m_dicAttachObj.Add(f_strName, go);
		}

		// A stored object destroyed elsewhere compares equal to null in Unity and lands here,
		// leaving its entry in place.
		if (go == null)
		{
			Debug.Log("指定のプレハブが見つかりませんでした。[" + f_strSrc + "]");
			return null;
		}

		GameObject objBase = null;
		if (m_goBg != null)
		{
			if (!string.IsNullOrEmpty(f_strDest))
			{
				objBase = UTY.GetChildObject(m_goBg, f_strDest);
			}
			else
			{
				objBase = m_goBg;
			}
		}
		else
		{
			objBase = m_goParent;
		}

		go.transform.SetParent(objBase.transform, false);
		go.transform.localPosition = f_vPos;
		go.transform.localRotation = Quaternion.Euler(f_vRot);

		return go;
	}

	/// <summary>
	/// Same placement rules as AddPrefabToBg, but the object comes only from a bundle, with no
	/// Resources fallback.
	/// </summary>
	public GameObject AddAssetsBundleToBg(string f_strSrc, string f_strName, string f_strDest, Vector3 f_vPos, Vector3 f_vRot)
	{
		GameObject go = null;

		if (!m_dicAttachObj.TryGetValue(f_strName, out go))
		{
			UObject objPrefub = CreateAssetBundle(f_strSrc);

			if (objPrefub == null)
			{
				Debug.Log("指定のAssetsBundle見つかりませんでした。[" + f_strSrc + "]");
				return null;
			}

			go = UObject.Instantiate(objPrefub) as GameObject;
			go.name = f_strName;

			m_dicAttachObj.Add(f_strName, go);
		}

		GameObject objBase = null;
		if (m_goBg != null)
		{
			if (!string.IsNullOrEmpty(f_strDest))
			{
				objBase = UTY.GetChildObject(m_goBg, f_strDest);
			}
			else
			{
				objBase = m_goBg;
			}
		}
		else
		{
			objBase = m_goParent;
		}

		go.transform.SetParent(objBase.transform, false);
		go.transform.localPosition = f_vPos;
		go.transform.localRotation = Quaternion.Euler(f_vRot);

		return go;
	}

	/// <summary>
	/// Dispatches on the runtime type; only int, float and bool are applied. For example, 1.5f sets
	/// a float, but a double 1.5 does nothing. A missing Animator is ignored silently, while an
	/// unknown name logs a warning.
	/// </summary>
	public void PrefabAnimatorSetParam<T>(string f_strName, string f_strParam, T f_value) where T : IConvertible
	{
		GameObject go = null;

		if (m_dicAttachObj.TryGetValue(f_strName, out go))
		{
			Animator anim = go.GetComponent<Animator>();
			if (anim != null)
			{
				if (f_value.GetType() == typeof(int))
				{
					anim.SetInteger(f_strParam, f_value.ToInt32(null));
				}
				else if (f_value.GetType() == typeof(float))
				{
					anim.SetFloat(f_strParam, (float)f_value.ToDouble(null));
				}
				else if (f_value.GetType() == typeof(bool))
				{
					anim.SetBool(f_strParam, f_value.ToBoolean(null));
				}
			}
		}
		else
		{
			Debug.LogWarning("プレハブが見つかりません。" + f_strName);
		}
	}

	public void PrefabAnimatorTrigger(string f_strName, string f_strParam, bool f_bReset)
	{
		GameObject go = null;

		if (m_dicAttachObj.TryGetValue(f_strName, out go))
		{
			Animator anim = go.GetComponent<Animator>();
			if (anim != null)
			{
				// True clears a pending trigger; false sets it.
				if (f_bReset)
				{
					anim.ResetTrigger(f_strParam);
				}
				else
				{
					anim.SetTrigger(f_strParam);
				}
			}
		}
		else
		{
			Debug.LogWarning("プレハブが見つかりません。" + f_strName);
		}
	}


	class MovePrefab
	{
		/// <summary>
		/// Holds the arguments together because a coroutine started by name takes a single object
		/// argument.
		/// </summary>
		public MovePrefab(string f_strPrefabName, Maid f_maid, string f_strDestBone, Vector3 f_vOffsPos, Vector3 f_vOffsRot, float f_fTime)
		{
			strPrefabName = f_strPrefabName;
			maid = f_maid;
			strDestBone = f_strDestBone;
			vOffsPos = f_vOffsPos;
			vOffsRot = f_vOffsRot;
			fTime = f_fTime;
		}

		public string strPrefabName;
		public Maid maid;
		public string strDestBone;
		public Vector3 vOffsPos;
		public Vector3 vOffsRot;
		public float fTime;
	}

	public void MovePrefabToChara(string f_strPrefabName, Maid f_maid, string f_strDestBone, Vector3 f_vOffsPos, Vector3 f_vOffsRot, float f_fTime)
	{
		MovePrefab mp = new MovePrefab(f_strPrefabName, f_maid, f_strDestBone, f_vOffsPos, f_vOffsRot, f_fTime);
		// Started by name so that StopCoroutine with the same string in the teardown paths can
		// stop it. That stops every run started this way, and several calls run side by side until
		// then.
		StartCoroutine("CoWaitMovePrefabToChara", mp);
	}

	IEnumerator CoWaitMovePrefabToChara(MovePrefab f_mp)
	{
		float fNowTime = 0f;


		// Finds the bone by name among the body's bones and the attachment by its m_dicAttachObj
		// key, then moves it to the bone's position plus the offset each frame until the elapsed
		// time exceeds fTime.
		if (f_mp.maid == null || f_mp.maid.body0 == null)
		{
			yield break;
		}
		GameObject objTarget = null;

		Transform trTarget = CMT.SearchObjName(f_mp.maid.body0.m_trBones, f_mp.strDestBone, true);
		if (trTarget != null)
		{
			m_dicAttachObj.TryGetValue(f_mp.strPrefabName, out objTarget);
		}

		if (objTarget == null)
		{
			yield break;
		}


		// Do-while places the object at least once. With fTime 0 it is placed, one frame passes,
		// time becomes positive and the loop ends.
		do
		{
			// A destroyed bone compares equal to null in Unity and ends the follow.
			if (trTarget == null)
			{
				yield break;
			}

			// The offset is added in world space and is not turned by the bone's rotation.
			objTarget.transform.position = trTarget.position + f_mp.vOffsPos;

			yield return null;

			fNowTime += Time.deltaTime;
		} while (fNowTime <= f_mp.fTime);
	}

	public GameObject GetPrefabFromBg(string f_strName)
	{
		if (!m_dicAttachObj.ContainsKey(f_strName))
		{
			return null;
		}

		return m_dicAttachObj[f_strName];
	}

	public void DelPrefabFromBg(string f_strName)
	{
		GameObject go = null;
		if (m_dicAttachObj.TryGetValue(f_strName, out go))
		{
			// Destroy takes effect at the end of the frame. An unknown name is ignored.
			m_dicAttachObj.Remove(f_strName);
			GameObject.Destroy(go);
		}
	}
	/// <summary>
	/// DestroyImmediate removes old attachments at once, before a new background loads in the same
	/// call. Entries already destroyed compare null and are skipped.
	/// </summary>
	public void DelPrefabFromBgAll()
	{
		StopCoroutine("CoWaitMovePrefabToChara");
		foreach (KeyValuePair<string, GameObject> kvp in m_dicAttachObj)
		{
			if (kvp.Value != null)
			{
				GameObject.DestroyImmediate(kvp.Value);
			}
		}
		m_dicAttachObj.Clear();
	}

	public void OnConnectedToServer()
	{
		// Puts the background parent back at the origin with no rotation.
		SetPos(Vector3.zero);
		SetRot(Vector3.zero);
	}

	public void OnSaveDD()
	{
		SaveOvrDDPos(true);
	}

	// VR
	void ShowOvrDD(bool f_bShowForce)
	{
		if (m_goParent == null) return;

		// Key: the background name, "__NoBG" when empty, or "__NoDDtoBG" for every background when
		// OvrDDtoBG is off. Unless forced, the screen is shown only when a saved entry exists with
		// m_bShow set; otherwise any screen is destroyed.
		string strBGName = GetBGName();
		if (string.IsNullOrEmpty(strBGName))
		{
			strBGName = "__NoBG";
		}
		if (!GameMain.Instance.CMSystem.SConfig.OvrDDtoBG)
		{
			strBGName = "__NoDDtoBG";
		}


		if (!f_bShowForce)
		{
			CMSystem.TransDD setting = null;
			if (!GameMain.Instance.CMSystem.OvrDDBG.TryGetValue(strBGName, out setting))
			{
				if (desktop_screen_ != null)
				{
					GameObject.DestroyImmediate(desktop_screen_);
					desktop_screen_ = null;
				}
				return;
			}

			if (!setting.m_bShow)
			{
				if (desktop_screen_!=null)
				{
					GameObject.DestroyImmediate(desktop_screen_);
					desktop_screen_ = null;
				}
				return;
			}
		}


		

		if (desktop_screen_==null)
		{
			UObject objPrefub = Resources.Load("Prefab/DesktopScreen");
			if (objPrefub != null)
			{
				desktop_screen_ = UObject.Instantiate(objPrefub) as GameObject;
			}
		}
		if (desktop_screen_ != null)
		{
			// Local values are overwritten next, with defaults at (0, 2, 1) under BG unless a
			// saved placement exists for the key.
			desktop_screen_.transform.SetParent(m_goParent.transform);
			desktop_screen_.transform.localPosition = new Vector3(0f, 2f, 1f);
			desktop_screen_.transform.localRotation = Quaternion.identity;
			desktop_screen_.transform.localScale = Vector3.one;

			CMSystem.TransDD setting = null;
			if (GameMain.Instance.CMSystem.OvrDDBG.TryGetValue(strBGName, out setting))
			{
				desktop_screen_.transform.localPosition = setting.m_vPos;
				desktop_screen_.transform.localRotation = setting.m_qRot;
				desktop_screen_.transform.localScale = setting.m_vScale;
			}
		}
	}

	void SaveOvrDDPos(bool f_bShowing)
	{
		// No-op without a screen. It uses the same key rule as ShowOvrDD and creates the entry on
		// first save.
		if (desktop_screen_==null)
		{
			return;
		}
		
		string strBGName = GetBGName();
		if (string.IsNullOrEmpty(strBGName))
		{
			strBGName = "__NoBG";
		}
		if (!GameMain.Instance.CMSystem.SConfig.OvrDDtoBG)
		{
			strBGName = "__NoDDtoBG";
		}

		CMSystem.TransDD setting = null;
		if (!GameMain.Instance.CMSystem.OvrDDBG.TryGetValue(strBGName, out setting))
		{
			setting = new CMSystem.TransDD();
			GameMain.Instance.CMSystem.OvrDDBG.Add(strBGName, setting);
		}

		setting.m_vPos = desktop_screen_.transform.localPosition;
		setting.m_qRot = desktop_screen_.transform.localRotation;
		setting.m_vScale = desktop_screen_.transform.localScale;
		setting.m_bShow = f_bShowing;
	}
       
    public void Update()
    {
		// Shift+F2 toggles once per press. Held Shift+F3 or Shift+F4 scales by 0.1 per second on
		// each axis, so two seconds of F3 from scale 1 gives about 1.2. Only one branch runs per
		// frame, with F2 first.
		if (Input.GetKeyDown(KeyCode.F2) && NInput.GetKey(KeyCode.LeftShift))
		{
			SetShowDesktopScreen(!isShowDesktopScreen);
		}
		else if (Input.GetKey(KeyCode.F3) && NInput.GetKey(KeyCode.LeftShift))
		{
			if (desktop_screen_ != null)
			{
				desktop_screen_.transform.localScale += new Vector3(0.1f, 0.1f, 0.1f) * Time.deltaTime;
			}
		}
		else if (Input.GetKey(KeyCode.F4) && NInput.GetKey(KeyCode.LeftShift))
		{
			if (desktop_screen_ != null)
			{
				desktop_screen_.transform.localScale += new Vector3(0.1f, 0.1f, 0.1f) * -Time.deltaTime;
			}
		}
	}
	public bool isShowDesktopScreen
	{
		get
		{
			return this.desktop_screen_ != null;
		}
	}

	public void SetShowDesktopScreen(bool isShow)
	{
		// Showing forces display even if the saved entry says hidden. Hiding saves the placement
		// with m_bShow false first, so later background loads with that key keep it hidden.
		if (isShow)
		{
			if (this.desktop_screen_ == null)
			{
				ShowOvrDD(true);
			}
		}else{
			if (this.desktop_screen_ != null)
			{
				SaveOvrDDPos(false);
				GameObject.DestroyImmediate(desktop_screen_);
				desktop_screen_ = null;
			}
		}
	}


	public GameObject current_bg_object
	{
		get
		{
			return m_goBg;
		}
	}
	public GameObject bg_parent_object
	{
		get
		{
			return m_goParent;
		}
	}

}
