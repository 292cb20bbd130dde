/*
 * Shows an error image and plays sound 17 when this trigger touches a wall- or door-tagged
 * collider, and hides the image when a wall, door or projectile leaves.
 */
using UnityEngine;
[System.Serializable]
public class checkClose : MonoBehaviour
{
    public Animator errorImage;
    public GameObject soundController;
    public checkClose()
    {
    }

    public virtual void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "wall" || col.gameObject.tag == "door")
        {
            errorImage.Play("showError");
            ((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(17);
        }
    }

    public virtual void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "wall" || col.gameObject.tag == "door" || col.gameObject.tag == "projectile")
            errorImage.Play("hideError");
    }

    public virtual void Main()
    {
    }
}
