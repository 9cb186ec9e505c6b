/*
 * Keeps the number of live shoppers at a target count. SpawnInitialAis fills the store at once.
 * After that, each Step adds at most one shopper at an entry point. Shoppers that ask to exit are
 * removed from the list and the map, then destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIWrangler : MonoBehaviour
{
    public List<ShopperAI> activeAis = new List<ShopperAI>();
    public GameObject[] shopperTemplates;

    public int desiredShopperCount;

    private Map map;

    // Start is called before the first frame update
    void Start()
    {
        map = FindObjectOfType<Map>();
    }

    // Update is called once per frame
    void Update()
    {
  
    }

    public void SpawnInitialAis()
    {
        while(activeAis.Count < desiredShopperCount)
        {
            SpawnAi(false);
        }
    }

    public void Step()
    {
        if (activeAis.Count < desiredShopperCount)
        {
            SpawnAi(true);
        }
    }

    public void RequestExit(ShopperAI ai)
    {
        activeAis.Remove(ai);
        map.RemoveEntitiy(ai);
        Destroy(ai.gameObject);
    }

    public void SpawnAi(bool entrance) {

        GameObject prefab = shopperTemplates[Random.Range(0, shopperTemplates.Length)];

        Vector2Int position;
        if (entrance)
        {
            Vector2Int[] entryPoints = map.GetEntryPoints();
            position = entryPoints[Random.Range(0, entryPoints.Length)];
        } 
        else
        {
            // Initial shoppers may appear on any grid cell, not only at entry points.
            position = new Vector2Int(Random.Range(0, map.width), Random.Range(0, map.height));
        }

        // When the chosen cell is not traversable, nothing is spawned. Step tries again on its
        // next call, and SpawnInitialAis keeps drawing new cells.
        if (map.IsTraversable(position, false))
        {
            GameObject g = Instantiate(prefab, new Vector3(position.x, position.y, 1), Quaternion.identity);
            ShopperAI ai = g.GetComponent<ShopperAI>();
            ai.map = map;

            activeAis.Add(ai);
            map.AddEntity(ai, position);
        }
    }
}
