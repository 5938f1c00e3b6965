/*
 * Adds a serialized thumbnail RawImage, exposed read-only through Thumb, to the ButtonSelectSystem
 * base.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SCENE_EDIT
{
    public class SceneEditMenuItemContentButton : ButtonSelectSystem
    {
        [SerializeField]
        private RawImage m_thumb = null;

        public RawImage Thumb { get { return m_thumb; } }
    }
}
