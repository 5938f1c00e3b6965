/*
 * A selectable button that adds a thumbnail image and a text label, both set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SCENE_EDIT
{
    public class SceneEditPartsCustomEditPointContentButton : ButtonSelectSystem
    {
        [SerializeField] private RawImage m_thumb;
        [SerializeField] private Text m_label;

        public RawImage Thumb => m_thumb;
        public Text Label => m_label;
    }
}
