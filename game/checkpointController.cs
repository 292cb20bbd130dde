/*
 * Stores a checkpoint number per object; it has no behaviour of its own.
 */
using UnityEngine;
[System.Serializable]
public class checkpointController : MonoBehaviour
{
    public int cp_nmb;
    public checkpointController()
    {
    }

    public virtual void Main()
    {
    }
}
