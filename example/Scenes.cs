/*
 * Builds each scene by hand: Register gives Frames one builder per scene name, and Frames calls
 * that builder when the scene loads. Each builder creates the objects, adds their components and
 * fills in the fields the game scripts read, so those references are already set before any Start
 * runs. Objects meant only for cloning go through Template or Frames.Prefab, which take them out
 * of Frames' object list so they are never started or updated. Both scenes build their own
 * SoundManager, since loading a scene drops every object of the previous one.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds IntroScene and MainScene in code, as Unity's scene files would: the objects, their
/// components and the inspector values that the scripts read.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Frames.AddScene("IntroScene", BuildIntroScene);
        Frames.AddScene("MainScene", BuildMainScene);
    }

    private static GameObject Make(string name, Transform parent = null)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent);
        return g;
    }

    private static T Make<T>(string name, Transform parent = null) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// A UI object: its Transform is a RectTransform.
    /// </summary>
    private static GameObject MakeUI(string name, Transform parent)
    {
        GameObject g = new GameObject(name);
        g.AddComponent<RectTransform>();
        g.transform.SetParent(parent);
        return g;
    }

    private static T MakeUI<T>(string name, Transform parent) where T : Component
    {
        return MakeUI(name, parent).AddComponent<T>();
    }

    private static void BuildSoundManager()
    {
        SoundManager soundManager = Make<SoundManager>("SoundManager");
        // Each channel gets its own child object, and the fields take the GameObject rather than
        // the AudioSource.
        soundManager.bgmSource = Make<AudioSource>("Music", soundManager.transform).gameObject;
        soundManager.sfxSource = Make<AudioSource>("Effects", soundManager.transform).gameObject;
        soundManager.transitionSource = Make<AudioSource>("Transition", soundManager.transform).gameObject;
    }

    private static void BuildIntroScene()
    {
        BuildSoundManager();

        Intro intro = Make<Intro>("Intro");
        intro.titlePic = MakeUI<Image>("TitlePic", intro.transform).transform;
        // Grandma, the dialog box and the dialog scripts all live under CharPic, so while it is
        // inactive Frames neither starts nor updates any of them.
        intro.charPic = MakeUI("CharPic", intro.transform).transform;
        intro.charPic.gameObject.SetActive(false);

        GameObject grandma = Make("Grandma", intro.charPic);
        grandma.transform.position = new Vector3(-4, 0, 0);
        grandma.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Characters/Grandma Rose");
        grandma.AddComponent<Sc_shakeScript>();

        GameObject dialogBox = MakeUI("DialogBox", intro.charPic);
        // The box, with the Name and Sentence texts added under it below, starts hidden.
        dialogBox.SetActive(false);

        GameObject dialog = Make("Dialog", intro.charPic);
        Sc_GameManager gameManager = dialog.AddComponent<Sc_GameManager>();
        gameManager.go_grandma = grandma;
        gameManager.go_dialogBox = dialogBox;
        dialog.AddComponent<Sc_dialogTrigger>().dialogue = new Sc_dialogue
        {
            name = "Grandma Rose",
            sentences = new[]
            {
                "Hello dear! I have just moved into a little flat.",
                "Could you buy me some furniture? Something cosy, please.",
                "Mind my budget, and be out before the shop closes!"
            }
        };
        Sc_dialogManager dialogManager = dialog.AddComponent<Sc_dialogManager>();
        dialogManager.nameText = MakeUI<Text>("Name", dialogBox.transform);
        dialogManager.dialogText = MakeUI<Text>("Sentence", dialogBox.transform);
        dialogManager.go_gameManager = dialog;
        dialogManager.go_grandma = grandma;
    }

    private static void BuildMainScene()
    {
        BuildSoundManager();

        Map map = Make<Map>("Map");
        map.mapPath = "Assets/Data/map.txt";
        MapRenderer mapRenderer = map.gameObject.AddComponent<MapRenderer>();
        mapRenderer.floorTiles = new[] { Template("Floor") };
        mapRenderer.pathTiles = new[] { Template("Path") };
        mapRenderer.inventoryTiles = new[] { Template("Shelf") };
        mapRenderer.entryTiles = new[] { Template("Entrance") };
        mapRenderer.exitTiles = new[] { Template("Exit") };
        mapRenderer.wallTile = Template("Wall");
        // Sixteen placeholder sprites named Wall 0 to Wall 15; only their names reach Program's
        // text output.
        mapRenderer.wallTileSprites = new Sprite[16];
        for (int i = 0; i < 16; i++)
        {
            mapRenderer.wallTileSprites[i] = new Sprite { name = "Wall " + i };
        }

        GameObject player = Make("Player");
        player.tag = "Player";
        // The Animator sits on the player object itself; Program.Show reads its Speed, Horizontal
        // and Vertical floats.
        player.AddComponent<Player>().walkAnimator = player.AddComponent<Animator>();
        player.AddComponent<SpriteRenderer>();

        Make<PlayerCam>("Camera");

        Transform canvas = MakeUI("Canvas", null).transform;

        GTimer timer = MakeUI<GTimer>("GTimer", canvas);
        MakeUI<Text>("Mins", timer.transform);
        MakeUI<Text>("Secs", timer.transform);
        MakeUI<Text>("Msecs", timer.transform);

        ItemPopup itemPopup = MakeUI<ItemPopup>("ItemPopup", canvas);
        itemPopup.popupPanel = MakeUI("Panel", itemPopup.transform);
        itemPopup.nameText = MakeUI<Text>("Name", itemPopup.popupPanel.transform);
        itemPopup.priceText = MakeUI<Text>("Price", itemPopup.popupPanel.transform);

        ShoppingCart cart = MakeUI<ShoppingCart>("ShoppingCart", canvas);
        cart.walletText = MakeUI<Text>("Wallet", cart.transform);
        // The cart row is built with no parent and then made a prefab, so it is never started or
        // updated itself and serves only as cart.itemTemplate; its 200 by 30 size is set before
        // that.
        ShoppingCartItem row = MakeUI<ShoppingCartItem>("CartRow", null);
        row.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 30);
        row.icon = MakeUI<Image>("Icon", row.transform);
        row.nameText = MakeUI<Text>("Name", row.transform);
        row.priceText = MakeUI<Text>("Price", row.transform);
        cart.itemTemplate = Frames.Prefab(row.gameObject).GetComponent<ShoppingCartItem>();

        ResultPanelPopup resultPanel = MakeUI<ResultPanelPopup>("ResultPanelPopup", canvas);
        resultPanel.panel = MakeUI("Panel", resultPanel.transform);
        // The panel is inactive, so the ScoreEvaluator on it does not start until the panel is
        // activated; Program.Show waits for that start before printing finalScore.
        resultPanel.panel.SetActive(false);
        resultPanel.panel.AddComponent<ScoreEvaluator>();
        resultPanel.charNameText = MakeUI<Text>("CharName", resultPanel.panel.transform);
        resultPanel.requiredValues = MakeUI<Text>("Wanted", resultPanel.panel.transform);
        resultPanel.actualValues = MakeUI<Text>("Got", resultPanel.panel.transform);

        CharacterList characterList = Make<CharacterList>("CharacterList");
        characterList.path = "Assets/Data/characters.csv";
        characterList.characterTemplate = Template("Character");
        // The Character component goes onto the template after it has left the scene, so the
        // template carries it without ever starting it.
        characterList.characterTemplate.AddComponent<Character>();

        ItemList itemList = Make<ItemList>("ItemList");
        // ItemList reads this with File.ReadAllLines, so the relative path is resolved against the
        // process's working directory.
        itemList.path = "Assets/Data/items.csv";
        itemList.itemTemplate = Template("Item");
        itemList.itemTemplate.AddComponent<Item>();

        AIWrangler aiWrangler = Make<AIWrangler>("AIWrangler");
        aiWrangler.desiredShopperCount = 3;
        aiWrangler.shopperTemplates = new[] { Shopper("Shopper", 0.5f), Shopper("Hurried Shopper", 0f) };

        GameManager gameManager = Make<GameManager>("GameManager");
        // With Frames' 0.02 s frames, the first game step comes after 13 frames (0.26 s) and
        // carries 0.01 s over, so later steps come every 12 or 13 frames; 120 s of round time is
        // 6000 such frames.
        gameManager.gameSpeed = 0.25f;
        gameManager.roundTime = 120;
    }

    /// <summary>
    /// A template with a SpriteRenderer, kept outside the scene as Unity keeps prefabs.
    /// </summary>
    private static GameObject Template(string name)
    {
        GameObject template = Make(name);
        template.AddComponent<SpriteRenderer>();
        // The SpriteRenderer is added before the template leaves the scene;
        // ItemList.InstantiateItem sets the sprite through GetComponent on the copy.
        return Frames.Prefab(template);
    }

    private static GameObject Shopper(string name, float targetPreference)
    {
        GameObject shopper = Template(name);
        ShopperAI ai = shopper.AddComponent<ShopperAI>();
        // Each shopper template gets its own settings instance, so changing one does not change
        // the other.
        ai.settings = ScriptableObject.CreateInstance<AIBehaviourSettings>();
        ai.settings.targetPreference = targetPreference;
        ai.settings.satisfactionGain = 250;
        ai.walkAnimator = shopper.AddComponent<Animator>();
        return shopper;
    }
}
