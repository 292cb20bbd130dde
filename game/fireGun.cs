/*
 * Turns the gun to face the player every frame and fires pooled bullets one at a time from the
 * holster toward the target. shootBullet reschedules itself every gunDelay seconds, cycling
 * gun_index through bulletArray. resetBullets restarts that loop after half a second and
 * killBullets stops it, and both deactivate every bullet first.
 */
using UnityEngine;
[System.Serializable]
public class fireGun : MonoBehaviour
{
    public Transform playerPos;
    public Transform targetPos;
    public Transform holsterPos;
    public int speed;
    public int gun_index;
    public Animation gunAnimation;
    public GameObject[] bulletArray;
    public float gunDelay;
    public GameObject soundController;
    public fireGun()
    {
        speed = 100;
        gunDelay = 2;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        Vector3 dir = playerPos.position - transform.position;
        // The angle is measured in the x/y plane, so the rotation is about the z axis.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
        ((Transform)GetComponent(typeof(Transform))).rotation = Quaternion.Slerp(((Transform)GetComponent(typeof(Transform))).rotation, q, Time.deltaTime * speed);
    }

    public virtual void killBullets()
    {
        for (int i = 0; i < bulletArray.Length; i++)
        {
            ((bulletController)bulletArray[i].GetComponent(typeof(bulletController))).resetBullet();
            bulletArray[i].SetActive(false);
        }

        CancelInvoke("shootBullet");
    }

    public virtual void resetBullets()
    {
        // Cancelling first keeps only one shootBullet chain running, even if this is called while
        // the gun is firing.
        CancelInvoke("shootBullet");
        for (int i = 0; i < bulletArray.Length; i++)
        {
            ((bulletController)bulletArray[i].GetComponent(typeof(bulletController))).resetBullet();
            bulletArray[i].SetActive(false);
        }

        Invoke("shootBullet", 0.5f);
    }

    public virtual void shootBullet()
    {
        bulletArray[gun_index].SetActive(true);
        gunAnimation.Play("fire");
        ((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(19);
        ((bulletController)bulletArray[gun_index].GetComponent(typeof(bulletController))).fireBullet(targetPos.position, holsterPos.position);
        gun_index++;
        if (gun_index >= bulletArray.Length)
            gun_index = 0;
        
        Invoke("shootBullet", gunDelay);
    }

    public virtual void Main()
    {
    }
}
