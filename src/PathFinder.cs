/*
 * A* search over the map grid from a start cell to a goal cell. It returns the cells in order from
 * start to goal, or an empty array when no route exists. Step costs come from the kind of cell
 * entered, the estimate is Manhattan distance, and the constructor flag decides whether entities
 * on cells block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathFinder
{
    private Map map;
    private int offPathCost;
    private bool ignoreEntities;

    public PathFinder(Map map, int offPathCost, bool ignoreEntities)
    {
        this.map = map;
        this.offPathCost = offPathCost;
        this.ignoreEntities = ignoreEntities;
    }

    //implement a*
    public Vector2Int[] FindPath(Vector2Int start, Vector2Int goal)
    {
        Debug.Log("Path requesting");

        //Let g(xy) denote the cost of moving from tile x to adjacent tile y.
        //Let h(y, z) denote the estimated cost of moving from tile y to goal tile z.

        HashSet<Node> closedSet = new HashSet<Node>();
        // Open nodes stay in a list that is re-sorted by fScore after each expansion, so the
        // cheapest open node is at index 0.
        List<Node> openSet = new List<Node>();
        Dictionary<Node, Node> cameFrom = new Dictionary<Node, Node>();
        // There is one Node object per cell. Node compares by reference, so the sets and
        // dictionaries see the same cell as the same node only through this lookup.
        Dictionary<Vector2Int, Node> knownNodes = new Dictionary<Vector2Int, Node> ();

        Node startNode = new Node(start);
        openSet.Add(startNode);
        knownNodes.Add(start, startNode);

        startNode.fScore = EstimateCost(start, goal);
        startNode.gScore = 0;

        // The goal node is registered up front, so a neighbor on the goal cell reuses it.
        Node goalNode = new Node(goal);
        knownNodes.Add(goal, goalNode);

        while (openSet.Count > 0)
        {
            Node current = openSet[0]; //list is kept sorted

            if (current.position.Equals(goal))
            {
                return ReconstructPath(cameFrom, current).ToArray();
            }

            openSet.RemoveAt(0);
            closedSet.Add(current);

            Vector2Int[] neighboors = map.GetTraversableNeighboors(current.position, true);
            foreach (Vector2Int neigboor in neighboors)
            {
                // Other entities block unless ignored; the goal's own entity, such as the item a
                // shopper walks up to, does not.
                if (!ignoreEntities && !neigboor.Equals(goal) && map.GetEntity(neigboor) != null)
                {
                    continue;
                }

                Node neighboorNode;
                if (!knownNodes.TryGetValue(neigboor, out neighboorNode))
                {
                    neighboorNode = new Node(neigboor);
                    knownNodes.Add(neigboor, neighboorNode);
                }

                if (!closedSet.Contains(neighboorNode))
                {
                    // A node newly added here keeps its large default gScore until the comparison
                    // below lowers it.
                    if (!openSet.Contains(neighboorNode))
                    {
                        openSet.Add(neighboorNode);
                    }

                    // A cheaper route through current replaces the recorded parent and both
                    // scores.
                    float tentativeGScore = current.gScore + CalculateCost(current, neighboorNode);
                    if (tentativeGScore < neighboorNode.gScore)
                    {
                        if (cameFrom.ContainsKey(neighboorNode))
                        {
                            cameFrom[neighboorNode] = current;
                        }
                        else
                        {
                            cameFrom.Add(neighboorNode, current);
                        }

                        neighboorNode.gScore = tentativeGScore;
                        neighboorNode.fScore = neighboorNode.gScore + EstimateCost(neighboorNode, goalNode);
                    }
                }
            }

            // Sorting after the loop puts the lowest fScore first for the next pass. List.Sort is
            // not stable, so ties may come out in any order.
            openSet.Sort(); //list now sorted again since further ahead
        }

        Debug.LogError("Could not find path");
        return new Vector2Int[0];
    }

    private float EstimateCost(Node a, Node b)
    {
        return EstimateCost(a.position, b.position);
    }

    private float EstimateCost(Vector2Int a, Vector2Int b)
    {
        // Manhattan distance: from (0,0) to (3,2) it gives 5.
        return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y);
    }

    private float CalculateCost(Node a, Node b)
    {
        return CalculateCost(a.position, b.position);
    }

    private float CalculateCost(Vector2Int a, Vector2Int b)
    {
        // Cost depends only on the cell entered: 1 for a path cell, 100 for an inventory cell and
        // offPathCost for any other. With offPathCost 2, entering two path cells and then one
        // plain cell costs 4.
        if (map.IsPath(b)) {
            return 1;
        } else if (map.IsInventory(b)) {
            return 100;
        }

        return offPathCost;
    }

    private List<Vector2Int> ReconstructPath(Dictionary<Node, Node> cameFromMap, Node current)
    {
        List<Vector2Int> totalPath = new List<Vector2Int>();
        totalPath.Add(current.position);

        // Follows parent links back from the goal until it reaches the start, which has no parent.
        // The list is then reversed so it begins at the start.
        while (cameFromMap.ContainsKey(current))
        {
            cameFromMap.TryGetValue(current, out current);
            totalPath.Add(current.position);

        }

        totalPath.Reverse();
        return totalPath;
    }

    private class Node : IComparable<Node>
    {
        public Vector2Int position;
        /// <summary>
        /// The large default makes any real path cost lower, so the first route found to a node
        /// always replaces it.
        /// </summary>
        public float gScore = 1e16f; //Cost from start to this node
        public float fScore = 1e16f; //Cost from start to goal through this node

        public Node(Vector2Int position)
        {
            this.position = position;
        }

        public int CompareTo(Node other)
        {
            return fScore.CompareTo(other.fScore);
        }
    }
}
