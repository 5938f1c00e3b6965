using UnityEngine;

public class RenderTexSaveInObject : MonoBehaviour
{
    /// <summary>
    /// Set on T key press; nothing shown reads it.
    /// </summary>
    private bool m_bKeyPress = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            m_bKeyPress = true;
        }
    }


    public void OnPreRender()
    {
    }

    /// <summary>
    /// Saves the camera's target texture as ARGB32 through UTY.SaveImage.
    /// </summary>
    void SaveRt()
    {
        Camera cam = this.GetComponent<Camera>();
        UTY.SaveImage(cam.targetTexture, null, TextureFormat.ARGB32);
    }
}
