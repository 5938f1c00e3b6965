using UnityEngine;

/// <summary>
/// Playback hooks are empty; Play does nothing when called.
/// </summary>
public class MovieTextureCtrl : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void Play()
	{
	}
}
