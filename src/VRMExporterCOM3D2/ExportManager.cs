/*
 * Exports a maid as a VRM file. Execute clones her bone object, loads the work data, records her
 * default eye rotations and removes inactive children. It then adds this component to the clone
 * and starts a coroutine that runs the conversion steps in a fixed order, updating statusText and
 * progress as it goes. That coroutine builds the glTF data on the main thread and hands it to a
 * background thread, which writes the GLB bytes while the coroutine polls threadFinished each
 * frame. When the write ends, the work objects are destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UniGLTF;
using UnityEngine;
using VRM;
using wf;

namespace VRMExporterCOM3D2
{
    public class ExportManager : MonoBehaviour
    {
        Thread _thread;
        public string statusText { get; private set; }
        public float progress { get { return Math.RoundMinMax(progress_, 0f, 1.0f); } }
        /// <summary>
        /// Raised before each step starts; the increments sum to 1.0, reaching 0.2 when bone
        /// conversion begins, 0.7 when export data creation begins and 1.0 once the file write
        /// starts.
        /// </summary>
        private float progress_ = 0f;

        private void OnDestroy()
        {
            DeleteThread();
        }

        private void OnApplicationQuit()
        {
            DeleteThread();
        }

        /// <summary>
        /// Waits for a live writer thread and clears the field; with no thread it does nothing.
        /// </summary>
        public void DeleteThread()
        {
            if (_thread != null)
            {
                // A write that is still running when the object or the application goes away is
                // waited for, as this runtime cannot abort a thread.
                if (_thread.IsAlive) _thread.Join();
                _thread = null;
            }
        }

        /// <summary>
        /// The conversion steps work on the clone made here; the returned component lives on that
        /// clone and is destroyed when the export ends.
        /// </summary>
        public static ExportManager Execute(Maid maid, string writePath)
        {
            var origin = maid.body0.m_Bones;
            var root = GameObject.Instantiate(origin);
            var vrmWData = GameObject.Instantiate(Resources.Load("VRM/VRM Work Data")) as GameObject;
            vrmWData.name = "VRM Work Data";

            var holder = vrmWData.GetComponent<TransformDataHolder>();
            holder.SetData(new TransformDataHolder.Data { name = "Eye_L", localRotation = maid.body0.quaDefEyeL });
            holder.SetData(new TransformDataHolder.Data { name = "Eye_R", localRotation = maid.body0.quaDefEyeR });

            TBodySlotIDHolder.AddComponents(root, maid.body0);

            List<GameObject> listDestroy = new List<GameObject>();
            // Inactive children are gathered first and destroyed after the loop, since
            // DestroyImmediate removes them at once and would shift the indices being walked.
            for (int nChild = 0; nChild < root.transform.childCount; ++nChild)
            {
                GameObject ctChild = root.transform.GetChild(nChild).gameObject;
                if (ctChild.activeSelf == false)
                {
                    listDestroy.Add(ctChild);
                }
            }

            foreach (var ctDestroy in listDestroy)
            {
                DestroyImmediate(ctDestroy);
            }

            listDestroy.Clear();

            var exportManager = root.AddComponent<ExportManager>();
            exportManager.StartExportCoroutine(maid, vrmWData, writePath);
            return exportManager;
        }

        private void StartExportCoroutine(Maid maid, GameObject vrmWork, string writePath)
        {
            StartCoroutine(ExportCoroutine(maid, vrmWork, writePath));
        }

        IEnumerator ExportCoroutine(Maid maid, GameObject vrmWork, string writePath)
        {
            statusText = "初期化中";
            DeleteThread();
            // The thread is created here but started only after the glTF data is built.
            _thread = new Thread(ThreadWork);

            // Stored in a field because ThreadWork takes no arguments.
            this.writePath = writePath;
            var root = gameObject;

            //VRM変換作業本番
            progress_ += 0.1f;
            statusText = "表情作成中";
            // Each step runs as a nested coroutine and finishes before the next one starts.
            yield return StartCoroutine(AddVRMBlendShapeProxy.Exec(root, maid.body0));

            progress_ += 0.1f;
            statusText = "ボーン変換中";
            yield return StartCoroutine(ConvertBones.Exec(root, vrmWork));


            progress_ += 0.1f;
            statusText = "アタッチポイントと物理,コライダー追加中";
            yield return StartCoroutine(ConvertAttachPointParts.Exec(root, maid.body0));
            yield return StartCoroutine(AddVRMSpringBoneAndCollider.Exec(root));

            progress_ += 0.05f;
            statusText = "LockAtHead設定を追加中";
            yield return StartCoroutine(AddVRMLookAtHeadAndFirstPerson.Exec(root, vrmWork));
            
            progress_ += 0.1f;
            statusText = "マテリアル変換中";
            yield return StartCoroutine(ConvertMaterial.Exec(root));

            progress_ += 0.1f;
            statusText = "ボーン正規化中";
            GameObject newRootObject = null;
            // BoneNormalize hands back a new root through the callback; from here on root refers
            // to it, while gameObject is still the clone this component lives on.
            yield return StartCoroutine(BoneNormalize.Exec(root, r => { newRootObject = r; }));
            root = newRootObject;


            progress_ += 0.1f;
            statusText = "サムネイル撮影中";
            yield return StartCoroutine(AddVRMMeta.Exec(root));

            progress_ += 0.05f;
            statusText = "VRM Exportデータ作成中";
            gltf = new glTF();
            using (var exporter = new VRMExporter(gltf))
            {
                exporter.Prepare(root);

                // Spring bones on the exporter's copy are disabled before the export reads it.
                foreach (var spring in exporter.Copy.GetComponentsInChildren<VRMSpringBone>())
                {
                    spring.enabled = false;
                }
                yield return null;

                // The callback fills exported when FromGameObject finishes, and SetExported needs
                // it before _Export runs.
                gltfExporter.Exported exported = default(gltfExporter.Exported);
                yield return StartCoroutine(VRMExporter.FromGameObject(gltf, exporter.Copy, r => exported = r, false));

                exporter.SetExported(exported);
                statusText = "VRM Export中";
                progress_ += 0.1f;
                yield return StartCoroutine(VRMExporter._Export(gltf, exporter, root));

                progress_ += 0.1f;
            }


            statusText = "ファイルに書き込み中";
            _thread.Start();
            progress_ += 0.1f;
            // ThreadWork sets the flag whether or not the write succeeded, so this loop ends
            // either way.
            while (threadFinished == false)
            {
                yield return null;
            }
            DeleteThread();
            Destroy(vrmWork);
            Destroy(root);
            Destroy(gameObject);
        }

        private glTF gltf;
        private string writePath;
        private bool threadFinished = false;
        void ThreadWork()
        {
            // Runs off the main thread, so this must touch only the gltf data and the file path,
            // never Unity objects.
            // A failed write is logged, as the engine logs a thread's uncaught exception, and the
            // export still finishes so its objects are destroyed.
            try
            {
                var bytes = gltf.ToGlbBytes();
                File.WriteAllBytes(writePath, bytes);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            threadFinished = true;
        }

        /// <summary>
        /// Adds current, then its descendants depth-first; for Bip01 with children A and B, where A
        /// has child C, the list is Bip01, A, C, B.
        /// </summary>
        static public void RecursiveSkeleton(Transform current, ref List<Transform> skeletons)
        {
            skeletons.Add(current);
            for (var i = 0; i < current.childCount; i++)
            {
                var child = current.GetChild(i);
                RecursiveSkeleton(child, ref skeletons);
            }
        }

        /// <summary>
        /// Matches by name only: a transform whose name is missing from f_listBody is added and its
        /// subtree skipped, while a matching one is descended into.
        /// </summary>
        static public void RecursiveSearchNoBodyBone(Transform f_trCurrent, List<Transform> f_listBody, ref List<Transform> f_listRes)
        {
            Transform find = f_listBody.Find(a => a.name == f_trCurrent.name);
            if (find == null)
            {
                f_listRes.Add(f_trCurrent);
                return;
            }
            for (int nChild = 0; nChild < f_trCurrent.childCount; ++nChild)
            {
                Transform trChild = f_trCurrent.GetChild(nChild);
                RecursiveSearchNoBodyBone(trChild, f_listBody, ref f_listRes);
            }
        }

        /// <summary>
        /// Returns the first transform named objectName in depth-first order, starting with
        /// findTargetObject itself, or null when none matches or objectName is null.
        /// </summary>
        static public GameObject FindGameObject(GameObject findTargetObject, string objectName)
        {
            if (objectName == null)
            {
                return null;
            }
            // Declared as null first so the lambda can call itself through the variable.
            System.Func<Transform, Transform> searchFunction = null;
            searchFunction = (Transform searchTransform) =>
            {
                if (searchTransform.name == objectName)
                {
                    return searchTransform;
                }
                for (int nChild = 0; nChild < searchTransform.childCount; ++nChild)
                {
                    var found = searchFunction(searchTransform.GetChild(nChild));
                    if (found != null)
                    {
                        return found;
                    }
                }
                return null;
            };

            var result = searchFunction(findTargetObject.transform);
            return result != null ? result.gameObject : null;
        }
    }
}
