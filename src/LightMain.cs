/*
 * Controls the Light component on the same GameObject as the main light. Awake caches that Light,
 * so every setter, getter and Reset needs Awake to have run first. Start and every later level
 * load force the global ambient light to black with zero intensity. Reset puts back a fixed
 * rotation, white colour, the default intensity and shadow settings, and clears ambient again.
 */
using UnityEngine;

// ********************************************************************************
//
/// LightMain
/**
 \brief
 メインライト クラス
*/
//
// ********************************************************************************
public class LightMain : MonoBehaviour
{
	private Light m_light;
	private const float DefaultLightIntensity = 0.95f; //初期値
	private const float DefaultShadowStrength = 0.098f;



	/// <summary>
	/// ライトを探して変数に格納
	/// </summary>
	public void Awake()
	{
		//mainライトを探して格納
		m_light = GetComponent<Light>();

		NDebug.Assert(m_light != null, "メインライトが設定されていません。");
	}

	private void Start()
	{
		ResetIntensity();
		RenderSettings.ambientLight = new Color(0f, 0f, 0f);
		RenderSettings.ambientIntensity = 0;
	}

	/// <summary>
	/// RenderSettings belong to each scene, so ambient is cleared again after each load; otherwise
	/// the new scene's own ambient values would apply.
	/// </summary>
	public void OnLevelWasLoaded(int level)
	{
		RenderSettings.ambientLight = new Color(0f, 0f, 0f);
		RenderSettings.ambientIntensity = 0;
	}


	/// <summary>
	/// 光の向きを変更
	/// </summary>
	public void SetRotation(Vector3 f_vRot)
	{
		// Takes Euler angles in degrees, such as Reset's (40, 180, 18).
		gameObject.transform.rotation = Quaternion.Euler(f_vRot);
	}

	/// <summary>
	/// 光の強さを設定
	/// </summary>
	public void SetIntensity(float f_fVal)
	{
		m_light.intensity = f_fVal;
	}

	public float GetIntensity()
	{
		return m_light.intensity;
	}

	public void ResetIntensity()
	{
		m_light.intensity = DefaultLightIntensity;
	}

	
	/// <summary>
	/// 影の強さを設定
	/// </summary>
	public void SetShadowStrength(float value)
	{
		m_light.shadowStrength = value;
	}

	public float GetShadowStrength()
	{
		return m_light.shadowStrength;
	}

	/// <summary>
	/// 色を設定
	/// </summary>
	public void SetColor(Color color)
	{
		m_light.color = color;
	}

	public Color GetColor()
	{
		return m_light.color;
	}

	/// <summary>
	/// ライティングのデータを初期化
	/// </summary>
	public void Reset()
	{
		//一番最初の光の値で固定
		SetRotation(new Vector3(40f, 180f, 18f));

		//光の色を戻す
		m_light.color = Color.white;

		//光の強さを戻す
		ResetIntensity();

		//影の程度を初期化
		const float BIAS = 0.01f;
		// On the 0 to 1 shadow strength scale, 0.098 leaves shadows faint.
		m_light.shadowStrength = DefaultShadowStrength;
		m_light.shadowBias	= BIAS;

		RenderSettings.ambientLight = new Color(0f, 0f, 0f);
		RenderSettings.ambientIntensity = 0;
	}
}
