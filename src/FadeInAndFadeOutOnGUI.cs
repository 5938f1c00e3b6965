/*
 * Draws a flat, screen-covering colour overlay through the immediate-mode GUI. Awake builds a
 * solid white 32x32 texture once, OnGUI tints it with color at alpha 1 - intensity, and OnDestroy
 * frees the texture.
 */
using UnityEngine;

public class FadeInAndFadeOutOnGUI : MonoBehaviour
{
	private Texture2D		tex_	= null;
	public float intensity = 1;
	public Color color     = Color.black;

	private Rect render_rect_ = new Rect(0,0,8192,8192);
	private Vector2 window_size_ = Vector2.zero;
	public void Awake()
	{
		if(tex_ == null) 
		{
			tex_ = new Texture2D(32,32,TextureFormat.RGBA32,false);
			for(int h = 0; h < 32; ++h)
			{
				for(int w = 0; w < 32; ++w)
				{
					tex_.SetPixel(w,h,Color.white);
				}
			}
			tex_.Apply();
		}
		Update();
	}

	public void OnDestroy()
	{
		if(tex_ != null)
		{
			DestroyImmediate(tex_);
		}
	}


	public void Update()
	{
	}

	public void OnGUI()
	{
		if(tex_ != null && intensity < 1) 
		{
			Color bak = GUI.color;
			// The texture is white, so GUI.color alone sets the overlay colour. With intensity
			// 0.25 the alpha is 0.75, and at an intensity of 1 or more the guard skips drawing.
			GUI.color = new Color( color.r,color.g,color.b,1 - intensity);
			GUI.DrawTexture(render_rect_,tex_);
			GUI.color = bak;
		}
	}


	public bool UpdateRenderRect()
	{
		if(window_size_.x != Screen.width || window_size_.y != Screen.height)
		{
			window_size_.x = Screen.width;
			window_size_.y = Screen.height;

			return true;
		}
		return false;
	}
}
