/*
 * Reparents accessory objects under root to match attach-point edits on a TBody. The first stage
 * finds accessory slots with an enabled attach point and, for each such slot's object, gathers the
 * slot objects of the same MPN. The second stage turns those objects into hierarchy paths relative
 * to maidBody.m_Bones. The third stage resolves the paths under root and reparents each child to
 * its parent. Because the paths are the only link between the two trees, root must share m_Bones'
 * layout for lookups to succeed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using wf;

namespace VRMExporterCOM3D2
{
    public static class ConvertAttachPointParts
    {
        public static IEnumerator Exec(GameObject root, TBody maidBody)
        {
            // Either argument being null ends the iterator with no change.
            if (root == null || maidBody == null)
            {
                yield break;
            }

            #region ---------- 移動したパーツの検索 ----------
            Dictionary<GameObject, List<GameObject>> movedTBodySkins = new Dictionary<GameObject, List<GameObject>>();
            {
                // These are the accessory MPNs that are checked. Enum.Parse throws if a name is
                // not a member of MPN, which ends the iterator with an exception.
                string[] mpnNames = "acchat,headset,acckami,acckamisub,megane,acchead,hairt,hairaho,acckubi,acckubiwa,accmimi,acchana".Split(',');
                foreach (string mpnName in mpnNames)
                {
                    MPN mpn = (MPN)Enum.Parse(typeof(MPN), mpnName);
                    var attachInfoList = maidBody.GetAttachPointListFromMPN(mpn);
                    for (int attachCount = 0; attachCount < attachInfoList.Count; attachCount++)
                    {
                        var slotID = attachInfoList[attachCount].Key;
                        var attachPointName = attachInfoList[attachCount].Value;

                        // Only attach points with editing enabled count. The key is the object of
                        // the slot with that ID, and its list gathers every slot object of the
                        // current MPN. Duplicates are removed by instance ID, so repeated attach
                        // points do not list a child twice.
                        if (maidBody.GetEnableAttachPointEdit(slotID, attachPointName))
                        {
                            var tbodySkin = maidBody.GetSlot(slotID.ToString());
                            if (!movedTBodySkins.ContainsKey(tbodySkin.obj))
                            {
                                movedTBodySkins.Add(tbodySkin.obj, new List<GameObject>());
                            }
                            List<GameObject> movedTBodySkinList = movedTBodySkins[tbodySkin.obj];
                            foreach (var targetTBodySkin in maidBody.GetSlotListFromMPN(mpn))
                            {
                                if (movedTBodySkinList.Find(x => x.GetInstanceID() == targetTBodySkin.obj.GetInstanceID()) == null)
                                {
                                    movedTBodySkinList.Add(targetTBodySkin.obj);
                                }
                            }
                        }
                    }
                }
            }
            yield return null;
            #endregion
            #region ---------- 親子付け変換が必要なパーツの一覧作成 ----------
            Dictionary<string, List<string>> parentAndChildrensDic = new Dictionary<string, List<string>>();
            foreach (var keyValue in movedTBodySkins)
            {
                // Paths are taken relative to maidBody.m_Bones so the same strings can be resolved
                // under root in the last stage.
                string parentPath = wf.Utility.GetHierarchyPath(keyValue.Key.transform, maidBody.m_Bones.transform);
                if (!parentAndChildrensDic.ContainsKey(parentPath))
                {
                    parentAndChildrensDic.Add(parentPath, new List<string>());
                }
                List<string> childrenPathList = parentAndChildrensDic[parentPath];
                foreach (GameObject movedTBodySkin in keyValue.Value)
                {
                    childrenPathList.Add(wf.Utility.GetHierarchyPath(movedTBodySkin.transform, maidBody.m_Bones.transform));
                }
            }

            yield return null;
            #endregion

            #region ---------- 親子付け変換していく ----------
            // Objects that are missing on either side are logged and skipped, and the remaining
            // pairs are still converted.
            foreach (var keyValue in parentAndChildrensDic)
            {
                GameObject parentObject = UTY.GetChildObject(root, keyValue.Key, true);
                if (parentObject == null)
                {
                    UnityEngine.Debug.LogWarning("アタッチポイントの親オブジェクトPath[" + keyValue.Key + "]のオブジェクトが見つかりませんでした");
                    continue;
                }

                foreach (string childrenPath in keyValue.Value)
                {
                    GameObject childrenObject = UTY.GetChildObject(root, childrenPath, true);
                    if (childrenObject == null)
                    {
                        UnityEngine.Debug.LogWarning("アタッチポイントの子オブジェクトPath[" + childrenPath + "]のオブジェクトが見つかりませんでした");
                        continue;
                    }
                    // worldPositionStays is true, so each child keeps its world position, rotation
                    // and scale while its parent changes.
                    childrenObject.transform.SetParent(parentObject.transform, true);
                }
            }
            #endregion
            yield break;
        }
    }
}
