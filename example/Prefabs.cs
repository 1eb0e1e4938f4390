// The example host's prefabs, built in code in place of the Unity editor's assets: one block per
// item, the chunk and cube, the enemies, the bullet, the meteor and the drop. Art is blank.
using System.Collections.Generic;
using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.Events;

public static class Prefabs
{
    /// <summary>
    /// Blocks and Sprites grow together, one entry each per Block call, so index i in Sprites is
    /// the blank preview of Blocks[i], and the order of the calls in Build fixes every item's
    /// index.
    /// </summary>
    public static readonly List<GameObject> Blocks = new List<GameObject>();
    public static readonly List<Sprite> Sprites = new List<Sprite>();
    public static GameObject Chunk, Drop, Meteor, Bullet;
    public static GameObject[] Enemies;
    public static TextAsset[] Structures;

    // Sets a field as Unity's serializer does, private [SerializeField] ones included.
    public static void Set(object target, string field, object value)
    {
        // Walks from the runtime type up through its bases, looking only at the fields each one
        // declares, so a private field of a base class is found too. The most derived match wins,
        // and a name found nowhere throws MissingFieldException.
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        throw new System.MissingFieldException(target.GetType().Name, field);
    }

    public static GameObject Child(string name, GameObject parent, Vector3 localPosition = default)
    {
        GameObject go = new GameObject(name);
        // Parents without keeping world position, so localPosition is relative to the parent; with
        // no parent the object stays a root.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static GameObject Mesh(GameObject parent)
    {
        GameObject mesh = Child("mesh", parent);
        mesh.AddComponent<Renderer>();
        return mesh;
    }

    /// <summary>
    /// Every block is also a Weapon, hitting for 1 every 0.5 seconds unless the tools below pass
    /// other values; a Durable is added only when durable is above 0.
    /// </summary>
    static GameObject Block(string name, float value, string alternate = "", int durable = 0, float damage = 1, float hitDelay = 0.5f)
    {
        GameObject go = new GameObject(name);
        BlockDetails details = go.AddComponent<BlockDetails>();
        details.value = value;
        details.alternate = alternate;
        Weapon weapon = go.AddComponent<Weapon>();
        weapon.damage = damage;
        weapon.hitDelay = hitDelay;
        go.AddComponent<BoxCollider>();
        go.AddComponent<MeshUnifier>().meshRoot = Mesh(go);
        if (durable > 0) go.AddComponent<Durable>().bonusStrength = durable;
        Blocks.Add(go);
        Sprites.Add(new Sprite(name));
        return go;
    }

    /// <summary>
    /// The Interactable's new Action calls the machine's method named by the string, for example
    /// AddTo on a ResourceUser.
    /// </summary>
    static T Interact<T>(GameObject block, string method) where T : Component, new()
    {
        T machine = block.AddComponent<T>();
        Interactable interactable = block.AddComponent<Interactable>();
        interactable.Action = new UnityEvent();
        interactable.Action.AddPersistentListener(machine, method);
        return machine;
    }

    static void Machine(string name, float value, string[] accepted, float useRate, double sps, bool torch)
    {
        GameObject block = Block(name, value, "", 2);
        ResourceUser user = Interact<ResourceUser>(block, "AddTo");
        ScorePump pump = block.AddComponent<ScorePump>();
        Set(pump, "sps", sps);
        List<MonoBehaviour> toDo = new List<MonoBehaviour> { pump };
        if (torch) toDo.Add(block.AddComponent<Torch>());
        GameObject[] indicators = new GameObject[accepted.Length + 2];
        for (int i = 0; i < indicators.Length; i++) indicators[i] = Child("indicator " + i, block, new Vector3(-0.4f + 0.2f * i, 0.6f, 0));
        Set(user, "accepted", new List<string>(accepted));
        Set(user, "toDo", toDo.ToArray());
        Set(user, "indicators", indicators);
        Set(user, "show", new[] { Child("running", block, new Vector3(0, 0.7f, 0)) });
        Set(user, "useRate", useRate);
    }

    /// <summary>
    /// Every enemy gets a solid CharacterController body of radius 0.4 and height 1.8, plus a wider
    /// trigger box for its reach. Health and drops go to whatever GetComponent&lt;Enemy&gt;
    /// returns, which must not be null, since Set reads its type.
    /// </summary>
    static GameObject Enemy<T>(string name, string[] drops) where T : UnityEngine.Component, new()
    {
        GameObject go = new GameObject(name);
        CharacterController body = go.AddComponent<CharacterController>();
        body.radius = 0.4f;
        body.height = 1.8f;
        go.AddComponent<T>();
        BoxCollider reach = go.AddComponent<BoxCollider>();
        reach.isTrigger = true;
        reach.size = new Vector3(1.3f, 2, 1.3f);
        Mesh(go);
        Enemy enemy = go.GetComponent<Enemy>();
        Set(enemy, "health", 10f);
        Set(enemy, "drops", drops);
        return go;
    }

    static void Chaser(GameObject go)
    {
        ChasingEnemy chaser = go.GetComponent<ChasingEnemy>();
        chaser.speed = 2;
        // Feet sit 0.7 below and eyeballs 0.6 above the body's centre; the jet pack flames start
        // inactive.
        Set(chaser, "feet", Child("feet", go, new Vector3(0, -0.7f, 0)).transform);
        Set(chaser, "eyeballs", Child("eyeballs", go, new Vector3(0, 0.6f, 0)).transform);
        GameObject flames = Child("jet pack flames", go);
        flames.SetActive(false);
        Set(chaser, "jetPackFlames", flames);
        Set(chaser, "strength", 1);
        Set(chaser, "attackSpeed", 1f);
    }

    static GameObject Projectile(string name, float size, bool trigger)
    {
        GameObject go = new GameObject(name);
        // Projectiles ignore gravity; the bullet's box is a trigger, the meteor's is solid.
        go.AddComponent<Rigidbody>().useGravity = false;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(size, size, size);
        box.isTrigger = trigger;
        Mesh(go);
        return go;
    }

    public static void Build()
    {
        // Chunk is set only here, so later calls return at once, and the prefabs, never registered
        // with a scene, survive Engine.Reset between games in one process.
        if (Chunk != null) return;
        // Everything created until the flag is cleared at the end is a prefab that gets no
        // messages.
        Engine.MakingPrefabs = true;
        // With an empty name list, "Hand" lands at index 2, the layer Scenes leaves out of the
        // Miner's buildLayers.
        LayerMask.layerNames.AddRange(new[] { "", "", "Hand" });

        // Stone is kept because a copy of it becomes the Cube's substance below.
        GameObject stone = Block("stone", 2, "pebble", 1);
        Block("dirt", 1);
        Block("grass", 1, "dirt");
        Block("sand", 1);
        Block("snow", 1);
        Block("clay", 2);
        Block("metal", 5, "", 2);
        Block("bush", 1, "leaves");
        Block("wood", 2);
        Block("palm wood", 2);
        Block("leaves", 0.5f);
        Block("planks", 1);
        Block("stick", 0.5f);
        Block("pebble", 0.5f);
        Block("stone slab", 2, "", 1);
        Block("ramp", 3);
        Block("pickaxe", 3, "", 0, 3, 0.3f);
        Block("mace", 4, "", 0, 5, 0.6f);
        Block("sword", 6, "", 0, 8, 0.4f);
        Block("beam", 6, "", 3);
        Block("truss", 10, "", 4);
        Block("wires", 3);
        Block("processor", 8);
        Block("fan", 5);
        Block("qubit", 12);
        for (int i = 1; i <= 4; i++)
        {
            // Four water blocks, water1 to water4, with amount 1 to 4; their colliders are
            // triggers.
            GameObject water = Block("water" + i, 0, "none");
            water.GetComponent<BoxCollider>().isTrigger = true;
            Water w = water.AddComponent<Water>();
            w.amount = i;
            Set(w, "density", 2f);
        }
        Block("torch", 4).AddComponent<Torch>();
        Set(Block("score pump", 15, "", 2).AddComponent<ScorePump>(), "sps", 0.5);
        GameObject extracterBlock = Block("extracter", 20, "", 2);
        Extracter extracter = Interact<Extracter>(extracterBlock, "SetItem");
        Set(extracter, "indicator", Child("indicator", extracterBlock, new Vector3(0.4f, 0, 0)));
        Set(extracter, "dispLoc", Child("display", extracterBlock, new Vector3(0, 0.6f, 0)));
        Machine("turbine", 25, new[] { "stick", "planks" }, 10, 1, false);
        Machine("biofuel plant", 25, new[] { "leaves", "wood", "palm wood" }, 8, 2, false);
        Machine("reactor", 40, new[] { "metal" }, 20, 5, true);

        // The Cube template holds a copy of stone made while MakingPrefabs is still set, so the
        // copy is itself a prefab; ChunkBlocks receives the Cube.
        GameObject cube = new GameObject("Cube");
        Block block = cube.AddComponent<Block>();
        GameObject substance = Object.Instantiate(stone);
        substance.transform.SetParent(cube.transform, false);
        Set(block, "substance", substance);

        // The Chunk prefab has a Blocks child carrying ChunkBlocks and a Top marker 4 units up.
        Chunk = new GameObject("Chunk");
        Chunk chunk = Chunk.AddComponent<Chunk>();
        GameObject blocks = Child("Blocks", Chunk);
        Set(blocks.AddComponent<ChunkBlocks>(), "cube", cube);
        Set(chunk, "blocks", blocks);
        Set(chunk, "top", Child("Top", Chunk, new Vector3(0, 4, 0)).transform);

        Bullet = Projectile("Bullet", 0.3f, true);
        Set(Bullet.AddComponent<Bullet>(), "speed", 10f);
        Meteor = Projectile("Meteor", 0.8f, false);
        Set(Meteor.AddComponent<Meteor>(), "speed", 12f);
        Drop = new GameObject("Drop");
        Drop.AddComponent<Rigidbody>();
        // The drop carries two boxes: a solid 0.4 one alongside the Rigidbody, and a second one of
        // default size that is a trigger.
        Drop.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
        Drop.AddComponent<BoxCollider>().isTrigger = true;
        Drop.AddComponent<DroppedItem>();

        GameObject chasing = Enemy<ChasingEnemy>("ChasingEnemy", new[] { "wires", "metal" });
        Chaser(chasing);
        GameObject hovering = Enemy<HoveringEnemy>("HoveringEnemy", new[] { "fan", "wires" });
        Set(hovering.GetComponent<HoveringEnemy>(), "floatDist", 3f);
        // The exploding enemy is a chaser with an Explody added. The turret uses the plain Enemy
        // plus TurretEnemy, with two Turret children at x 0.5 and -0.5, each given the Bullet
        // prefab and reload 2.
        GameObject exploding = Enemy<ChasingEnemy>("ExplodingEnemy", new[] { "wires" });
        Chaser(exploding);
        exploding.AddComponent<Explody>();
        GameObject turret = Enemy<Enemy>("TurretEnemy", new[] { "qubit", "metal" });
        turret.AddComponent<TurretEnemy>();
        for (int i = 0; i < 2; i++)
        {
            Turret gun = Child("turret " + i, turret, new Vector3(0.5f - i, 0.8f, 0)).AddComponent<Turret>();
            Set(gun, "bullet", Bullet);
            Set(gun, "reload", 2f);
        }
        // This order is the array EnemySpawner receives in the World scene.
        Enemies = new[] { chasing, hovering, exploding, turret };

        List<TextAsset> structures = new List<TextAsset>();
        foreach (string name in new[] { "tree", "tree pt 2", "palm tree 1", "palm tree 2" })
        {
            // Each structure is read by its exact name from a manifest resource of the assembly
            // holding StructureManager. A name with no resource gives a null stream, which
            // StreamReader rejects with ArgumentNullException.
            using (StreamReader reader = new StreamReader(typeof(StructureManager).Assembly.GetManifestResourceStream(name)))
            {
                structures.Add(new TextAsset(name, reader.ReadToEnd()));
            }
        }
        Structures = structures.ToArray();
        Engine.MakingPrefabs = false;
    }
}
