/*
 * Holds the exit point where a player touching this portal reappears.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class portalController : MonoBehaviour {

    //my self
    public Transform targetPortal;
}
