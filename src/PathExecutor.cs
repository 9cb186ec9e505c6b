/*
 * Walks an entity along a precomputed cell path, one cell per ExecuteStep. It asks the map to move
 * the entity and advances its index only when the move succeeds. It reports success, blockage or
 * arrival, and can check whether cells a few steps ahead are untraversable so the caller can plan
 * again.
 */
using UnityEngine;

public class PathExecutor
{
    private Map map;
    private readonly Entity entity;
    private Vector2Int[] path;
    private Transform transform;

    private Vector2Int gridPosition;
    private int pathIndex;

    public PathExecutor(Map map, Entity entity, Vector2Int[] path)
    {
        this.map = map;
        this.path = path;
        this.entity = entity;
        transform = entity.transform;
        gridPosition = new Vector2Int(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y));
        pathIndex = 0;
    }

    public StepResult ExecuteStep()
    {
        // path[0] is taken as the current cell, so arrival means the index sits on the last
        // element. An empty or single-cell path counts as reached at once.
        if (pathIndex >= path.Length - 1)
        {
            return StepResult.GOAL_REACHED;
        }

        Vector2Int nextPosition = path[pathIndex + 1];
        // After a failed move the index stays put, so the same cell is tried on the next call.
        if (map.Move(entity, nextPosition))
        {
            pathIndex++;

            DebugDraw();

            if (pathIndex >= path.Length - 1)
            {
                return StepResult.GOAL_REACHED;
            }
            else
            {
                return StepResult.SUCCESS;
            }
        }
        else
        {
            return StepResult.BLOCKED;
        }
    }

    public enum StepResult
    {
        SUCCESS, BLOCKED, GOAL_REACHED
    }

    public bool IsPathAheadBlocked(int lookAhead)
    {  
        for (int l = 1; l <= lookAhead; l++)
        {
            // Cells past the end of the path are not checked.
            if (pathIndex+l < path.Length)
            {
                Vector2Int next = path[pathIndex + l];
                if (!map.IsTraversable(next, false))
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void SetPosition(Vector2Int position)
    {
        gridPosition = position;

        transform.position = new Vector3(gridPosition.x, gridPosition.y, -1);
    }

    private void DebugDraw()
    {
        if (pathIndex < path.Length - 1)
        {
            for (int i = pathIndex; i < path.Length - 1; i++)
            {
                Vector3 from = new Vector3(path[i].x, path[i].y, 2);
                Vector3 to = new Vector3(path[i + 1].x, path[i + 1].y, 2);
                Debug.DrawLine(from, to, Color.black, 0.5f);
            }
        }
    }
}
