/*
 * After a one-second delay, fires bullets from the cannon in endless bursts. Each burst swaps the
 * idle fire effect for the firing one and shoots 30 bullets 0.12 s apart. It then swaps the
 * effects back and pauses for one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PenguinBossEye : MonoBehaviour
{
    public Transform cannon;
    public GameObject bulletPrefab;

    private Transform _transform;

    public GameObject fire;
    public GameObject idleFire;

    public GameObject[] ignoreCollisionObjects;

    void Start ()
    {
        _transform = transform;
        StartCoroutine(shootRoutine());
    }

    IEnumerator shootRoutine()
    {
        yield return new WaitForSeconds(1f);
        while (true)
        {
            idleFire.SetActive(false);
            fire.SetActive(true);

            for(int i = 30; i > 0; --i)
            {
                // Spawned at (999, 999) under the eye; collisions with each ignoreCollisionObjects
                // collider are turned off before the bullet is placed at the cannon.
                GameObject bullet = (GameObject)Instantiate(bulletPrefab, new Vector3(999, 999, 0), Quaternion.identity, _transform);

                Collider2D bcol = bullet.GetComponent<Collider2D>();
                foreach(GameObject gameObject in ignoreCollisionObjects)
                {
                    Collider2D col = gameObject.GetComponent<Collider2D>();
                    Physics2D.IgnoreCollision(bcol, col);
                }

                bullet.transform.position = cannon.position;
                Vector3 bulletRot = cannon.rotation.eulerAngles;
                // The int overload of Random.Range gives a whole-degree spread from -20 to 19.
                bulletRot.z += Random.Range(-20, 20);
                bullet.transform.rotation = Quaternion.Euler(bulletRot);
                // The impulse is 200 along the cannon's left axis, flipped and scaled by the
                // cannon's x scale.
                Vector3 shootDir = cannon.localScale.x * -cannon.right * 200;

                bullet.GetComponent<Rigidbody2D>().AddForce(shootDir, ForceMode2D.Impulse);
                SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "penguinboss_laser" }, 0.7f);

                yield return new WaitForSeconds(0.12f);
            }

            idleFire.SetActive(true);
            fire.SetActive(false);

            yield return new WaitForSeconds(1f);
        }
    }
}
