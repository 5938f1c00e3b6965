/*
 * Holds a CircleCommandUI, hooks a decide callback into it at Start, and toggles its GameObject on
 * or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleListSelectUI : MonoBehaviour
{

	[SerializeField] private CircleCommandUI m_CircleCommandUI;

	public CircleCommandUI circleCommandUI { get { return m_CircleCommandUI; } }

	void Start()
	{
		// += chains onto funcDecide. This callback always returns false, so onDecide never fires
		// through it.
		circleCommandUI.funcDecide += CallbackDecide;
	}

	private void SetActiveUI(GameObject UI, bool active)
	{
		if (UI.activeSelf && !active)
		{
			UI.SetActive(false);
		}
		else if (!UI.activeSelf && active)
		{
			UI.SetActive(true);
		}
	}

	public void SetActiveUI(bool active)
	{
		SetActiveUI(m_CircleCommandUI.gameObject, active);
	}

	private bool CallbackDecide()
	{
		return false;
	}
}
