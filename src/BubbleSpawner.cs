/*
 * Spawns bubbles at random horizontal positions every two seconds. Each tick makes six bubbles at
 * fixed depths from -50 to -300, unless the Fisher is in its ReadyDoubleClick state. Each new
 * bubble gets the same Fisher reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject PrefabBubbleObject;
    [SerializeField]
    private Fisher Fisher;

    private float MaxLeft;
    private float MaxRight;

    private void Start()
    {
        Camera camera = Camera.main;
        // The bounds are inset 2 world units from the left and right screen edges, so bubbles
        // spawn away from the edges.
        MaxLeft = camera.ScreenToWorldPoint(Vector3.zero).x + 2;
        MaxRight = camera.ScreenToWorldPoint(Vector3.right * Screen.width).x - 2;

        StartCoroutine(EverySpawnBubble());
    }

    private IEnumerator EverySpawnBubble()
    {
        // One WaitForSeconds instance is reused for every loop pass, giving a 2 second period.
        WaitForSeconds waitForSeconds = new WaitForSeconds(2);

        while (true)
        {
            // The state is checked only once per tick, so skipped ticks make no bubbles and are
            // not made up later.
            if(Fisher.NowState != FishingNowState.ReadyDoubleClick)
            {
                SpawnBubble(-50f);
                SpawnBubble(-100f);
                SpawnBubble(-150f);
                SpawnBubble(-200f);
                SpawnBubble(-250f);
                SpawnBubble(-300f);
            }
            

            yield return waitForSeconds;
        }
    }

    private void SpawnBubble(float spawnY)
    {
        // The x position is random between the screen-inset bounds. The y position is the fixed
        // depth passed in, and z is 0.
        GameObject spawnObject = GameObject.Instantiate(PrefabBubbleObject, new Vector3(UnityEngine.Random.Range(MaxLeft, MaxRight), spawnY, 0), Quaternion.identity);

        // Assumes the bubble prefab carries a BubbleObject component.
        spawnObject.GetComponent<BubbleObject>().SetFisher(Fisher);
    }
}
