using UnityEngine;
using UnityEngine.UI;


using UnityEngine.SceneManagement;

public class SceneVRMiniGameDummy : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        // Both calls log whether SetActiveScene succeeded. The call is repeated in Start in case
        // the scene was not loaded yet during Awake.
        Debug.Log("Awake + " + SceneManager.SetActiveScene(SceneManager.GetSceneByName("SceneVRMiniGameDummy")));
    }

    void Start()
    {
        Debug.Log("Start + " + SceneManager.SetActiveScene(SceneManager.GetSceneByName("SceneVRMiniGameDummy")));
    }

    // Update is called once per frame
    void Update()
    {

    }
}
