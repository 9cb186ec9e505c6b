/*
 * Keeps a grid of floor codes and a matching grid of entity slots. LoadMap reads the floor plan
 * through MapLoader, sizes the entity grid to it, records the entry ('E'), exit ('X') and
 * inventory ('I') cells, and has the MapRenderer on the same object redraw. Both layers are
 * indexed [x, y], and every access goes through IsInGrid first. AddEntity and Move keep each
 * entity's own position in step with its cell. Nothing else works until LoadMap has run, because
 * the layers and point arrays are null before then.
 */
using System.Collections.Generic;
using UnityEngine;

public class Map : MonoBehaviour
{
    public string mapPath;

    public int width;
    public int height;

    /// <summary>
    /// Indexed [x, y] with y = 0 as the bottom row, because MapLoader flips the file's rows. 'W'
    /// walls and 'I' inventory cells block walking.
    /// </summary>
    public char[,] floorLayer;
    /// <summary>
    /// Holds at most one entity per cell, with null meaning empty.
    /// </summary>
    public Entity[,] entityLayer;

    private Vector2Int[] entryPoints;
    private Vector2Int[] exitPoints;
    private Vector2Int[] inventoryPoints;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void LoadMap()
    {
        floorLayer = MapLoader.LoadFloorPlan(mapPath);
        width = floorLayer.GetLength(0);
        height = floorLayer.GetLength(1);
        // A fresh layer drops any entities placed during an earlier load.
        entityLayer = new Entity[width, height];
        AnalyizeMap();
        MapRenderer renderer = gameObject.GetComponent<MapRenderer>();
        if (renderer != null)
        {
            // Clearing first stops tiles from an earlier load from stacking under the new ones.
            renderer.ClearMap();
            renderer.RenderMap(this);
        }
        else
        {
            Debug.LogError("No MapRenderer found");
        }
    }
    public void ClearMap()
    {
        MapRenderer renderer = gameObject.GetComponent<MapRenderer>();
        if (renderer != null)
        {
            renderer.ClearMap();
        }
        else
        {
            Debug.LogError("No MapRenderer found");
        }
    }

    void AnalyizeMap()
    {
        List<Vector2Int> inEntryPoints = new List<Vector2Int>();
        List<Vector2Int> inExitPoints = new List<Vector2Int>();
        List<Vector2Int> inInventoryPoints = new List<Vector2Int>();
        // Scanning y in the outer loop orders each point array from the bottom row up, and left to
        // right within a row.
        for(int y = 0; y < height; y++)
        {
            for(int x = 0; x < width; x++)
            {
                switch(floorLayer[x, y])
                {
                    case 'E':
                        inEntryPoints.Add(new Vector2Int(x, y));
                        break;
                    case 'X':
                        inExitPoints.Add(new Vector2Int(x, y));
                        break;
                    case 'I':
                        inInventoryPoints.Add(new Vector2Int(x, y));
                        break;
                }
            }
        }

        entryPoints = inEntryPoints.ToArray();
        exitPoints = inExitPoints.ToArray();
        inventoryPoints = inInventoryPoints.ToArray();
    }

    public Vector2Int[] GetEntryPoints()
    {
        return entryPoints;
    }

    public Vector2Int[] GetExitPoints()
    {
        return exitPoints;
    }

    public Vector2Int[] GetInventoryPoints()
    {
        return inventoryPoints;
    }

    /// <summary>
    /// This test blocks walls and inventory cells and is the one Move uses, so entities never step
    /// onto inventory. The variant below blocks only walls.
    /// </summary>
    public bool IsTraversable(Vector2Int position, bool ignoreEntities)
    {
        if (!IsInGrid(position)) return false; // out of bounds
        if (!ignoreEntities && entityLayer[position.x, position.y] != null) return false; // there is an entity in the way
        char floor = floorLayer[position.x, position.y];
        return floor != 'W' && floor != 'I';
    }

    public bool IsTraversableIgnoreInventory(Vector2Int position, bool ignoreEntities)
    {
        if (!IsInGrid(position)) return false; // out of bounds
        if (!ignoreEntities && entityLayer[position.x, position.y] != null) return false; // there is an entity in the way
        char floor = floorLayer[position.x, position.y];
        return floor != 'W';
    }

    /// <summary>
    /// Checks only four directions, in the order north (+y), east, south, west. Example: at (0,0)
    /// on an open 3x3 map it returns (0,1) and (1,0), because south and west are off the grid.
    /// </summary>
    public Vector2Int[] GetTraversableNeighboors(Vector2Int p, bool ignoreEntities)
    {
        List<Vector2Int> points = new List<Vector2Int>();
        Vector2Int north = new Vector2Int(p.x, p.y + 1);
        if (IsTraversableIgnoreInventory(north, ignoreEntities))
        {
            points.Add(north);
        }

        Vector2Int east = new Vector2Int(p.x + 1, p.y);
        if (IsTraversableIgnoreInventory(east, ignoreEntities))
        {
            points.Add(east);
        }

        Vector2Int south = new Vector2Int(p.x, p.y - 1);
        if (IsTraversableIgnoreInventory(south, ignoreEntities))
        {
            points.Add(south);
        }

        Vector2Int west = new Vector2Int(p.x - 1, p.y);
        if (IsTraversableIgnoreInventory(west, ignoreEntities))
        {
            points.Add(west);
        }

        return points.ToArray();
    }

    public Entity GetEntity(Vector2Int p)
    {
        return GetEntity(p.x, p.y);
    }

    public Entity GetEntity(int x, int y)
    {
        // A cell off the grid returns null, just like an empty cell.
        if (!IsInGrid(x, y)) return null;
        return entityLayer[x, y];
    }

    public bool AddEntity(Entity entity, Vector2Int pos)
    {
        return AddEntity(entity, pos.x, pos.y);
    }

    public bool AddEntity(Entity entity, int x, int y)
    {
        // Returns false without overwriting anything when the cell is occupied or off the grid.
        if (IsInGrid(x, y) && entityLayer[x, y] == null)
        {
            entityLayer[x, y] = entity;
            entity.SetPosition(new Vector2Int(x, y), false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears whatever sits at the entity's stored position. It returns false only when that
    /// position is off the grid.
    /// </summary>
    public bool RemoveEntitiy(Entity entity)
    {
        if (IsInGrid(entity.position))
        {
            entityLayer[entity.position.x, entity.position.y] = null;
            return true;
        }
        return false;
    }

    public List<Entity> GetEntityOfTypeInRange(Vector2Int p, int radius, Entity.Type type)
    {
        List<Entity> result = new List<Entity>();

        // Scans a square, not a circle: radius 1 covers 9 cells, including p itself. A negative
        // radius returns an empty list.
        for(int y = -radius; y <= radius; y++)
        {
            for(int x = -radius; x <= radius; x++)
            {
                int _x = p.x + x;
                int _y = p.y + y;
                if (IsInGrid(_x, _y))
                {
                    Entity entity = entityLayer[_x, _y];
                    if (entity != null && entity.type == type)
                    {
                        result.Add(entity);
                    }
                }
            }
        }

        return result;
    }

    public bool Move(Entity entity, Vector2Int targetPosition)
    {
        if (IsTraversable(targetPosition, false))
        {
            // The old cell is cleared before the target is written, so the entity ends up in
            // exactly one cell.
            entityLayer[entity.position.x, entity.position.y] = null;
            entityLayer[targetPosition.x, targetPosition.y] = entity;
            entity.SetPosition(targetPosition, true);
            return true;
        }
        return false;
    }

    public bool MoveBy(Entity entity, Vector2Int offset)
    {
        // An offset of (0,0) returns false, because the entity's own cell counts as occupied.
        Vector2Int targetPosition = entity.position + offset;
        return Move(entity, targetPosition);
    }

    public bool IsPath(Vector2Int position)
    {
        return IsInGrid(position) && (floorLayer[position.x, position.y] == 'P');
    }

    public bool IsInventory(Vector2Int position)
    {
        return IsInGrid(position) && (floorLayer[position.x, position.y] == 'I');
    }

    public bool IsInGrid(Vector2Int p)
    {
        return (0 <= p.x && p.x < width && 0 <= p.y && p.y < height);
    }

    public bool IsInGrid(int x, int y)
    {
        return (0 <= x && x < width && 0 <= y && y < height);
    }

}
