/*
 * Moves a pooled bullet toward a target at bulletSpeed units per second after fireBullet places it
 * at a base point. When it reaches the target, or hits a Player- or wall-tagged collider, it plays
 * a particle burst there and deactivates itself.
 */
using UnityEngine;
[System.Serializable]
public class bulletController : MonoBehaviour
{
    public Vector3 targetPosition;
    public bool moveBullet;
    public int bulletSpeed;
    public GameObject particleManager;
    public GameObject soundController;
    public bulletController()
    {
        targetPosition = Vector3.zero;
        bulletSpeed = 25;
    }

    public virtual void Update()
    {
        if (moveBullet)
        {
            float step = bulletSpeed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, step);
            // MoveTowards returns the target itself once it is within one step, so this equality
            // is reached; at speed 25 and 60 fps each step is about 0.42 units.
            if (transform.position == targetPosition)
            {
                ((particleController)particleManager.GetComponent(typeof(particleController))).bulletParticlePlay(targetPosition);
                resetBullet();
            }
        }
    }

    public virtual void resetBullet()
    {
        moveBullet = false;
        gameObject.SetActive(false);
    }

    public virtual void fireBullet(Vector3 target, Vector3 @base)
    {
        Vector3 position = transform.position;
        position.x = @base.x;
        transform.position = position;
        position = transform.position;
        position.y = @base.y;
        transform.position = position;
        // Only x and y are copied, so the target's z keeps whatever it held before, which is zero
        // from the constructor unless it is set elsewhere.
        targetPosition.x = target.x;
        targetPosition.y = target.y;
        moveBullet = true;
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Player" || collision.collider.tag == "wall")
        {
            ((particleController)particleManager.GetComponent(typeof(particleController))).bulletParticlePlay(((Transform)GetComponent(typeof(Transform))).position);
            moveBullet = false;
            ((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(21);
            gameObject.SetActive(false);
        }
    }

    public virtual void Main()
    {
    }
}
