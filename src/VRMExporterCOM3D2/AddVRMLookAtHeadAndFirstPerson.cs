/*
 * Gives the exported root VRM look-at and first-person components. Look-at settings are copied
 * from components on a separate work object, a frame is yielded, and then first-person renderer
 * flags are built from the root's slot objects. Bones are found by name under root through
 * ExportManager.FindGameObject.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VRM;

namespace VRMExporterCOM3D2
{
    public static class AddVRMLookAtHeadAndFirstPerson
    {
        public static IEnumerator Exec(GameObject root, GameObject vrmWorkData)
        {
            AddVRMLookAtHead(root, vrmWorkData);
            yield return null;

            AddVRMFirstPerson(root);
        }

        private static void AddVRMLookAtHead(GameObject root, GameObject vrmWorkData)
        {
            if (root == null || vrmWorkData == null)
            {
                return;
            }

            // Each component is added only when root lacks it and the work object has one to copy
            // from; otherwise that step does nothing.
            var vrmWorkDataLookAtHead = vrmWorkData.GetComponent<VRMLookAtHead>();
            var vrmWorkDataLookAtBoneApplyer = vrmWorkData.GetComponent<VRMLookAtBoneApplyer>();

            if (root.GetComponent<VRMLookAtHead>() == null && vrmWorkDataLookAtHead != null)
            {
                var look = root.AddComponent<VRMLookAtHead>();
                // Only the offset rotation is carried over, and the head transform is rebound to
                // the root's own Bip01 Head, or set to null if no object has that name.
                look.Head.OffsetRotation = vrmWorkDataLookAtHead.Head.OffsetRotation;
                var head = ExportManager.FindGameObject(root, "Bip01 Head");
                look.Head.Transform = head != null ? head.transform : null;
            }
            if (root.GetComponent<VRMLookAtBoneApplyer>() == null && vrmWorkDataLookAtBoneApplyer != null)
            {
                VRMLookAtBoneApplyer lookAtBoneApplyer = root.AddComponent<VRMLookAtBoneApplyer>();
                lookAtBoneApplyer.LeftEye.OffsetRotation = vrmWorkDataLookAtBoneApplyer.LeftEye.OffsetRotation;
                lookAtBoneApplyer.RightEye.OffsetRotation = vrmWorkDataLookAtBoneApplyer.RightEye.OffsetRotation;

                // A new CurveMapper is built from each source mapper's X and Y degree ranges, so
                // root shares no mapper instance with the work object.
                var cMapper = vrmWorkDataLookAtBoneApplyer.HorizontalOuter;
                lookAtBoneApplyer.HorizontalOuter = new CurveMapper(cMapper.CurveXRangeDegree, cMapper.CurveYRangeDegree);

                cMapper = vrmWorkDataLookAtBoneApplyer.HorizontalInner;
                lookAtBoneApplyer.HorizontalInner = new CurveMapper(cMapper.CurveXRangeDegree, cMapper.CurveYRangeDegree);

                cMapper = vrmWorkDataLookAtBoneApplyer.VerticalDown;
                lookAtBoneApplyer.VerticalDown = new CurveMapper(cMapper.CurveXRangeDegree, cMapper.CurveYRangeDegree);

                cMapper = vrmWorkDataLookAtBoneApplyer.VerticalUp;
                lookAtBoneApplyer.VerticalUp = new CurveMapper(cMapper.CurveXRangeDegree, cMapper.CurveYRangeDegree);

                // The eyes are looked up under root, so the applier drives the exported eyes; a
                // name that is not found leaves that eye null.
                var leftEye = ExportManager.FindGameObject(root, "Eye_L");
                lookAtBoneApplyer.LeftEye.Transform = leftEye != null ? leftEye.transform : null;
                var rightEye = ExportManager.FindGameObject(root, "Eye_R");
                lookAtBoneApplyer.RightEye.Transform = rightEye != null ? rightEye.transform : null;
            }
        }

        private static void AddVRMFirstPerson(GameObject root)
        {
            if (root == null)
            {
                return;
            }

            //本体と紐づく頭オブジェクト
            var head = ExportManager.FindGameObject(root, "Bip01 Head");
            // Unlike the look-at step, this adds a VRMFirstPerson whether or not root already has
            // one, with a viewpoint offset of 0.06 on Y from the head bone.
            var firstPerson = root.AddComponent<VRMFirstPerson>();
            firstPerson.FirstPersonBone = head.transform;
            firstPerson.FirstPersonOffset = new Vector3(0f, 0.06f, 0f);

            //カメラ正面で消すメッシュと, 本体視点で表示するメッシュを上書きする.

            var tBodySlotIDHolder = root.GetComponentInChildren<TBodySlotIDHolder>();
            var rendererDictionary = tBodySlotIDHolder.slotIdDictionary;

            // Renderers under these slots are marked ThirdPersonOnly so they are hidden from the
            // wearer's own view, while all other slots use Both.
            TBody.SlotID[] aryFrontAtCameraId = { TBody.SlotID.head, TBody.SlotID.megane, TBody.SlotID.accHead, TBody.SlotID.hairF };
            foreach (var kvp in rendererDictionary) //必要スロットだけしか取得していないので全数回して問題なし
            {
                var id = kvp.Key;
                var obj = kvp.Value;
                if (obj == null)
                {
                    continue;
                }
                var bFrontAtCamera = aryFrontAtCameraId.Contains(id);
                // GetComponentsInChildren without an argument skips inactive objects, so renderers
                // that are inactive at this point get no entry.
                var renderers = obj.GetComponentsInChildren<Renderer>();
                foreach (var renderer in renderers)
                {
                    var rendererFirstPersonFlags = new VRMFirstPerson.RendererFirstPersonFlags();
                    rendererFirstPersonFlags.Renderer = renderer;
                    rendererFirstPersonFlags.FirstPersonFlag = bFrontAtCamera ? FirstPersonFlag.ThirdPersonOnly : FirstPersonFlag.Both;//ここをちゃんとしないと頭周辺の視野が遮られて酔う可能性がある!
                    firstPerson.Renderers.Add(rendererFirstPersonFlags);
                }
            }
        }

    }
}
