/*
 * Graphic that drives a mask-cutout material. Start passes the mask texture and the graphic's
 * color to its material. The Range property stores a cutout value and sends it to the separately
 * serialized mat.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.RawImage))]
[RequireComponent(typeof(Mask))]
public class UGuiRule : Graphic, IFade
{
    [SerializeField]
    private Texture maskTexture;

    [SerializeField]
    [Range(0, 1)]
    private float cutoutRange;

    [SerializeField]
    private Material mat;

    [SerializeField]
    private RenderTexture rt;

    [SerializeField]
    private Texture texture;

    protected override void Start()
    {
        base.Start();
        UpdateMaskTexture(maskTexture);
    }

    public void UpdateMaskTexture(Texture texture)
    {
        material.SetTexture("_MaskTex", texture);
        material.SetColor("_Color", color);
    }

    public float Range
    {
        get { return cutoutRange; }
        set { cutoutRange = value; UpdateMaskCutout(cutoutRange); }
    }

    private void UpdateMaskCutout(float range)
    {
        mat.SetFloat("_Range", range);

        Mask _mask = GetComponent<Mask>();
        // Switching the Mask off and on again makes it rebuild its masking so the new range takes
        // effect.
        _mask.enabled = false;
        _mask.enabled = true;
    }
}
