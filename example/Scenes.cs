// The example host's four scenes, built in code in place of Unity scene files: 0 the start menu,
// 1 game over, 2 loading, 3 the game. Each holds just the objects whose fields the scripts read.
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Prefabs;

public static class Scenes
{
    /// <summary>
    /// The keys are the build indexes the scripts load by: the starters send to 2, the loader to 3
    /// and the game-over menu button passes 0. Engine.Load runs the chosen method while building,
    /// so every object it makes joins the new scene.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes[0] = Menu;
        Engine.Scenes[1] = GameOver;
        Engine.Scenes[2] = Loading;
        Engine.Scenes[3] = World;
    }

    static TMP_Text Text(string name, GameObject parent, string text = "")
    {
        TMP_Text t = Child(name, parent).AddComponent<TMP_Text>();
        t.text = text;
        return t;
    }

    static Image Picture(string name, GameObject parent)
    {
        return Child(name, parent).AddComponent<Image>();
    }

    // A button whose label is the first text below it; a click calls the method on the target.
    static Button Button(string label, GameObject parent, Object target, string method, Object argument = null, int number = 0)
    {
        // The object is named after the label plus " button", and the label text below it is what
        // Host's click command matches.
        Button button = Child(label + " button", parent).AddComponent<Button>();
        Text("Label", button.gameObject, label);
        button.onClick.AddPersistentListener(target, method, argument, number);
        return button;
    }

    static GameStarter Starter(GameObject parent, Overlord.WorldType type)
    {
        GameStarter starter = Child(type.ToString(), parent).AddComponent<GameStarter>();
        // Both starters go through the loading scene, index 2, whose loader is then set to the
        // world.
        Set(starter, "sceneIndex", 2);
        Set(starter, "type", type);
        return starter;
    }

    static void Menu()
    {
        GameObject canvas = new GameObject("Menu");
        canvas.AddComponent<startMenu>();
        Text("Title", canvas, "Program");
        // Each new-game button calls its own starter, which holds its world type.
        GameStarter countryside = Starter(canvas, Overlord.WorldType.Countryside);
        GameStarter mountain = Starter(canvas, Overlord.WorldType.Mountain);
        Button("new countryside", canvas, countryside, "LoadLoadingSceneAndReset");
        Button("new mountain", canvas, mountain, "LoadLoadingSceneAndReset");
        // Only the countryside starter is given the continue button, and the continue button
        // itself also calls that starter.
        Set(countryside, "continueButton", Button("continue", canvas, countryside, "LoadLoadingScene").gameObject);
        Button("quit", canvas, canvas.AddComponent<Quit>(), "QuitGame");
    }

    static void GameOver()
    {
        GameObject canvas = new GameObject("GameOver");
        canvas.AddComponent<startMenu>();
        Text("Title", canvas, "Game Over");
        TMP_Text score = Text("Score", canvas);
        score.gameObject.AddComponent<ScoreDisplay>().newLine = true;
        // The menu button passes the int 0, the menu's index in Register.
        Button("menu", canvas, canvas.AddComponent<GameStarter>(), "LoadRegularScene", null, 0);
        Button("quit", canvas, canvas.AddComponent<Quit>(), "QuitGame");
    }

    static void Loading()
    {
        GameObject canvas = new GameObject("Loading");
        Text("Title", canvas, "Loading . . .");
        // The loader is given index 3, the World scene.
        Set(canvas.AddComponent<MainSceneAsynchLoader>(), "buildIndex", 3);
    }

    static void World()
    {
        GameObject overlordObject = new GameObject("Overlord");
        Overlord overlord = overlordObject.AddComponent<Overlord>();
        GameObject sun = new GameObject("Sun");
        // The sun is tilted 50 degrees down and turned -30 about the vertical. Days run 240
        // seconds and nights 120, with 120 as the day's minimum.
        sun.transform.rotation = Quaternion.Euler(50, -30, 0);
        overlord.sun = sun.AddComponent<Light>();
        overlord.dropPrefab = Drop;
        overlord.secondsPerDay = 240;
        overlord.secondsPerNight = 120;
        overlord.minSecondsPerDay = 120;
        overlordObject.AddComponent<SaveManager>();
        overlordObject.AddComponent<SaveCaptain>();

        GameObject player = new GameObject("Player");
        // The player starts at (7, 3, 7) with health 10; minY is -70.
        player.transform.position = new Vector3(7, 3, 7);
        CharacterController body = player.AddComponent<CharacterController>();
        body.radius = 0.4f;
        body.height = 1.8f;
        Player health = player.AddComponent<Player>();
        Set(health, "health", 10);
        Set(health, "minY", -70);
        player.AddComponent<PlayerIdentifier>();
        PlayerInventory inventory = player.AddComponent<PlayerInventory>();
        // Both lists are fresh copies of the prefab lists in the same order, so an item has the
        // same index in the inventory's previews and the miner's blocks.
        inventory.blockPreviews = new List<Sprite>(Sprites);
        FirstPersonMovement movement = player.AddComponent<FirstPersonMovement>();
        movement.speed = 5;
        movement.jumpForce = 7;
        movement.gravity = -20;
        // The camera sits 0.7 above the body's centre. MouseLook on it tilts it and turns the
        // player transform given here, and the Miner on it faces wherever the camera faces.
        GameObject camera = Child("Camera", player, new Vector3(0, 0.7f, 0));
        camera.AddComponent<CameraRegisteration>();
        Set(camera.AddComponent<MouseLook>(), "playerBody", player.transform);
        Miner miner = camera.AddComponent<Miner>();
        miner.instanceBlocks = new List<GameObject>(Blocks);
        GameObject held = Child("Held", camera, new Vector3(0.5f, -0.4f, 0.8f));
        held.AddComponent<Animator>();
        held.AddComponent<HeldObject>();
        Set(miner, "equippedObjectViewer", held);
        // The build mask is every layer but Hand: with Hand at index 2, ~(1 << 2) clears just bit
        // 2.
        Set(miner, "buildLayers", (LayerMask)~(1 << LayerMask.NameToLayer("Hand")));

        GameObject hud = new GameObject("HUD");
        Text("Health", hud).gameObject.AddComponent<HealthText>();
        Text("Score", hud).gameObject.AddComponent<ScoreDisplay>();
        Text("FPS", hud).gameObject.AddComponent<FPStracker>();
        Image flash = Picture("HitEffect", hud);
        // The hit flash starts red and fully transparent.
        flash.color = new Color(1, 0, 0, 0);
        Set(health, "hitEffect", flash.gameObject.AddComponent<HitEffect>());
        GameObject hotbarObject = Child("Hotbar", hud);
        Hotbar hotbar = hotbarObject.AddComponent<Hotbar>();
        // Each of the five hotbar cells is set by its field name on Hotbar.
        foreach (string cell in new[] { "minus2", "minus1", "centerCell", "plus1", "plus2" }) Set(hotbar, cell, Picture("Hotbar " + cell, hotbarObject));
        Set(hotbar, "player", player);
        miner.crosshairRotator = Picture("Crosshair", hud).gameObject.AddComponent<Rotator>();
        miner.interactableText = Text("Prompt", hud);

        GameObject panel = new GameObject("Inventory");
        Set(inventory, "inventoryPanel", panel);
        panel.AddComponent<InventoryDisplay>().hotkeysDisp = Text("Hotkeys", panel, "1-9 choose a hotbar slot").gameObject;
        // Twelve slots, each clickable itself and with its own "add n" button, where n counts from
        // 1.
        for (int i = 0; i < 12; i++)
        {
            GameObject slotObject = Child("Slot " + (i + 1), panel);
            InventorySlot slot = slotObject.AddComponent<InventorySlot>();
            Set(slot, "nameText", Text("Name", slotObject));
            Set(slot, "qText", Text("Quantity", slotObject));
            Set(slot, "Sprite", Picture("Sprite", slotObject));
            slotObject.AddComponent<Button>().onClick.AddPersistentListener(slot, "OnClick");
            Button("add " + (i + 1), slotObject, slot, "AddToCrafting");
        }
        Image cursor = Picture("Cursor", panel);
        cursor.gameObject.AddComponent<InventoryCursor>().image = cursor;
        CraftingManager crafting = Child("Crafting", panel).AddComponent<CraftingManager>();
        Set(crafting, "itemsDisplayText", Text("Crafting list", crafting.gameObject));
        Set(crafting, "craftedItemText", Text("Crafting result", crafting.gameObject));
        GameObject recipes = Child("Recipes", panel);
        RecipeDisplayManager book = recipes.AddComponent<RecipeDisplayManager>();
        // The recipe book's txt is the label of its mode button.
        book.txt = Button("mode", recipes, book, "ToggleCraftableMode").GetComponentInChildren<TMP_Text>();
        Button("up", recipes, book, "Up");
        Button("down", recipes, book, "Down");
        // Five recipe rows with index 0 to 4; each Row object is what the display's toggle field
        // gets.
        for (int i = 0; i < 5; i++)
        {
            RecipeDisplay display = Child("Recipe " + (i + 1), recipes).AddComponent<RecipeDisplay>();
            display.index = i;
            GameObject row = Child("Row", display.gameObject);
            Set(display, "toggle", row);
            Set(display, "nameText", Text("Name", row));
            Set(display, "costText", Text("Cost", row));
            Set(display, "img", Picture("Sprite", row));
            Set(display, "buttonText", Button("craft " + (i + 1), row, display, "Craft").GetComponentInChildren<TMP_Text>());
        }
        // The recipes button passes the Recipes object as the argument to UItility.Toggle.
        Button("recipes", panel, panel.AddComponent<UItility>(), "Toggle", recipes);
        Button("menu", panel, panel.AddComponent<ReturnToMenu>(), "Return");
        // The panel is left inactive, so when Engine.Load activates the scene's active roots, its
        // scripts get neither Awake nor OnEnable until it is shown.
        panel.SetActive(false);

        GameObject world = new GameObject("World");
        Spawner spawner = world.AddComponent<Spawner>();
        Set(spawner, "chunk", Prefabs.Chunk);
        // The world is 3 by 13 by 3 chunks, 117 in all.
        spawner.chunksX = 3;
        spawner.chunksY = 13;
        spawner.chunksZ = 3;
        Set(spawner, "atmosphereLayers", 1);
        spawner.PlayerMinerComponent = miner;
        Set(world.AddComponent<StructureManager>(), "structures", Structures);
        world.AddComponent<TerroristManager>();
        world.AddComponent<EnemySpawner>().enemies = Enemies;
        StormSpawner storm = world.AddComponent<StormSpawner>();
        Set(storm, "thingies", new[] { Prefabs.Meteor });
        Set(storm, "rate", 6f);
        storm.worldScale = 15;
        world.AddComponent<ScoreManager>();

        GameObject loading = new GameObject("LoadingPanel");
        LoadingPanel loader = loading.AddComponent<LoadingPanel>();
        Set(loader, "rivalCanvases", new[] { hud });
        Text("LoadingText", loading).gameObject.AddComponent<LoadingText>();
        // The spawner gets the loading panel, whose rival canvas is the HUD.
        Set(spawner, "loader", loader);
    }
}
