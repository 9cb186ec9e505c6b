/*
 * Builds the visible map by placing one prefab per cell as a child of this object. Each floor code
 * picks a random variant from its array, and walls pick a sprite based on which neighbours are
 * walls. ClearMap destroys every child so that a reload starts from nothing.
 */
using UnityEngine;

public class MapRenderer : MonoBehaviour
{
    public GameObject[] floorTiles;
    public GameObject[] pathTiles;
    public GameObject[] inventoryTiles;
    public GameObject[] entryTiles;
    public GameObject[] exitTiles;

    public GameObject wallTile;
    public Sprite[] wallTileSprites;

    public void RenderMap(Map map)
    {
        int mapLayer = LayerMask.NameToLayer("Map");
        for(int y = 0; y < map.height; y++)
        {
            for(int x = 0; x < map.width; x++)
            {
                char floor = map.floorLayer[x, y];
                GameObject prefab = GetTile(floor);
                // Cell coordinates become world x and y, one unit per cell, at z = -1.
                Vector3 position = new Vector3(x, y, -1);
                GameObject tile = Instantiate(prefab, position, Quaternion.identity, transform);
                tile.name = floor.ToString() + " [" + x + ", " + y + "]";
                tile.layer = mapLayer;
                tile.tag = "MapTile";
                if (floor == 'W')
                {
                    SetWallTileSprite(tile.GetComponent<SpriteRenderer>(), map, x, y);
                }
            }
        }
    }

    public void ClearMap()
    {
        // Goes backwards because each immediate destroy shrinks childCount and shifts the later
        // indices.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// The int form of Random.Range excludes its maximum, so each index is valid, but an empty
    /// array throws. Any code other than the five listed gets a floor tile.
    /// </summary>
    private GameObject GetTile(char c)
    {
        switch(c){
            case 'W':
                return wallTile;
            case 'P':
                return pathTiles[UnityEngine.Random.Range(0, pathTiles.Length)];
            case 'I':
                return inventoryTiles[UnityEngine.Random.Range(0, inventoryTiles.Length)];
            case 'E':
                return entryTiles[UnityEngine.Random.Range(0, entryTiles.Length)];
            case 'X':
                return exitTiles[UnityEngine.Random.Range(0, exitTiles.Length)];
            default:
                return floorTiles[UnityEngine.Random.Range(0, floorTiles.Length)];
        }
    }

    public void SetWallTileSprite(SpriteRenderer spriteRenderer, Map map, int x, int y)
    {
        short i = TestAdjacentWalls(map, x, y);
        spriteRenderer.sprite = wallTileSprites[i];
    }

    /// <summary>
    /// Builds a 4-bit mask: north 1, east 2, south 4, west 8, with off-grid cells counted as walls.
    /// Example: walls only to the north and south give 5, so wallTileSprites needs 16 entries.
    /// </summary>
    private short TestAdjacentWalls(Map map, int x, int y)
    {
        short i = 0;
        if (!map.IsInGrid(x, y + 1) || map.floorLayer[x    , y + 1] == 'W') i |= 1;
        if (!map.IsInGrid(x + 1, y) || map.floorLayer[x + 1, y    ] == 'W') i |= 2;
        if (!map.IsInGrid(x, y - 1) || map.floorLayer[x    , y - 1] == 'W') i |= 4;
        if (!map.IsInGrid(x - 1, y) || map.floorLayer[x - 1, y    ] == 'W') i |= 8;
        return i;
    }
}
