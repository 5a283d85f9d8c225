/*
 * A projectile that moves along its up axis at speed units per second and destroys itself lifeTime
 * seconds after it spawns.
 */
using UnityEngine;

public class ShotController : MonoBehaviour
{
    public float speed = 2f;
    public float lifeTime = 15f;

    void Awake()
    {
        Invoke("DestroyByTime", lifeTime);
    }
    void Update()
    {
        transform.position += transform.up * speed * Time.deltaTime;
    }
    public void DestroyByTime()
    {
        Destroy(this.gameObject);
    }
}
