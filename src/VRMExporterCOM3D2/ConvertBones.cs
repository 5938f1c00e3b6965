/*
 * Merges the separately skinned parts of a cloned character into its one body skeleton, then
 * builds a humanoid Avatar for it, as a coroutine. Each child whose name starts with "_SM_" has
 * its own "Bip01" tree. Bones that the body lacks are moved onto the body bone that has their
 * parent's name, and every SkinnedMeshRenderer is repointed at body bones matched by name. The
 * duplicate tree is then destroyed. HumanBodyBoneNameHolder maps HumanBodyBones to transform
 * names, and that map plus the local pose of every transform under root form the HumanDescription.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniGLTF;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRM;

namespace VRMExporterCOM3D2
{
    public static class ConvertBones
    {
        public static IEnumerator Exec(GameObject root, GameObject vrmWorkData)
        {
            List<Transform> listBodyBone = new List<Transform>();
            Transform trBoneRoot = root.transform.Find("Bip01");
            // listBodyBone holds the body skeleton in depth-first order; every later match is a
            // linear search on it by name, so the first body bone with a given name wins.
            ExportManager.RecursiveSkeleton(trBoneRoot, ref listBodyBone);
            // ToArray takes a snapshot because the loop reparents and destroys children of root.
            foreach (Transform ctChild in root.transform.GetChildren().ToArray())
            {
                // IndexOf returning 0 means the name starts with the prefix, so any child starting
                // with "Bip01" is left as is.
                if (ctChild.name.IndexOf("Bip01") == 0)
                {
                    continue;
                }
                if (ctChild.name.IndexOf("_SM_") == 0)
                {
                    Transform trSMRoot = ctChild.Find("Bip01");
                    if (trSMRoot == null)
                    {
                        Debug.LogWarning(ctChild.name + " に Bip01 がありませんでした。");
                        continue;
                    }

                    List<Transform> listNoBodyBoneRoot = new List<Transform>();
                    // Only the topmost bones whose names are not in the body list are collected;
                    // their subtrees stay attached and move with them.
                    ExportManager.RecursiveSearchNoBodyBone(trSMRoot, listBodyBone, ref listNoBodyBoneRoot);
                    foreach (Transform trNB in listNoBodyBoneRoot)
                    {
                        // An extra bone whose parent is named P is moved under the body bone named
                        // P.
                        var newParent = listBodyBone.Find(a => a.name == trNB.parent.name);
                        if (newParent == null)
                        {
                            Debug.LogWarning("親がみつかりません。" + trNB.parent.name);
                            continue;
                        }
                        // This must happen before trSMRoot is destroyed below, or these extra
                        // bones would be destroyed with it.
                        trNB.parent = newParent;
                    }
                    var meshrs = ctChild.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                    foreach (var meshr in meshrs)
                    {
                        if (meshr.rootBone != null)
                        {
                            var newRootBone = listBodyBone.Find(a => a.name == meshr.rootBone.name);
                            meshr.rootBone = newRootBone;
                        }

                        // A bone with no body counterpart keeps its own transform; under the
                        // part's Bip01 that is one of the extra bones just moved or lies beneath
                        // one.
                        var trSrcBones = meshr.bones;
                        var trNewBones = new Transform[trSrcBones.Length];
                        for (int nB = 0; nB < trSrcBones.Length; ++nB)
                        {
                            Transform trB = trSrcBones[nB];
                            Transform trNewBone = listBodyBone.Find(a => a.name == trB.name);
                            if (trNewBone != null)
                            {
                                trB = trNewBone;
                            }
                            trNewBones[nB] = trB;
                            // Yields after indices 0, 5, 10 and so on, so a renderer with 12 bones
                            // yields three times.
                            if (nB % 5 == 0)
                            {
                                yield return null;
                            }
                        }
                        // The array is assigned whole because the bones getter returns a copy, and
                        // edits to it alone would not reach the renderer.
                        meshr.bones = trNewBones;
                    }

                    // Detaching first takes the tree out of the hierarchy at once, since
                    // Object.Destroy only takes effect later in the frame.
                    trSMRoot.parent = null;
                    Object.Destroy(trSMRoot.gameObject);
                    yield return null;
                    // Of the part's remaining children, only those with a SkinnedMeshRenderer on
                    // themselves are kept.
                    foreach (Transform ct in ctChild.GetChildren().ToArray())
                    {
                        if (ct.GetComponent<SkinnedMeshRenderer>() != null)
                        {
                            continue;
                        }
                        ct.parent = null;
                        Object.Destroy(ct.gameObject);
                    }
                }
                else
                {
                    // Any other child of root is kept only if it carries a SkinnedMeshRenderer
                    // itself.
                    if (ctChild.GetComponent<SkinnedMeshRenderer>() == null)
                    {
                        ctChild.parent = null;
                        Object.Destroy(ctChild.gameObject);
                    }
                }
            }

            var holder = vrmWorkData.GetComponent<TransformDataHolder>();
            // ExportManager.Execute stored the default local rotations for "Eye_L" and "Eye_R" in
            // this holder; they go to ApplyData with the merged skeleton before its pose is read
            // below.
            holder.ApplyData(root.transform.Find("Bip01"));
            yield return null;

            var transformDefinition = new Dictionary<string, string>();
            var boneNameHolder = vrmWorkData.GetComponent<HumanBodyBoneNameHolder>();
            foreach (HumanBodyBones humanBodyBone in System.Enum.GetValues(typeof(HumanBodyBones)))
            {
                // LastBone marks the end of the enum rather than a bone, so the loop stops there.
                if (humanBodyBone == HumanBodyBones.LastBone)
                {
                    break;
                }

                var childBoneName = boneNameHolder.GetBoneName(humanBodyBone);
                if (childBoneName == null)
                {
                    continue;
                }
                // The last argument is false only for LeftEye, RightEye and Jaw, and true for every
                // other bone.
                Transform transform = CMT.SearchObjName(root.transform, childBoneName, !(HumanBodyBones.LeftEye <= humanBodyBone && humanBodyBone <= HumanBodyBones.Jaw));
                if (transform == null)
                {
                    continue;
                }
                transformDefinition.Add(System.Enum.GetName(typeof(HumanBodyBones), humanBodyBone), transform.name);
            }

            yield return null;

            var humanTraitBoneNames = HumanTrait.BoneName;
            var humanBones = new List<HumanBone>(humanTraitBoneNames.Length);
            for (var i = 0; i < humanTraitBoneNames.Length; i++)
            {
                var humanName = humanTraitBoneNames[i];
                string boneName;
                // HumanTrait names may contain spaces, so they are stripped to match the enum-name
                // keys; "Left Thumb Proximal" becomes "LeftThumbProximal".
                if (transformDefinition.TryGetValue(humanName.Replace(" ", string.Empty), out boneName))
                {
                    var humanBone = new HumanBone
                    {
                        humanName = humanName,
                        boneName = boneName,
                        limit = { useDefaultValues = true }
                    };
                    humanBones.Add(humanBone);
                }
                else
                {
                    // Each unmapped human bone is logged, optional ones included, and is left out
                    // of the description.
                    Debug.LogWarning("not fund humanBone.\n" + humanName);
                }
            }
            yield return null;

            //SkeletonBoneをもらう
            List<Transform> skeletonTransforms = new List<Transform>();

            trBoneRoot = root.transform.Find("Bip01");
            // The search starts at root, so the list holds root and every descendant, mesh objects
            // included, in depth-first order.
            ExportManager.RecursiveSkeleton(root.transform, ref skeletonTransforms);


            var skeletonBones = new List<SkeletonBone>(skeletonTransforms.Count);
            for (int i = 0; i < skeletonTransforms.Count; ++i)
            {
                Transform bone = skeletonTransforms[i];
                // Each entry records the current local pose, which the Avatar takes as its rest
                // pose.
                var sb = new SkeletonBone();
                sb.name = bone.name;
                sb.position = bone.localPosition;
                sb.rotation = bone.localRotation;
                sb.scale = bone.localScale;
                skeletonBones.Add(sb);
            }


            var humanDesc = new HumanDescription
            {
                // HumanBone mapping
                human = humanBones.ToArray(),
                skeleton = skeletonBones.ToArray(),
                //定義済み
                upperArmTwist = 0.5f,
                lowerArmTwist = 0.5f,
                upperLegTwist = 0.5f,
                lowerLegTwist = 0.5f,
                armStretch = 0.05f,
                legStretch = 0.05f,
                feetSpacing = 0.0f,
                hasTranslationDoF = false
            };
            yield return null;


            var avatar = AvatarBuilder.BuildHumanAvatar(root, humanDesc);
            if (avatar != null)
            {
                // An invalid or non-humanoid Avatar ends the coroutine here, so no Animator is set
                // and the mesh renaming below is skipped.
                if (!avatar.isValid || !avatar.isHuman)
                {
                    Debug.LogWarning("setup error");
                    yield break;
                }
                var animator = root.GetComponent<Animator>();
                if (animator == null)
                {
                    animator = root.AddComponent<Animator>();
                }
                animator.avatar = avatar;

            }
            else
            {
                Debug.LogWarning("Avatarの作成に失敗。" + root.name);
            }

            // Without the true flag only renderers on active objects are visited; a mesh with an
            // empty name takes its GameObject's name.
            foreach (var r in root.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                if (r.sharedMesh != null && string.IsNullOrEmpty(r.sharedMesh.name))
                {
                    r.sharedMesh.name = r.gameObject.name;
                }
            }
        }
    }
}
