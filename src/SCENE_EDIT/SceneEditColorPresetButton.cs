/*
 * Extends ButtonSelectSystem with three inspector-assigned UI references, a thumbnail image, a
 * second image and a text label, exposed through read-only properties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SCENE_EDIT
{
    public class SceneEditColorPresetButton : ButtonSelectSystem
    {
        [SerializeField]
        private Image m_thumb = null;
        [SerializeField]
        private Image m_empty = null;
        [SerializeField]
        private Text m_label = null;

        public Image Thumb { get { return m_thumb; } }
        public Image Empty { get { return m_empty; } }
        public Text Label { get { return m_label; } }
    }
    
}
