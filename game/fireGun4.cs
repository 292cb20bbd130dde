/*
 * Fires four pooled bullets at once, bullet i from holsterPos[i] toward targetPos[i], then plays
 * the fire animation and sound 20 and reschedules itself every gunDelay seconds. resetBullets and
 * killBullets both deactivate every bullet and cancel the loop, and only resetBullets restarts it
 * after half a second. Unlike fireGun, it does not rotate toward anything.
 */
using UnityEngine;
[System.Serializable]
public class fireGun4 : MonoBehaviour
{
    public Transform[] targetPos;
    public Transform[] holsterPos;
    public int speed;
    public int gun_index;
    public Animation gunAnimation;
    public GameObject[] bulletArray;
    public float gunDelay;
    public GameObject soundController;
    public fireGun4()
    {
        speed = 100;
        gunDelay = 2;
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
        // Cancel before restarting so that repeated calls never stack parallel firing loops.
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
        // Indexes 0 to 3 are used directly, so bulletArray, targetPos and holsterPos each need at
        // least four entries or this throws.
        bulletArray[0].SetActive(true);
        bulletArray[1].SetActive(true);
        bulletArray[2].SetActive(true);
        bulletArray[3].SetActive(true);
        gunAnimation.Play("fire");
        ((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(20);
        ((bulletController)bulletArray[0].GetComponent(typeof(bulletController))).fireBullet(targetPos[0].position, holsterPos[0].position);
        ((bulletController)bulletArray[1].GetComponent(typeof(bulletController))).fireBullet(targetPos[1].position, holsterPos[1].position);
        ((bulletController)bulletArray[2].GetComponent(typeof(bulletController))).fireBullet(targetPos[2].position, holsterPos[2].position);
        ((bulletController)bulletArray[3].GetComponent(typeof(bulletController))).fireBullet(targetPos[3].position, holsterPos[3].position);
        gun_index++;
        
        Invoke("shootBullet", gunDelay);
    }

    public virtual void Main()
    {
    }
}
