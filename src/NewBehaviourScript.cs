using UnityEngine;

/// <summary>
/// Empty MonoBehaviour; it adds nothing when attached.
/// </summary>
public class NewBehaviourScript : MonoBehaviour {

    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
    
    }
}
