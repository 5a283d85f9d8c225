/*
 * The player's planet in the mini-level. Each frame it turns its up axis toward the mouse and
 * fires a shot every fireRate seconds. Aliens entering its trigger are destroyed and cost one
 * life, and at zero life GGJLevelManager.GameOver ends the round.
 */
using UnityEngine;

public class WorldController : MonoBehaviour
{
    public GameObject shotPrefab;
    public Transform shotPoint;
    public Vector3 upWorld;
    public int life = 5;
    public float fireRate = 1f;
    private float nextFire;
    void Update()
    {
        Vector3 mousePosWorld = GetMouseWorldPos();
        mousePosWorld.z = 1;
        transform.up = mousePosWorld - transform.position;
       
        // nextFire is an absolute time, so a lowered fireRate takes effect from the next shot.
        if (Time.time > nextFire)
        {
            nextFire = Time.time + fireRate;
            Fire();
        }
    }

    public void Fire()
    {
        Vector3 posToSpawn = shotPoint.position;
        // Spawns on z = 1, the plane that the aliens are spawned on.
        posToSpawn.z = 1;
        Instantiate(shotPrefab, posToSpawn, shotPoint.rotation);
    }
    /// <summary>
    /// Converts the mouse position at the near clip plane to world space and sets z to -0.1. Update
    /// then overrides z with 1 before aiming.
    /// </summary>
    public Vector3 GetMouseWorldPos()
    {
        Vector3 mousePos = Input.mousePosition;
        mousePos.z = Camera.main.nearClipPlane;
        Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(mousePos);
        mouseWorldPos.z = -0.1f;
        return mouseWorldPos;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Alien"))
        {
            life--;
            Destroy(collision.gameObject);
            if(life <= 0)
            {
                FindObjectOfType<GGJLevelManager>().GameOver();
            }
        }
    }
}
