/*
 * Attaches VRM spring-bone colliders and spring bones to a model hierarchy, as an iterator run in
 * three stages split by yield return null. The first stage adds sphere collider groups to named
 * leg, hand, head, neck, spine and chest bones and sorts them into three region pools. The second
 * stage searches the hierarchy for physics root candidates by "_yure_" name markers. The third
 * stage adds one VRMSpringBone per candidate to a shared "secondary" child. Each spring bone takes
 * its settings and collider pools from the name of its first root bone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniGLTF;
using UnityEngine;

namespace VRMExporterCOM3D2
{
    public static class AddVRMSpringBoneAndCollider
    {
        /// <summary>
        /// A null root ends the iterator at once, before anything is added. Bones that cannot be
        /// found are logged and skipped rather than stopping the run, so a partial skeleton still
        /// gets whatever colliders and spring bones apply.
        /// </summary>
        public static IEnumerator Exec(GameObject root)
        {
            if (root == null)
            {
                yield break;
            }

            // Every spring bone goes onto this one "secondary" object. An existing child with that
            // name is reused, so a second run adds components to it instead of creating another.
            Transform secondaryRoot = root.transform.Find("secondary");
            if (secondaryRoot == null)
            {
                secondaryRoot = new GameObject("secondary").transform;
                secondaryRoot.SetParent(root.transform, false);
            }

            #region ---------- コライダー設定 ----------
            // Region pools: 足 receives the thigh and calf groups, 腕 the hand groups, and 上半身 the
            // head, neck, spine and chest groups. The spring bone stage chooses pools by category,
            // so a pool left empty by missing bones adds nothing.
            Dictionary<string, List<VRM.VRMSpringBoneColliderGroup>> colliderDic = new Dictionary<string, List<VRM.VRMSpringBoneColliderGroup>>();
            colliderDic.Add("足", new List<VRM.VRMSpringBoneColliderGroup>());
            colliderDic.Add("腕", new List<VRM.VRMSpringBoneColliderGroup>());
            colliderDic.Add("上半身", new List<VRM.VRMSpringBoneColliderGroup>());

            // Radii use the same units as the offsets below. radius_thigh is used for the calf
            // spheres as well, so there is no separate calf radius.
            const float radius_thigh = 0.078f;
            const float radius_ude = 0.04f;
            const float radius_head = 0.07f;
            const float radius_neck = 0.035f;
            const float radius_waist = 0.10f;
            const float radius_mune = 0.08f;

            // Three spheres per thigh, with offsets in the bone's local space. They are spaced
            // about 0.1 apart along local -X, with small Y shifts.
            Vector3[] colliderThighOffsets = new Vector3[]
            {
                new Vector3(0f, -0.02f, 0f),    //　内
                new Vector3(-0.1f, 0f, 0f),     //　前
                new Vector3(-0.2f, 0.02f, 0f),  //　外
            };

            Vector3[] colliderCalfOffsets = new Vector3[]
            {
                new Vector3(0.04f, 0.02f, 0f),      //　内
                new Vector3(-0.1f, 0f, 0f),      //　前
                new Vector3(-0.2f, 0f, 0f),      //　外
            };

            // Entries that come back null are skipped with a warning in the loop below, so a model
            // lacking one leg bone still gets the other three.
            GameObject[] colliderTargetObjects = new GameObject[]
            {
                ExportManager.FindGameObject(root, "Bip01 L Thigh"),
                ExportManager.FindGameObject(root, "Bip01 R Thigh"),
                ExportManager.FindGameObject(root, "Bip01 L Calf"),
                ExportManager.FindGameObject(root, "Bip01 R Calf"),
            };

            foreach (var tgt in colliderTargetObjects)
            {
                if (tgt == null)
                {
                    UnityEngine.Debug.LogWarning("VRMSpringBoneColliderGroupを設定できませんでした");
                    continue;
                }
                var	collider = tgt.AddComponent<VRM.VRMSpringBoneColliderGroup>();
                colliderDic["足"].Add(collider);

                // Offsets are chosen by name substring. "Bip01 L Thigh" gets the thigh offsets,
                // and "Bip01 L Calf", which has no "Thigh", gets the calf offsets. Either way the
                // bone receives three spheres of radius 0.078.
                var offsets    = tgt.name.Contains("Thigh") ? colliderThighOffsets : colliderCalfOffsets;
                var sphereData = new VRM.VRMSpringBoneColliderGroup.SphereCollider[offsets.Length];
                for (int i = 0; i < offsets.Length; i++)
                {
                    sphereData[i] = new VRM.VRMSpringBoneColliderGroup.SphereCollider
                    {
                        Offset = offsets[i],
                        Radius = radius_thigh
                    };
                }
                collider.Colliders = sphereData;
            }

            colliderTargetObjects = new GameObject[]
            {
                ExportManager.FindGameObject(root, "Bip01 L Hand"),
                ExportManager.FindGameObject(root, "Bip01 R Hand"),
           };

            foreach (var tgt in colliderTargetObjects)
            {
                if (tgt == null)
                {
                    UnityEngine.Debug.LogWarning("HandのVRMSpringBoneColliderGroupを設定できませんでした");
                    continue;
                }
                var collider = tgt.AddComponent<VRM.VRMSpringBoneColliderGroup>();
                // One sphere per hand, 0.03 along local -X, with radius 0.04, added to the 腕 pool.
                collider.Colliders = new VRM.VRMSpringBoneColliderGroup.SphereCollider[] { 
                    new VRM.VRMSpringBoneColliderGroup.SphereCollider {
                        Offset = new Vector3(-0.03f, 0f, 0f),
                        Radius = radius_ude
                    }
                };
                colliderDic["腕"].Add(collider);
            }

            GameObject headBoneObject = ExportManager.FindGameObject(root, "Bip01 Head");
            if(headBoneObject == null)
            {
                UnityEngine.Debug.LogWarning("Failed FindObject 'Bip01 Head'");
            }
            else
            {
                // Head sphere of radius 0.07, offset 0.09 along local -X. The neck and spine
                // groups below follow the same find, warn-if-missing, add-to-上半身 pattern.
                var collider = headBoneObject.AddComponent<VRM.VRMSpringBoneColliderGroup>();
                collider.Colliders = new VRM.VRMSpringBoneColliderGroup.SphereCollider[] { 
                    new VRM.VRMSpringBoneColliderGroup.SphereCollider
                    {
                        Offset = new Vector3(-0.09f, -0.01f, 0f),
                        Radius = radius_head
                    }
                };
                colliderDic["上半身"].Add(collider);
            }

            GameObject neckBoneObject = ExportManager.FindGameObject(root, "Bip01 Neck");
            if (neckBoneObject == null)
            {
                UnityEngine.Debug.LogWarning("Failed FindObject 'Bip01 Neck'");
            }
            else
            {
                var collider = neckBoneObject.AddComponent<VRM.VRMSpringBoneColliderGroup>();
                collider.Colliders = new VRM.VRMSpringBoneColliderGroup.SphereCollider[] { 
                    new VRM.VRMSpringBoneColliderGroup.SphereCollider
                    {
                        Offset = new Vector3(0f, 0.02f, 0f),
                        Radius = radius_neck
                    }
                };
                colliderDic["上半身"].Add(collider);
            }

            GameObject spineBoneObject = ExportManager.FindGameObject(root, "Bip01 Spine1a");
            if (spineBoneObject == null)
            {
                UnityEngine.Debug.LogWarning("Failed FindObject 'Bip01 Spine1a'");
            }
            else
            {
                // The waist gets two spheres of radius 0.10: one near the bone origin and one 0.19
                // along local X. Together they cover a longer span than a single sphere would.
                var collider = spineBoneObject.AddComponent<VRM.VRMSpringBoneColliderGroup>();
                collider.Colliders = new VRM.VRMSpringBoneColliderGroup.SphereCollider[] { 
                    new VRM.VRMSpringBoneColliderGroup.SphereCollider
                    {
                        Offset = new Vector3(0f , 0.01f, 0f),
                        Radius = radius_waist
                    },
                    new VRM.VRMSpringBoneColliderGroup.SphereCollider
                    {
                        Offset = new Vector3(0.19f, -0.005f, 0f),
                        Radius = radius_waist
                    },
                };
                colliderDic["上半身"].Add(collider);
            }

            colliderTargetObjects = new GameObject[]
            {
                ExportManager.FindGameObject(root, "Mune_L"),
                ExportManager.FindGameObject(root, "Mune_R")
            };

            foreach (var tgt in colliderTargetObjects)
            {
                if (tgt == null)
                {
                    UnityEngine.Debug.LogWarning("MuneのVRMSpringBoneColliderGroupを設定できませんでした");
                    continue;
                }
                // Each chest bone gets one sphere of radius 0.08, and these also join the 上半身
                // pool.
                var collider = tgt.AddComponent<VRM.VRMSpringBoneColliderGroup>();
                collider.Colliders = new VRM.VRMSpringBoneColliderGroup.SphereCollider[] { 
                    new VRM.VRMSpringBoneColliderGroup.SphereCollider
                    {
                        Offset = new Vector3(-0.035f, 0f, 0f),
                        Radius = radius_mune
                    }
                };
                colliderDic["上半身"].Add(collider);
            }
            #endregion

            // Pauses the iterator so a coroutine driver can resume it later. The collider groups
            // are already attached, and the pools stay in scope for the spring bone stage.
            yield return null;

            #region ---------- VRMSpringBone ----------
            // Returns the physics root candidates below one transform. Recursion descends only
            // through nodes whose names carry none of the markers. A "_yure_hard_" or
            // "_yure_soft_" node is taken itself. Any other "_yure_" node contributes its parent
            // instead. In both cases that node's subtree is not searched further.
            Func<Transform, List<Transform>> searchPhysicsBoneListFunction = (Transform searchTransform) =>
            {
                List<Transform> result = new List<Transform>();

                // Declared as null first so the lambda can refer to itself when recursing.
                Action<Transform> recursiveSearch = null;
                recursiveSearch = (checkTransform) =>
                {
                    if (checkTransform.name.Contains("_yure_hard_") || checkTransform.name.Contains("_yure_soft_"))
                    {
                        #region 【親】_yure_hard_ or _yure_soft_
                        if (result.Contains(checkTransform) == false)
                        {
                            result.Add(checkTransform);
                        }
                        return;
                        #endregion
                    }
                    else if (checkTransform.name.Contains("_yure_hair_") || checkTransform.name.Contains("_yure_skirt_") || checkTransform.name.Contains("_yure_"))
                    {
                        #region 【孫】_yure_hair_ or _yure_skirt_ or _yure_
                        // result.Contains stops siblings from adding their shared parent twice.
                        // Example: a plain node with children "_yure_hair_A" and "_yure_hair_B" is
                        // added when A is visited and found already present when B is visited.
                        if (checkTransform.parent != null && result.Contains(checkTransform.parent) == false)
                        {
                            result.Add(checkTransform.parent);
                        }
                        return;
                        #endregion
                    }
                    else
                    {
                        for (int index = 0; index < checkTransform.childCount; index++)
                        {
                            recursiveSearch(checkTransform.GetChild(index));
                        }
                        return;
                    }
                };

                recursiveSearch(searchTransform);
                return result;
            };
            
            List<Transform> physicsRootBoneList = new List<Transform>();
            // Each direct child of root is searched on its own, and the lists are appended in
            // child order. The name of root itself is never tested.
            for (int i = 0; i < root.transform.childCount; i++)
            {
                List<Transform> list = searchPhysicsBoneListFunction(root.transform.GetChild(i));
                physicsRootBoneList.AddRange(list);
            }
            #endregion
            yield return null;

            #region ---------- VRMSpringBone ----------
            // One VRMSpringBone is created per candidate. A candidate whose own name holds
            // "_yure_" (the hard/soft case) becomes the single root bone. A parent added through
            // the grandchild rule has no "_yure_" in its name, because the recursion passed
            // through it, so every child GetChildren returns becomes a root bone.
            foreach (var physicsRootBone in physicsRootBoneList)
            {
                List<Transform> targetBoneList = new List<Transform>();

                if (physicsRootBone.name.Contains("_yure_"))
                {
                    #region _yure_xxx_xx 　のパターン (リボン)
                    targetBoneList.Add(physicsRootBone);
                    #endregion
                }
                else
                {
                    #region _yure_xxx_xx_s_xx 　のパターン
                    foreach (Transform childObject in physicsRootBone.GetChildren())
                    {
                        targetBoneList.Add(childObject);
                    }
                    #endregion
                }

                // If no root bones were collected, the candidate is skipped so that no spring bone
                // without roots is added.
                if(targetBoneList.Count == 0)
                {
                    continue;
                }

                List<VRM.VRMSpringBoneColliderGroup> colliderList = new List<VRM.VRMSpringBoneColliderGroup>();

                VRM.VRMSpringBone springBone = secondaryRoot.gameObject.AddComponent<VRM.VRMSpringBone>();
                springBone.RootBones = targetBoneList;
                // The category is decided only from the first root bone's name; for example, roots
                // [_yure_skirt_F, _yure_skirt_B] get the skirt settings. Skirts collide with the
                // hand and leg pools and set hitRadius to 0.025. Hair and the generic case collide
                // with the hand and upper-body pools and keep the component's default hitRadius.
                if (targetBoneList[0].name.Contains("_skirt_"))
                {
                    #region スカート系
                    springBone.m_comment = "スカート系";
                    springBone.m_stiffnessForce = 1f;
                    springBone.m_dragForce = 0.4f;
                    springBone.m_hitRadius = 0.025f;
                    colliderList.AddRange(colliderDic["腕"]);
                    colliderList.AddRange(colliderDic["足"]);
                    #endregion
                }
                else if(targetBoneList[0].name.Contains("_hair_"))
                {
                    #region 髪系
                    springBone.m_comment = "髪系";
                    springBone.m_stiffnessForce = 0.5f;
                    springBone.m_dragForce = 0.4f;
                    colliderList.AddRange(colliderDic["腕"]);
                    colliderList.AddRange(colliderDic["上半身"]);
                    #endregion
                }
                else
                {
                    #region スカート系・髪系以外
                    springBone.m_comment = "汎用";
                    springBone.m_stiffnessForce = 0.32f;
                    springBone.m_dragForce = 0.6f;
                    colliderList.AddRange(colliderDic["腕"]);
                    colliderList.AddRange(colliderDic["上半身"]);
                    #endregion
                }

                // When the chosen pools are all empty, ColliderGroups is left at the component's
                // default instead of being set to an empty array.
                if (0 < colliderList.Count)
                {
                    springBone.ColliderGroups = colliderList.ToArray();
                }
            }
            #endregion
            yield break;
        }
    }
}
