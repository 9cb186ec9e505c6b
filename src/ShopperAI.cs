/*
 * Drives an autonomous shopper as a two-state machine. While shopping, it picks an item, paths to
 * the cell beside it, locks and inspects it, and gains satisfaction. Once satisfaction reaches the
 * threshold, it paths to a random exit and is removed there. Each Step adds speed to an energy
 * counter, and the shopper acts only when the counter reaches the threshold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopperAI : Entity
{

    private static readonly int ENERGY_THRESHOLD = 5;
    private static readonly int SATISFACTION_THRESHOLD = 1000;

    public AIBehaviourSettings settings;

    public enum State
    {
        SHOPPING, LEAVING
    }

    public int satisfaction;
    public int energy;
    public State currentState;

    private IStateHandler currentHandler;

    public ShopperAI() : base(Type.SHOPPER)
    {
        currentState = State.SHOPPING;
        currentHandler = new ShoppingStateHandler(this);
    }

    private void Start()
    {
        
    }

    public override void Step()
    {
        // Leftover energy carries over between steps. With speed 5 the shopper acts every Step;
        // with speed 2 it acts on steps 3, 5, 8 and so on.
        energy += settings.speed;
        if (energy >= ENERGY_THRESHOLD)
        {
            energy -= ENERGY_THRESHOLD;

            UpdateState();
            currentHandler.Step();
        }
    }

    /// <summary>
    /// Leaving switches back to shopping only when satisfaction falls to 0. Each leaving action
    /// costs satisfactionLoss, so a shopper that lingers on the way out starts shopping again with
    /// a fresh handler.
    /// </summary>
    private void UpdateState()
    {
        switch (currentState)
        {
            case State.SHOPPING:
                if (IsSatisfied())
                {
                    currentState = State.LEAVING;
                    currentHandler = new LeavingStateHandler(this);
                }
                break;
            case State.LEAVING:
                if (IsUnsatisfied())
                {
                    currentState = State.SHOPPING;
                    currentHandler = new ShoppingStateHandler(this);
                }
                break;
        }
    }

    private void LoseSatisfaction()
    {
        satisfaction = Mathf.Max(0, satisfaction - settings.satisfactionLoss);
    }

    private void GainSatisfaction()
    {
        satisfaction += settings.satisfactionGain;
    }

    private bool IsSatisfied()
    {
        return satisfaction >= SATISFACTION_THRESHOLD;
    }

    private bool IsUnsatisfied()
    {
        return satisfaction <= 0;
    }

    private Vector2Int GetGridPosition()
    {
        return new Vector2Int(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y));
    }

    /// <summary>
    /// Draws a standard normal sample. Points are drawn in the square until one falls strictly
    /// inside the unit circle, then one coordinate is scaled by sqrt(-2 ln s / s).
    /// </summary>
    public static float NextGaussian()
    {
        float v1, v2, s;
        do
        {
            v1 = 2.0f * Random.value - 1.0f;
            v2 = 2.0f * Random.value - 1.0f;
            s = v1 * v1 + v2 * v2;
        } while (s >= 1.0);

        return (v1 * Mathf.Sqrt(-2.0f * Mathf.Log(s) / s));
    }

    private class ShoppingStateHandler : IStateHandler
    {
        private readonly ShopperAI shopper;

        private Item targetItem;
        private PathExecutor pathExecutor;

        private int inspecting;

        public ShoppingStateHandler(ShopperAI shopper)
        {
            this.shopper = shopper;
        }

        public void Step()
        {
            // A new target resets inspection and plans a path that ignores entities. If no route
            // exists, the target is dropped and another is picked on the next action.
            if (targetItem == null)
            {
                if (SelectTarget())
                {
                    inspecting = 0;
                    if (!FindPath(true))
                    {
                        targetItem = null;
                        return;
                    }
                } 
                else
                {
                    // With nothing to pick, satisfaction is set to the threshold, so the next
                    // UpdateState sends the shopper out.
                    shopper.satisfaction = SATISFACTION_THRESHOLD;
                    return;
                }
            }

            // Inspection counts down one action at a time. At 0 the item is unlocked, satisfaction
            // rises and a new target is sought on the next action.
            if (inspecting > 0)
            {
                inspecting--;
                if (inspecting <= 0)
                {
                    targetItem.UnlockItem();
                    shopper.GainSatisfaction();
                    targetItem = null;
                    return;
                }
            }
            else if (pathExecutor != null)
            {
                // When a cell within the look-ahead is blocked, a random draw at or above patience
                // plans around entities and uses up this action. Patience 0 always plans again;
                // higher patience makes it rarer.
                if (pathExecutor.IsPathAheadBlocked(shopper.settings.pathLookAhead) && Random.value >= shopper.settings.patience)
                {
                    FindPath(false);
                    return;
                }

                PathExecutor.StepResult stepResult = pathExecutor.ExecuteStep();
                if (stepResult == PathExecutor.StepResult.GOAL_REACHED)
                {
                    // The item's cell was cut from the path, so reaching the goal means standing
                    // beside the item. Inspection then lasts 1 plus complexity divided by
                    // inspectionSpeed, rounded: complexity 3 at speed 2 gives 1 + 2 = 3 actions.
                    if (targetItem.LockItem())
                    {
                        inspecting = 1 + Mathf.RoundToInt(targetItem.model.complexity / shopper.settings.inspectionSpeed);
                        return;
                    } 
                    else if (Random.value >= shopper.settings.patience)
                    {
                        // If the lock fails, a draw at or above patience gives up the target.
                        // Otherwise GOAL_REACHED repeats and the lock is retried on the next
                        // action.
                        targetItem = null;
                    }
                }
            }
        }

        private bool SelectTarget()
        {
         
            GameManager gameManager = Object.FindObjectOfType<GameManager>();

            if (gameManager != null) {
                Item[] items = gameManager.GetItems();

                if (items.Length == 0)
                {
                    return false;
                }

                // Sorting a copy by straight-line distance from the shopper puts the nearest item
                // at index 0.
                Item[] sortedItems = new Item[items.Length];
                System.Array.Copy(items, sortedItems, items.Length);

                ItemComparer comparer = new ItemComparer(shopper.position);
                System.Array.Sort(sortedItems, comparer);

                // The preference scales the last index: for 10 items at 0.5 it rounds to 4 (4.5 to
                // even), so the pick comes from indexes 0 to 3; at 0 the nearest item is taken.
                int upperLimit = Mathf.RoundToInt((sortedItems.Length - 1f) * shopper.settings.targetPreference);
                // Above 0.5, the pick comes from the farther items. For 10 items at 0.8,
                // upperLimit is 7 and indexes 7 to 9 are possible.
                if (shopper.settings.targetPreference <= 0.5f)
                {
                    targetItem = sortedItems[Random.Range(0, upperLimit)];
                }
                else
                {
                    targetItem = sortedItems[Random.Range(upperLimit, sortedItems.Length)];
                }

                return true;
            }

            return false;
           
        }

        private bool FindPath(bool ignoreEntities)
        {
            PathFinder pathFinder = new PathFinder(shopper.map, shopper.settings.offPathCost, ignoreEntities);
            Vector2Int[] path = pathFinder.FindPath(shopper.GetGridPosition(), targetItem.position);

            // The item's own cell, the last one, is dropped so the shopper stops beside the item.
            // A path of one cell or none gives no usable route.
            if (path.Length > 1)
            {
                Vector2Int[] pathWithoutTarget = new Vector2Int[path.Length - 1];
                System.Array.Copy(path, pathWithoutTarget, pathWithoutTarget.Length);


                pathExecutor = new PathExecutor(shopper.map, shopper, pathWithoutTarget);

                return true;
            }
            else
            {
                return false;
            }
        }

        private class ItemComparer : IComparer<Item>
        {
            private Vector2Int p;

            public ItemComparer(Vector2Int p)
            {
                this.p = p;
            }

            public int Compare(Item x, Item y)
            {   
                float xDist = Vector2Int.Distance(p, x.position);
                float yDist = Vector2Int.Distance(p, y.position);

                if (xDist < yDist)
                {
                    return -1;
                } 
                else if (xDist > yDist)
                {
                    return 1;
                }
                else //Equal
                {
                    return 0;
                }
            }
        }
    }

    private class LeavingStateHandler : IStateHandler
    {
        private readonly ShopperAI shopper;

        private PathExecutor pathExecutor;
        private bool leftShop;

        public LeavingStateHandler(ShopperAI shopper)
        {
            this.shopper = shopper;
        }

        public void Step()
        {
            if (leftShop)
            {
                return;
            }

            if (pathExecutor == null)
            {
                // The first action only plans a route to a random exit, ignoring entities;
                // movement starts on the next action. An empty result leaves the executor null, so
                // planning is tried again.
                FindPath(true);
                return;
            } 
            else
            {
                if (pathExecutor.IsPathAheadBlocked(shopper.settings.pathLookAhead) && Random.value >= shopper.settings.patience)
                {
                    FindPath(false);
                    return;
                }

                PathExecutor.StepResult stepResult = pathExecutor.ExecuteStep();
                if (stepResult == PathExecutor.StepResult.GOAL_REACHED)
                {
                    leftShop = true;
                    Object.FindObjectOfType<AIWrangler>().RequestExit(shopper);
                }
            }

            // Satisfaction drains on every action that moves or tries to move, but not on the
            // planning actions, which return early.
            shopper.LoseSatisfaction();
        }


        private bool FindPath(bool ignoreEntities)
        {
            PathFinder pathFinder = new PathFinder(shopper.map, shopper.settings.offPathCost, ignoreEntities);
            Vector2Int[] exits = shopper.map.GetExitPoints();
            Vector2Int[] path = pathFinder.FindPath(shopper.GetGridPosition(), exits[Random.Range(0, exits.Length)]);

            // Unlike shopping, the whole path is kept, so the shopper ends on the exit cell
            // itself.
            if (path.Length > 0)
            {
                pathExecutor = new PathExecutor(shopper.map, shopper, path);
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    private interface IStateHandler
    {
        void Step();
    }
}
