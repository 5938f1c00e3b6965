using UnityEngine;

/// <summary>
/// メイド選択シーン
/// </summary>
public class SceneMaidSelect : MonoBehaviour {
	
	/// <summary>
	/// Scene root component; Start and Update hold no logic.
	/// </summary>
	void Start()
	{
		
	}
	void Update()
	{
		
	}
}
