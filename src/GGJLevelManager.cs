/*
 * Runs a hidden arcade level in which random aliens spawn on a timer while the world aims and
 * fires at the mouse. Each call to StartSecretLevel raises the next pop-up, and the third call
 * enables the world, hides the toDisable objects and starts spawning. Static per-type point counts
 * shorten the spawn interval and the world's fire interval. WorldController calls GameOver when
 * its life reaches zero, which shows the tallies and resets everything through ResetGameStats.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GGJLevelManager : MonoBehaviour
{
    public WorldController world;
    public List<AlienController> aliens;
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;
    public Image CGGJ;

    public static GGJLevelManager instance;
    private float nextSpawn;
    /// <summary>
    /// Seconds between spawns, shared through a static field. It starts at 2.5, but ResetGameStats
    /// sets it to 3.
    /// </summary>
    private static float spawnRate = 2.5f;
    private static int[] points = new int[5];

    /// <summary>
    /// Indexed by k in StartSecretLevel. Entry 0 is never shown because k is incremented first, and
    /// entry 4 is used by GameOver.
    /// </summary>
    string[] msg = new string[] { "", "Individuato pianeta", "Prepararsi all'invasione", "Livello segreto sbloccato!", "Pianeta annientato, ogni resistenza è inutile!" };

    public Text[] scores = new Text[4];

    public void Awake()
    {
        if (world == null)
        {
            world = FindObjectOfType<WorldController>();
        }
        instance = this;

        if (instance != null)
        {
            Debug.Log("Level manager found");
        }
    }

    /// <summary>
    /// Spawns at most once per spawnRate seconds, and only while running.
    /// </summary>
    private void Update()
    {
        if(running)
        if (Time.time > nextSpawn)
        {
            nextSpawn = Time.time + spawnRate;
            Spawn();
        }
    }
    /// <summary>
    /// Picks x in [minX, maxX] and y in [minY, maxY], then flips the sign of each with even odds,
    /// so aliens can appear in all four quadrants. z = 1 is the plane shots are fired on.
    /// </summary>
    public void Spawn()
    {
        AlienController alienToSpawn = aliens[Random.Range(0, aliens.Count)];
        Vector3 posToSpawn = new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), 1);
        posToSpawn.x *= Random.Range(0f, 10f) > 5f ? 1 : -1;
        posToSpawn.y *= Random.Range(0f, 10f) > 5f ? 1 : -1;

        AlienController myAlien = Instantiate(alienToSpawn, posToSpawn, Quaternion.identity);
        myAlien.center = world.transform;
    }

    /// <summary>
    /// Ids outside 0..4 are ignored. Each point adds 0.01 to the bar.
    /// </summary>
    public void AddPoint(int alienId)
    {
        Debug.Log(alienId);
        if (alienId >= 0 && alienId < points.Length)
        {
            Debug.Log("Add point type " + alienId);
            CGGJ.fillAmount += 0.01f;
            points[alienId]++;

            // Every fifth point of one type cuts the spawn interval by 0.5s, e.g. 2.5 to 2.0, down
            // to 0.5s.
            if(points[alienId] % 5 == 0 && spawnRate > 0.5f)
            {
                spawnRate -= 0.5f;
            }

            // The fire interval shrinks by 0.2s whenever a point is added while the type-4 count
            // is 3, 5, 7 or 11. Starting from 1.0, four such points leave 0.2.
            if (points[4] == 3 || points[4] == 5 || points[4] == 7 || points[4] == 11)
            {
                world.fireRate -= 0.2f;
            }
        }
    }
    /// <summary>
    /// Works like AddPoint but adds 0.05 to the bar per point. Only the upper bound is checked, so
    /// id must be non-negative.
    /// </summary>
    public void MakePoint(int id)
    {
        Debug.Log("Done -1");
        if (id < points.Length)
        {
            Debug.Log("Done 0");
            GGJLevelManager.instance.CGGJ.fillAmount += 0.05f;
            Debug.Log("Done 1");

            points[id]++;
            Debug.Log("Done 2");

            if (points[id] % 5 == 0 && spawnRate > 0.5f)
            {
                spawnRate -= 0.5f;
            }
            Debug.Log("Done 3");

            if (points[4] == 3 || points[4] == 5 || points[4] == 7 || points[4] == 11)
            {
                world.fireRate -= 0.2f;
            }
            Debug.Log("Done 4");
        }
    }
    public void Toggle()
    {
        GGJLevelManager.instance.gameObject.SetActive(!GGJLevelManager.instance.gameObject.activeSelf);
    }

    /// <summary>
    /// Counts StartSecretLevel calls and indexes both msg and aliens.
    /// </summary>
    int k = 0;
    public bool running = false;
    public GameObject[] toDisable;
    public GameObject gameOverPanel;
    /// <summary>
    /// Calls 1, 2 and 3 show msg[1] to msg[3]. On the third, the level starts and k moves to 4.
    /// </summary>
    public void StartSecretLevel()
    {
        k++;
        ChatApplication.instance.SendPopUp(msg[k], aliens[k].GetComponent<SpriteRenderer>().sprite, "@l!3n5 @73 c011!n9");
        if (k == 3)
        {
            world.gameObject.SetActive(true);
            for (int i = 0; i < toDisable.Length; i++)
            {
                toDisable[i].SetActive(false);
            }
            running = true;
            k++;
        }
    }
    /// <summary>
    /// The score labels merge types 1 and 2 into one tally, and all stats reset right after being
    /// shown.
    /// </summary>
    public void GameOver()
    {
        ChatApplication.instance.SendPopUp(msg[4], aliens[4].GetComponent<SpriteRenderer>().sprite, "Aliens are come");

        gameOverPanel.SetActive(true);
        scores[0].text = "x" + points[0];
        scores[1].text = "x" + (points[1] + points[2]);
        scores[2].text = "x" + points[3];
        scores[3].text = "x" + points[4];

        ResetGameStats();
    }
    /// <summary>
    /// Restores the level to its idle state: spawning stops, points clear, hidden objects return,
    /// aliens tagged Alien are destroyed and life goes back to 5.
    /// </summary>
    public void ResetGameStats()
    {
        k = 0;
        running = false; 
        world.gameObject.SetActive(false);
        spawnRate = 3;
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = 0;
        }
        for (int i = 0; i < toDisable.Length; i++)
        {
            toDisable[i].SetActive(true);
        }
        GGJLevelManager.instance.CGGJ.fillAmount = 0;
        GameObject[] spawnedAliens = GameObject.FindGameObjectsWithTag("Alien");

        foreach (var item in spawnedAliens)
        {
            Destroy(item);
        }

        world.life = 5;

    }
}
