/*
 * Replaces a model with a bone-normalized copy and carries its VRM setup across. Exec runs the
 * normalizer, yields once, copies components with CopyVRMComponents, then passes the new root to
 * the callback. CopyVRMComponents redirects every bone reference through the normalizer's
 * source-to-destination BoneMap, so the copied components point into the normalized hierarchy.
 * Blend shape, meta, first-person and look-at data are copied only when present on the source
 * root, while a humanoid description is always added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniGLTF;
using UnityEngine;
using VRM;

namespace VRMExporterCOM3D2
{
    public static class BoneNormalize
    {
        /// <summary>
        /// The callback runs only after a successful pass. With a null root the iterator ends
        /// before resultCallBack is called, so a caller waiting on it gets nothing.
        /// </summary>
        public static IEnumerator Exec(GameObject root, Action<GameObject> resultCallBack)
        {
            if (root == null)
            {
                yield break;
            }

            var boneNormalized = VRMCOM3D2.BoneNormalizer.Execute(root, true);
            yield return null;

            CopyVRMComponents(root, boneNormalized);

            resultCallBack(boneNormalized.Root);

            yield break;
        }

        /// <summary>
        /// go is the original model, and map translates its transforms into the normalized ones.
        /// The blocks are independent except that the spring bone copy reads collider groups
        /// created by the collider copy, so that order must be kept.
        /// </summary>
        public static void CopyVRMComponents(GameObject go, VRMCOM3D2.BoneNormalizer.NormalizedResult normalizedResult)
        {
            var dst = normalizedResult.Root;
            var map = normalizedResult.BoneMap;

            #region ------ VRMComponentsの複製 ------
            {
                VRMBlendShapeProxy src = go.GetComponent<VRMBlendShapeProxy>();
                if (src != null)
                {
                    var blendShapeProxy = dst.AddComponent<VRMBlendShapeProxy>();
                    blendShapeProxy.BlendShapeAvatar = src.BlendShapeAvatar;
                }
            }
            #endregion
            {
                // Spring bones are read from the source's "secondary" child, or from go itself
                // when that child is absent. On the destination they always go onto a "secondary"
                // child, which is created if needed.
                Transform srcRoot = go.transform.Find("secondary");
                if (srcRoot == null)
                {
                    srcRoot = go.transform;
                }
                Transform dstRoot = dst.transform.Find("secondary");
                if (dstRoot == null)
                {
                    dstRoot = new GameObject("secondary").transform;
                    dstRoot.SetParent(dst.transform, false);
                }
                // Traverse walks the whole source hierarchy, so collider groups on any bone are
                // copied, not only those under secondary. Each offset is carried into world space
                // through the source bone and back into the destination bone's local space. This
                // keeps every sphere at the same world position even when the normalized bone's
                // axes differ. Radius is copied unchanged.
                foreach (var src in go.transform.Traverse().Select(x => x.GetComponent<VRMSpringBoneColliderGroup>()).Where(x => x != null))
                {
                    // Unlike the look-at copies further down, this lookup and those in the spring
                    // bone loop have no ContainsKey check, so they rely on every referenced
                    // transform being in map.
                    var dstTransform = map[src.transform];
                    var dstBone = dstTransform.gameObject.AddComponent<VRMSpringBoneColliderGroup>();
                    dstBone.Colliders = src.Colliders.Select(y => new VRMSpringBoneColliderGroup.SphereCollider
                    {
                        Offset = dstTransform.worldToLocalMatrix.MultiplyPoint(src.transform.localToWorldMatrix.MultiplyPoint(y.Offset)),
                        Radius = y.Radius
                    }).ToArray();
                }

                foreach (var src in srcRoot.GetComponents<VRMSpringBone>())
                {
                    var dstBone = dstRoot.gameObject.AddComponent<VRMSpringBone>();
                    dstBone.m_comment = src.m_comment;
                    dstBone.m_stiffnessForce = src.m_stiffnessForce;
                    dstBone.m_dragForce = src.m_dragForce;
                    dstBone.m_hitRadius = src.m_hitRadius;
                    dstBone.RootBones = src.RootBones.Select(x => map[x]).ToList();
                    if (src.ColliderGroups != null)
                    {
                        // The destination group is found by mapping the source group's transform
                        // and reading the component added in the loop above. GetComponent returns
                        // the first group on that transform.
                        dstBone.ColliderGroups = src.ColliderGroups.Select(x => map[x.transform].GetComponent<VRMSpringBoneColliderGroup>()).ToArray();
                    }
                }
            }

            {
                var src = go.GetComponent<VRMMetaInformation>();
                if (src != null)
                {
                    src.CopyTo(dst);
                }
            }

            {
                var src = go.GetComponent<VRMMeta>();
                if (src != null)
                {
                    var dstMeta = dst.AddComponent<VRMMeta>();
                    dstMeta.Meta = src.Meta;
                }
            }

            {
                var src = go.GetComponent<VRMFirstPerson>();
                if (src != null)
                {
                    src.CopyTo(dst, map);
                }
            }

            {
                var src = go.GetComponent<VRMLookAt>();
                if (src != null)
                {
                    src.CopyTo(dst, map);
                }
            }

            {
                var src = go.GetComponent<VRMLookAtHead>();
                if (src != null)
                {
                    var dstLookAt = dst.AddComponent<VRMLookAtHead>();
                    dstLookAt.UpdateType = src.UpdateType;
                    dstLookAt.Head = src.Head;
                    // Target and Head.Transform are cleared first and then filled only from map. A
                    // reference missing from map stays null and logs a warning instead of pointing
                    // back into the original hierarchy.
                    dstLookAt.Target = null;
                    if (src.Target != null)
                    {
                        if (!map.ContainsKey(src.Target))
                        {
                            UnityEngine.Debug.LogWarning("function[CopyVRMComponents] error.VRMLookAtHead\nTarget transform can not find from map.");
                        }
                        else
                        {
                            dstLookAt.Target = map[src.Target];
                        }
                    }
                    dstLookAt.Head.Transform = null;
                    if (src.Head.Transform != null)
                    {
                        if (!map.ContainsKey(src.Head.Transform))
                        {
                            UnityEngine.Debug.LogWarning("function[CopyVRMComponents] error.VRMLookAtHead\nHead transform can not find from map.");
                        }
                        else
                        {
                            dstLookAt.Head.Transform = map[src.Head.Transform];
                        }
                    }
                }
            }

            {
                var src = go.GetComponent<VRMLookAtBoneApplyer>();
                if (src != null)
                {
                    var dstLookAt = dst.AddComponent<VRMLookAtBoneApplyer>();
                    dstLookAt.HorizontalOuter = src.HorizontalOuter;
                    dstLookAt.HorizontalInner = src.HorizontalInner;
                    dstLookAt.VerticalDown = src.VerticalDown;
                    dstLookAt.VerticalUp = src.VerticalUp;

                    // Each eye's settings are copied, then only its Transform is replaced by the
                    // mapped counterpart. This follows the same clear-then-map rule as the head,
                    // so an unmapped eye is left null with a warning.
                    dstLookAt.LeftEye = src.LeftEye;
                    dstLookAt.LeftEye.Transform = null;
                    if (src.LeftEye.Transform != null)
                    {
                        if (!map.ContainsKey(src.LeftEye.Transform))
                        {
                            UnityEngine.Debug.LogWarning("function[CopyVRMComponents] error.VRMLookAtBoneApplyer.LeftEye.Transform\nTarget transform can not find from map.");
                        }
                        else
                        {
                            dstLookAt.LeftEye.Transform = map[src.LeftEye.Transform];
                        }
                    }

                    dstLookAt.RightEye = src.RightEye;
                    dstLookAt.RightEye.Transform = null;
                    if (src.RightEye.Transform != null)
                    {
                        if (!map.ContainsKey(src.RightEye.Transform))
                        {
                            UnityEngine.Debug.LogWarning("function[CopyVRMComponents] error.VRMLookAtBoneApplyer.RightEye.Transform\nTarget transform can not find from map.");
                        }
                        else
                        {
                            dstLookAt.RightEye.Transform = map[src.RightEye.Transform];
                        }
                    }
                }
            }

            {
                // A humanoid description is always added. Its Avatar and Description come from the
                // source description when one exists. Otherwise only the Avatar is taken from the
                // source Animator, and with neither the component keeps its defaults.
                var humanoid = dst.AddComponent<VRMHumanoidDescription>();
                var srcHumanoidDesc = go.GetComponent<VRMHumanoidDescription>();
                if (srcHumanoidDesc != null)
                {
                    humanoid.Avatar = srcHumanoidDesc.Avatar;
                    humanoid.Description = srcHumanoidDesc.Description;
                }
                else
                {
                    var srcAnimator = go.GetComponent<Animator>();
                    if (srcAnimator != null)
                    {
                        humanoid.Avatar = srcAnimator.avatar;
                    }
                }
            }
        }
    }
}
