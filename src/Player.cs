/*
 * The player-controlled entity. Each frame it turns axis input into a one-cell movement command
 * and a facing, updates the walk animation, and offers the item in the faced cell for purchase.
 * The command is applied through the map only on the next Step and then cleared.
 */
using System;
using UnityEngine;

public class Player : Entity
{
    private GameManager gameManager;
    private Animator animator;
    [SerializeField] private ItemPopup itemPopup;
    private ItemList itemList;
    private SoundManager soundManager;
    private Vector2Int lastMovementCommand = Vector2Int.zero;

    private Vector2Int direction = Vector2Int.up;

    public Player() : base(Type.PLAYER)
    {

    }

    public override void Step()
    {
        if (lastMovementCommand != Vector2Int.zero)
        {
            map.MoveBy(this, lastMovementCommand);
            lastMovementCommand = Vector2Int.zero;
        }
    }

    private void Start()
    {
        animator = GetComponent<Animator>();
        itemPopup = FindObjectOfType<ItemPopup>();
        gameManager = FindObjectOfType<GameManager>();
        soundManager = FindObjectOfType<SoundManager>();
    }

    private void Update()
    {
        float x = Input.GetAxis("Horizontal");
        float y = Input.GetAxis("Vertical");

        Vector2 axisInput = new Vector2(x, y);
        if (axisInput.magnitude >= 0.2)
        {
            // Horizontal input wins over vertical, so a diagonal press moves only sideways. The
            // command is always one cell along a single axis.
            if (axisInput.x >= 0.2f)
            {
                lastMovementCommand = new Vector2Int(1, 0);
            } 
            else if (axisInput.x <= -0.2f)
            {
                lastMovementCommand = new Vector2Int(-1, 0);
            }
            else if (axisInput.y >= 0.2f)
            {
                lastMovementCommand = new Vector2Int(0, 1);
            }
            else if (axisInput.y <= -0.2f)
            {
                lastMovementCommand = new Vector2Int(0, -1);
            }

            // Facing changes only while input passes the threshold, so it persists after the keys
            // are released.
            direction = lastMovementCommand;

            animator.SetFloat("Horizontal", lastMovementCommand.x);
            animator.SetFloat("Vertical", lastMovementCommand.y);
            animator.SetFloat("Speed", lastMovementCommand.magnitude);
        }
        else
        {
            lastMovementCommand = Vector2Int.zero;
            animator.SetFloat("Speed", 0);
        }

        Vector2Int front = position + direction;
        Item itemInfront = gameManager.GetItemByPosition(front);

        // Items that are locked, for example by a shopper inspecting them, or already bought are
        // not offered.
        if (itemInfront != null && !itemInfront.locked && !itemInfront.bought)
        {
            itemPopup.Display(itemInfront.model);

            // Buying needs Space pressed this frame and enough budget. The model returned by Buy
            // goes into the shared cart, whose total InBudget reads next time.
            if (Input.GetKeyDown(KeyCode.Space) && InBudget(itemInfront.model))
            {
                ItemModel toAdd = itemInfront.Buy();
                GlobalContainer.INSTANCE.Cart.AddItems(toAdd);
                soundManager.PlaySound(SoundManager.Sounds.buyItem);
            }

        }
        else
        {
            itemPopup.Dismiss();
        }

        // This method hides Entity's Update rather than overriding it, so the slide animation runs
        // only because of this explicit call.
        base.Update();

    }

    private bool InBudget(ItemModel model)
    {
        // Budget left is the chosen character's budget minus the cart total. An item costing
        // exactly the remainder still fits.
        int budgetLeft = GlobalContainer.INSTANCE.Character.budget - GlobalContainer.INSTANCE.Cart.GetTotalCost();

        return model.cost <= budgetLeft;
    }

    public bool ReachedExit()
    {
        foreach (Vector2Int exit in map.GetExitPoints())
        {
            if (exit.Equals(position))
            {
                return true;
            }
        }
        return false;
    }
}
