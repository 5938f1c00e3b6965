using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a slider's value in a Text and keeps it up to date.
/// </summary>
public class SliderValueDisplayer : MonoBehaviour
{
	[SerializeField]
	private Slider m_Slider;

	[SerializeField]
	private Text m_Text;

	[SerializeField]
	private string m_Format = "0";

	private void Start()
	{
		m_Slider.onValueChanged.AddListener(UpdateText);
		UpdateText(m_Slider.value);
	}

	private void UpdateText(float value)
	{
		m_Text.text = value.ToString(m_Format);
	}
}
