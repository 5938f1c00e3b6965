/*
 * Bakes the live face's expressions into a copy of the exported face mesh as blend shapes, then
 * wires VRM blend shape clips to them. The live face morph is neutralised, and for each
 * BlendShapePreset name after the first a morph from a parallel table is applied. The offsets
 * between the live face and the copy are stored as a frame, and the coroutine yields after each
 * one. The face options are restored afterwards, and a VRMBlendShapeProxy is added only if root
 * has none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRM;

namespace VRMExporterCOM3D2
{
    public static class AddVRMBlendShapeProxy
    { 
        public static IEnumerator Exec(GameObject root, TBody maidBody)
        {
            if (root == null || maidBody == null)
            {
                yield break;
            }

            // Both lookups index the dictionary directly, so root must already carry a
            // TBodySlotIDHolder with head and accHa keys.
            var headObject = root.GetComponentInChildren<TBodySlotIDHolder>().slotIdDictionary[TBody.SlotID.head];
            var accHaObject = root.GetComponentInChildren<TBodySlotIDHolder>().slotIdDictionary[TBody.SlotID.accHa];
            var smrFace = headObject != null ? headObject.GetComponentInChildren<SkinnedMeshRenderer>(true) : null;
            // With no face mesh to bake into there are no expressions, and the face is left as it is.
            if (smrFace == null)
            {
                yield break;
            }
            var maidFaceSkinnedMesh = maidBody.Face.obj.GetComponentInChildren<SkinnedMeshRenderer>(true);
            var faceMorph = maidBody.Face.morph;

            // EyeMabataki, boLookTooth, boBallGAG and boNoseFook are saved as floats, with bools
            // stored as 1 or 0, and then switched off so they stay out of every frame.
            var faceOptionBackup = new Dictionary<string, float>();
            faceOptionBackup.Add("EyeMabataki", faceMorph.EyeMabataki);
            faceOptionBackup.Add("boLookTooth", faceMorph.boLookTooth ? 1 : 0);
            faceOptionBackup.Add("boBallGAG", faceMorph.boBallGAG ? 1 : 0);
            faceOptionBackup.Add("boNoseFook", faceMorph.boNoseFook ? 1 : 0);
            faceMorph.EyeMabataki = 0;
            faceMorph.boLookTooth = false;
            faceMorph.boBallGAG = false;
            faceMorph.boNoseFook = false;            
            faceMorph.ClearBlendValues();
            faceMorph.MulBlendValues("通常", 1);
            faceMorph.FixBlendValues_Face();

            // The export renderer gets its own mesh instance to receive the frames, and that
            // mesh's vertices and normals are the base that every offset is measured from.
            var blendShapeMesh = UnityEngine.Object.Instantiate(smrFace.sharedMesh);
            smrFace.sharedMesh = blendShapeMesh;
            blendShapeMesh.name = smrFace.gameObject.name;

            var aryName = Enum.GetNames(typeof(BlendShapePreset));

            // Entry nB is the morph applied for preset name nB, so the table must follow the
            // BlendShapePreset order and be at least as long; index 0 is never read.
            var aryBlendValues = new[]{
                "通常", "通常", "a", "i", "n", "a", "a", "目口閉じ", "笑顔", "ぷんすか", "悲しみ２",
                "優しさ", "通常", "通常", "通常", "通常", "ウインク照れ", "通常"
            };

            string accHaPositionBlendName = "笑顔";//ABCプリセットはACCの位置が顔と一致していて口を開けると隠れてしまうのでAccHa位置だけ変更する

            var blendShapeMeshVertex = blendShapeMesh.vertices;
            var blendShapeMeshNormals = blendShapeMesh.normals;
            // These arrays are sized by the live face mesh and indexed into the base arrays too,
            // so the export copy needs at least as many vertices, in the same order.
            var vVertices = new Vector3[maidFaceSkinnedMesh.sharedMesh.vertexCount];
            var vNormals = new Vector3[maidFaceSkinnedMesh.sharedMesh.vertexCount];
            yield return null;
            // Starting at 1 skips the first preset name: the first frame added here holds name 1,
            // the next name 2, and so on.
            for (int nB = 1; nB < aryName.Length; nB++)
            {
                faceMorph.ClearBlendValues();
                faceMorph.MulBlendValues(aryBlendValues[nB], 1);
                faceMorph.FixBlendValues_Face();

                //PresetをBlendShapeframeに変換するためにVertexとNormalの差分を計算する
                //増減を反映していないとメッシュが不正になるためAddBlendShapeFrameの手前で増減適用後の値に差分を変換する!

                //PArtsChangerモードで通常状態に戻すとACCの位置が極端におかしいところにあるので調整する
                if (aryBlendValues[nB] == accHaPositionBlendName && maidBody.goSlot[(int)TBody.SlotID.accHa].morph != null)
                {
                    // This runs at most once, because 笑顔 occurs once in the table. The live accHa
                    // is moved onto the head's attach point, its local pose relative to its live
                    // parent is copied to the export accHa, and then the live pose is put back.
                    Vector3 position; Quaternion rotation;
                    Vector3 scale;
                    maidBody.goSlot[(int)TBody.SlotID.head].morph.GetAttachPoint("歯", out position, out rotation, out scale, false);

                    //本番用に
                    var accHaObjectMaidBody = maidBody.goSlot[(int)TBody.SlotID.accHa].obj_tr;
                    //一時的に回転・傾きが歯に一致するように設定
                    var accHaPositionMaidBodyBackup = accHaObjectMaidBody.position;
                    var accHaRotationMaidBodyBackup = accHaObjectMaidBody.rotation;
                    accHaObjectMaidBody.position = position;
                    accHaObjectMaidBody.rotation = rotation;

                    //書き出し専用
                    var accHaObjectExport = root.GetComponentInChildren<TBodySlotIDHolder>().GetObject(TBody.SlotID.accHa).transform;
                    accHaObjectExport.localPosition = accHaObjectMaidBody.localPosition;
                    accHaObjectExport.localRotation = accHaObjectMaidBody.localRotation;

                    //再設定
                    accHaObjectMaidBody.position = accHaPositionMaidBodyBackup;
                    accHaObjectMaidBody.rotation = accHaRotationMaidBodyBackup;
                }

                var srcMeshVertexs = maidFaceSkinnedMesh.sharedMesh.vertices;
                var srcMeshNormals = maidFaceSkinnedMesh.sharedMesh.normals;
                for (int nV = 0; nV < vVertices.Length; nV++)
                {
                    // Example: a base vertex at (0, 1.50, 0.10) and a live vertex at (0, 1.48,
                    // 0.10) give (0, -0.02, 0), so at weight 100 the frame moves the base vertex
                    // onto the live one.
                    vVertices[nV] = srcMeshVertexs[nV] - blendShapeMeshVertex[nV];
                }
                for (int nN = 0; nN < vNormals.Length; nN++)
                {
                    vNormals[nN] = srcMeshNormals[nN] - blendShapeMeshNormals[nN];
                }
                blendShapeMesh.AddBlendShapeFrame(aryName[nB], 100f, vVertices, vNormals, null);
                yield return null;
            }

            faceMorph.EyeMabataki = faceOptionBackup["EyeMabataki"];
            faceMorph.boLookTooth = faceOptionBackup["boLookTooth"] == 1f;
            faceMorph.boBallGAG = faceOptionBackup["boBallGAG"] == 1f;
            faceMorph.boNoseFook = faceOptionBackup["boNoseFook"] == 1f;
            smrFace.sharedMesh = blendShapeMesh;

            //add VRMBlendShapeProxy
            var master = root.GetComponent<VRMBlendShapeProxy>();
            // An existing proxy is left unchanged, so its clips are not rebound to these frames.
            if (master == null)
            {
                master = root.AddComponent<VRMBlendShapeProxy>();
                master.BlendShapeAvatar = ScriptableObject.CreateInstance<BlendShapeAvatar>();
                master.BlendShapeAvatar.CreateDefaultPreset();
                var avatar = master.BlendShapeAvatar;
                if (avatar != null)
                {
                    var strPath = wf.Utility.GetHierarchyPath(smrFace.transform, root.transform);
                    // The clip at position nB gets a single binding to blend shape index nB of the
                    // export face, located by its path under root, at weight 100.
                    for (int nB = 0; nB < avatar.Clips.Count; nB++)
                    {
                        avatar.Clips[nB].Prefab = smrFace.gameObject;
                        avatar.Clips[nB].Values = new BlendShapeBinding[1];
                        avatar.Clips[nB].Values[0] = new BlendShapeBinding { Index = nB, RelativePath = strPath, Weight = 100f };
                        yield return null;
                    }
                }
            }
        }
    }
}
