/*
 * Builds the VRM meta for root from fixed texts, renders a thumbnail only when a VRMLookAtHead
 * sits on root or its children, and adds a VRMMeta holding the result.
 */
using System.Collections;
using UnityEngine;
using VRM;

namespace VRMExporterCOM3D2
{
    public static class AddVRMMeta
    {
        public static IEnumerator Exec(GameObject root)
        {
            if (root == null)
            {
                yield break;
            }

            //META
            var metaObject = ScriptableObject.CreateInstance<VRMMetaObject>();
            metaObject.Title = "VRM Title";
            metaObject.Version = "VRM Version";
            metaObject.Author = "(C)Sample Studio";
            metaObject.ContactInformation = "ContactInformation";
            metaObject.Reference = "Reference";
            yield return null;

            var lookAtHead = root.GetComponentInChildren<VRMLookAtHead>();
            if (lookAtHead != null)
            {
                //背景の黒い箱を見えなくする
                var backupPosition = root.transform.position;
                // Root is moved away only while the thumbnail is captured, then put back straight
                // after.
                root.transform.position = new Vector3(100f, 100f, -100f);

                metaObject.Thumbnail = lookAtHead.CreateThumbnail();
                metaObject.Thumbnail.name = "thumbnail";

                //卓の上にいるイメージDefault画像作成終了
                root.transform.position = backupPosition;
                yield return null;

                // Apply uploads the thumbnail's pixels to the texture, and it runs only in play
                // mode.
                if (Application.isPlaying)
                {
                    //これをしておかないと転送後にサムネイルがみつからないので再生時のみ実行する
                    metaObject.Thumbnail.Apply();
                }
            }

            //メタ情報付加
            var metaKey = root.AddComponent<VRMMeta>();
            metaKey.Meta = metaObject;
        }
    }
}
