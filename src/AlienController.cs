/*
 * Moves an alien toward a center point each frame while facing away from it. It is removed on
 * arrival, or when a "Shot"-tagged trigger hits it, which also scores through the level manager's
 * shared instance.
 */
using UnityEngine;

public class AlienController : MonoBehaviour
{
    public float speed = 1f;
    public Transform center;
    
    public GGJLevelManager ggjLvManager;
    
    public int alienId;

    // Update is called once per frame
    void Update()
    {
        // Points the local up axis away from the center, so the object faces outward while it
        // moves inward.
        transform.up = transform.position - center.position;
        transform.position =
            Vector3.MoveTowards(transform.position, center.position, Time.deltaTime * speed);
        // MoveTowards never overshoots the target, so the distance does fall below 0.05; removal
        // here adds no point.
        if(Vector3.Distance(transform.position, center.position) < 0.05f)
            Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Shot"))
        {
            Destroy(collision.gameObject);
            // Passes this alien's alienId through the static instance, not the ggjLvManager field.
            GGJLevelManager.instance.AddPoint(alienId);
            Destroy(gameObject);
        }
    }
}
