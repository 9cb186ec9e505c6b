using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets up the round, steps the player and the shoppers once every gameSpeed seconds, and ends the
/// round when the player reaches an exit or the time runs out.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Seconds per game step.
    /// </summary>
    public float gameSpeed = 0.25f;
    public float roundTime = 120;

    private Map map;
    private Player player;
    private AIWrangler aiWrangler;
    private GTimer timer;
    private ResultPanelPopup resultPanel;
    private SoundManager soundManager;
    private List<Item> items = new List<Item>();

    private float stepTime;
    private bool roundOver;

    // Start is called before the first frame update
    void Start()
    {
        map = FindObjectOfType<Map>();
        player = FindObjectOfType<Player>();
        aiWrangler = FindObjectOfType<AIWrangler>();
        timer = FindObjectOfType<GTimer>();
        resultPanel = FindObjectOfType<ResultPanelPopup>();
        soundManager = FindObjectOfType<SoundManager>();
        CharacterList characterList = FindObjectOfType<CharacterList>();
        ItemList itemList = FindObjectOfType<ItemList>();

        if (characterList.IsEmpty())
        {
            characterList.LoadCharacters();
        }
        // A character chosen earlier in the process is kept.
        if (GlobalContainer.INSTANCE.Character == null)
        {
            GlobalContainer.INSTANCE.Character = characterList.characters[Random.Range(0, characterList.characters.Count)];
        }
        characterList.InstantiateCharacter(GlobalContainer.INSTANCE.Character, characterList.transform.position, characterList.transform);

        map.LoadMap();

        itemList.LoadItems();
        List<ItemModel> validItems = itemList.items.FindAll(model => model.IsValid());
        foreach (Vector2Int point in map.GetInventoryPoints())
        {
            ItemModel model = validItems[Random.Range(0, validItems.Count)];
            Item item = itemList.InstantiateItem(model, new Vector3(point.x, point.y, 0));
            map.AddEntity(item, point);
            items.Add(item);
        }

        player.map = map;
        map.AddEntity(player, map.GetEntryPoints()[0]);

        aiWrangler.SpawnInitialAis();

        timer.SetTimer(roundTime);
        timer.RunTimer();
        soundManager.TransitionMusic(SoundManager.Transitions.enterShop);
    }

    // Update is called once per frame
    void Update()
    {
        if (roundOver)
        {
            return;
        }

        if (player.ReachedExit() || timer.Elapsed())
        {
            EndRound(player.ReachedExit());
            return;
        }

        stepTime += Time.deltaTime;
        if (stepTime >= gameSpeed)
        {
            stepTime -= gameSpeed;

            player.Step();
            aiWrangler.Step();
            // A copy, since a shopper that leaves removes itself from the list.
            foreach (ShopperAI ai in aiWrangler.activeAis.ToArray())
            {
                ai.Step();
            }
        }
    }

    private void EndRound(bool success)
    {
        roundOver = true;
        timer.PauseTimer();
        resultPanel.Show();
        if (success)
        {
            soundManager.TransitionMusic(SoundManager.Transitions.leaveShopSuccessful);
        }
        else
        {
            soundManager.TransitionMusic(SoundManager.Transitions.leaveShopFailure);
        }
    }

    public Item GetItemByPosition(Vector2Int position)
    {
        return map.GetEntity(position) as Item;
    }

    /// <summary>
    /// The items still for sale; bought ones are left out.
    /// </summary>
    public Item[] GetItems()
    {
        return items.FindAll(item => !item.bought).ToArray();
    }
}
