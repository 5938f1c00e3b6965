/*
 * Prepares the materials under root for VRM export as a coroutine. Any "_MainTex" or "_ShadowTex"
 * backed by a RenderTexture is copied into a new Texture2D, and "(Instance)" is stripped from
 * material names. Each material is then replaced by the result of VRMMaterialConverter.Execute
 * wherever that result is not null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VRMExporterCOM3D2 {
    public static class ConvertMaterial {
        /// <summary>
        /// A null root ends the coroutine at once without changes.
        /// </summary>
        public static IEnumerator Exec(GameObject root) {
            if (root == null) {
                yield break;
            }

            string[] aryTexName = new string[2] { "_MainTex", "_ShadowTex" };
            Renderer[] mrs = root.GetComponentsInChildren<Renderer>(true);
            foreach (Renderer mr in mrs) {
                // Reading Renderer.materials gives per-renderer material instances whose names
                // carry " (Instance)"; "Body (Instance)" becomes "Body".
                foreach (Material mat in mr.materials) {
                    if (0 <= mat.name.IndexOf("(Instance)")) {
                        mat.name = mat.name.Replace("(Instance)", string.Empty).TrimEnd();
                    }
                    foreach (string strProp in aryTexName) {
                        if (mat.HasProperty(strProp) == false) {
                            continue;
                        }
                        var rt = mat.GetTexture(strProp) as RenderTexture;
                        if (rt == null) {
                            continue;
                        }
                        var snapTex = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false, false);
                        snapTex.name = mat.name + strProp;
                        // Colons are replaced, so "Mat:1_MainTex" becomes "Mat_1_MainTex".
                        snapTex.name = snapTex.name.Replace(":", "_");
                        // ReadPixels copies from the active RenderTexture, so the previous one is
                        // saved and restored right after the read.
                        var rtBack = RenderTexture.active;
                        RenderTexture.active = rt;
                        snapTex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
                        RenderTexture.active = rtBack;
                        yield return null;
                        // Apply uploads the read pixels before the texture replaces the
                        // RenderTexture on the material.
                        snapTex.Apply();
                        mat.SetTexture(strProp, snapTex);
                        yield return null;
                    }
                }
            }

            var VRMMToon = Shader.Find("VRM/MToon");
            var VRMUnlitTexture = Shader.Find("VRM/UnlitTexture");
            var dicChangeShaders = new Dictionary<string, Shader>
            {
                { "CM3D2/Toony_Lighted", VRMMToon },
                { "CM3D2/Toony_Lighted_Hair_Outline", VRMMToon },
                { "CM3D2/Toony_Lighted_Hair_Outline_Tex", VRMMToon },
                { "CM3D2/Toony_Lighted_Outline", VRMMToon },
                { "CM3D2/Toony_Lighted_Outline_Tex", VRMMToon },
                { "CM3D2/Toony_Lighted_Outline_Trans", VRMMToon },
                { "CM3D2/Toony_Lighted_Trans", VRMMToon },
                { "CM3D2/Toony_Lighted_Trans_NoZ", VRMMToon },
                { "CM3D2/Toony_Lighted_Trans_NoZTest", VRMMToon },
                { "CM3D2/Lighted_Trans", VRMMToon },
                { "CM3D2/Mosaic", VRMMToon },
                { "Unlit/Texture", VRMUnlitTexture }
            };
            var materialNameMap = new Dictionary<string, int>();

            Renderer[] renderers = root.GetComponentsInChildren<Renderer>(true);
            foreach (Renderer renderer in renderers) {
                // The array is a copy, so it is assigned back after each replacement for the
                // change to reach the renderer.
                Material[] materials = renderer.materials;
                for (int nM = 0; nM < materials.Length; nM++) {
                    Material destMat = VRMMaterialConverter.Execute(materials[nM]);
                    // A null result leaves the original material in place.
                    if (destMat == null) {
                        continue;
                    }
                    // The converted material keeps the name cleaned in the first pass.
                    destMat.name = materials[nM].name;
                    materials[nM] = destMat;
                    renderer.materials = materials;
                    yield return null;
                }
            }
        }
    }
}
