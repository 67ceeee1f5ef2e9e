/*
 * The battle scene as the editor would hold it, built in code: the ground, two flags, the team
 * counters, the player rig, three bots of each team, the pause menu with the weapon prefabs and the
 * hit overlay, the hidden spectator camera, the bullet, blood, dust and ragdoll prefabs, and a
 * ScatterRoot. Fields that the scene needs off their defaults are set as the engine's loader would.
 * The player spawns at z 0 facing the flags beside his team's bots; the other team starts at z 120.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class BattleScene
{
    /// <summary>
    /// Handles filled in by Build and BuildPlayer so that a caller can reach the built objects; the
    /// prefabs and the pause menu are kept only in the components that reference them.
    /// </summary>
    public GameObject player, camera, weaponHolder, kick, arms, hitOverlay, spectator;
    public GameObject[] flags, friends, enemies;
    public TeamOne teamOne;
    public TeamTwo teamTwo;
    public ScatterRoot scatterRoot;

    /// <summary>
    /// These are static, so the four instances outlive Engine.Reset, and every Build hands the same
    /// objects to the flags, the arms, ArmColior and PlayerTakeDamage.
    /// </summary>
    static readonly Material white = new Material { name = "White" }, red = new Material { name = "Red" },
        blue = new Material { name = "Blue" }, skin = new Material { name = "Skin" };
    /// <summary>
    /// Every team mask below is 1 &lt;&lt; layer, so Team1 gives 4096 and Team2 gives 8192; the
    /// bots sit on these same layers.
    /// </summary>
    const int Team1Layer = 12, Team2Layer = 13;

    public static BattleScene Build()
    {
        // Must run first: it empties Engine.objects and reseeds Random, so a second Build replaces
        // the scene instead of adding to it.
        Engine.Reset();
        var scene = new BattleScene();
        // A 400 by 1 by 400 box centred at y -0.5, so its top face lies at y 0.
        Make("Ground", null, new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(400, 1, 400);
        scene.flags = new[] { Flag("FlagWest", new Vector3(-20, 1, 60)), Flag("FlagEast", new Vector3(20, 1, 60)) };
        scene.teamOne = Make("TeamOne", null, Vector3.zero).AddComponent<TeamOne>();
        scene.teamOne.bots = 3;
        scene.teamTwo = Make("TeamTwo", null, Vector3.zero).AddComponent<TeamTwo>();
        scene.teamTwo.bots = 3;

        // The leftovers and the bullet are made before the weapons because each weapon prefab
        // takes the bullet and the blood as references.
        GameObject blood = Leftover("Blood"), dust = Leftover("Dust"), ragdoll = Leftover("Ragdoll");
        GameObject bullet = Make("Bullet", null, Vector3.zero, "Bullet");
        var body = bullet.AddComponent<Rigidbody>();
        body.mass = 0.01f;
        bullet.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.05f, 0.05f);
        bullet.AddComponent<MeshRenderer>().enabled = false;
        var shot = bullet.AddComponent<Bullet>();
        shot.rb = body;
        shot.blood = blood;
        shot.dust = dust;
        // Taking the bullet out of the running scene means it gets no frame calls and serves only
        // as the template that the weapons hold.
        Engine.Prefab(bullet);

        GameObject pauseMenu = Make("PauseMenu", null, Vector3.zero);
        var toggle = pauseMenu.AddComponent<ToggleCursor>();
        toggle.allWeapons = new[] { WeaponPrefab("Musket", false, bullet, blood), WeaponPrefab("Sabre", true, bullet, blood) };
        // The chained assignment gives ToggleCursor and the scene the same overlay, which stays
        // inactive until OverLays turns it on.
        toggle.hitOverlay = scene.hitOverlay = Make("HitOverlay", pauseMenu.transform, Vector3.zero);
        scene.hitOverlay.SetActive(false);
        // It is deactivated below, so Engine runs none of its scripts until ToggleCursor.Die
        // activates it.
        toggle.spectateCamera = scene.spectator = Make("SpectatorCamera", null, new Vector3(0, 10, -10));
        scene.spectator.AddComponent<Rigidbody>().useGravity = false;
        scene.spectator.AddComponent<SpectateCamMove>();
        scene.spectator.SetActive(false);

        scene.BuildPlayer();

        // Any saved value other than 1, including no prefs file or no team key, puts the player
        // and his friends on Team2.
        bool playerIsTeam1 = PlayerPrefs.GetInt("team") == 1;
        // Index i pairs friends[i] with near[i] and enemies[i] with far[i]: friends stand within
        // about 4 units of the player, enemies 120 to 124 ahead.
        var near = new[] { new Vector3(-4, 1, 2), new Vector3(4, 1, 2), new Vector3(0, 1, -4) };
        var far = new[] { new Vector3(-6, 1, 120), new Vector3(0, 1, 124), new Vector3(6, 1, 120) };
        scene.friends = new GameObject[3];
        scene.enemies = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            scene.friends[i] = Bot(playerIsTeam1, near[i], scene.flags, ragdoll);
            scene.enemies[i] = Bot(!playerIsTeam1, far[i], scene.flags, ragdoll);
        }

        scene.scatterRoot = Make("ScatterRoot", null, Vector3.zero).AddComponent<ScatterRoot>();
        scene.scatterRoot.scatteredObjects = new List<ScatteredObject> { new ScatteredObject() };
        return scene;
    }

    /// <summary>
    /// Adds every component first, then the Head, Camera, Arms, Kick and WeaponHolder children, and
    /// wires the cross references last, once all their targets exist.
    /// </summary>
    void BuildPlayer()
    {
        player = Make("Player", null, new Vector3(0, 1, 0));
        player.AddComponent<Rigidbody>();
        var capsule = player.AddComponent<CapsuleCollider>();
        var damage = player.AddComponent<PlayerTakeDamage>();
        var input = player.AddComponent<InputScript>();
        var move = player.AddComponent<PlayerMove>();
        var weapons = player.AddComponent<Weapons>();
        var commanding = player.AddComponent<AiCommanding>();
        // Red is the Team1 mask (4096) and blue is the Team2 mask (8192), matching RedBot on Team1
        // and BlueBot on Team2.
        commanding.red = 1 << Team1Layer;
        commanding.blue = 1 << Team2Layer;
        player.AddComponent<LocalAnimation>();
        var recoil = player.AddComponent<Recoil>();

        GameObject head = Make("Head", player.transform, new Vector3(0, 0.6f, 0));
        camera = Make("Camera", head.transform, Vector3.zero);
        camera.AddComponent<MouseLook>();
        camera.AddComponent<HeadBobs>();
        arms = Make("Arms", camera.transform, new Vector3(0, -0.3f, 0.2f));
        arms.AddComponent<SkinnedMeshRenderer>().materials = new[] { skin, white, white };
        var armColour = arms.AddComponent<ArmColior>();
        armColour.white = white;
        armColour.blue = blue;
        armColour.red = red;
        armColour.skin = skin;
        var armAnimator = arms.AddComponent<Animator>();
        // Because WeaponHolder is a child of Kick, it and anything it holds follow whatever moves
        // Kick, the object Recoil is given below.
        kick = Make("Kick", camera.transform, Vector3.zero);
        weaponHolder = Make("WeaponHolder", kick.transform, new Vector3(0, -0.03f, 0));
        weaponHolder.AddComponent<Aim>();

        move.capsule = capsule;
        // MainCam is the Head, not the Camera object that carries MouseLook.
        move.MainCam = head;
        damage.deathanim = armAnimator;
        damage.red = red;
        damage.blue = blue;
        input.switchAnim = armAnimator;
        weapons.weaponHolder = weaponHolder;
        recoil.kick = kick;
    }

    static GameObject Flag(string name, Vector3 position)
    {
        GameObject flag = Make(name, null, position, "White");
        var trigger = flag.AddComponent<BoxCollider>();
        trigger.size = new Vector3(10, 2, 10);
        trigger.isTrigger = true;
        var manager = flag.AddComponent<FlagManagers>();
        manager.flag = Make("Cloth", flag.transform, new Vector3(0, 2, 0));
        manager.rend = manager.flag.AddComponent<MeshRenderer>();
        manager.rend.material = white;
        manager.Teams1 = 1 << Team1Layer;
        manager.Teams2 = 1 << Team2Layer;
        manager.white = white;
        manager.red = red;
        manager.blue = blue;
        return flag;
    }

    static GameObject Bot(bool team1, Vector3 position, GameObject[] flags, GameObject ragdoll)
    {
        // For Team1 this makes a RedBot tagged Team1 on layer 12; otherwise it makes a BlueBot
        // tagged Team2 on layer 13.
        GameObject bot = Make(team1 ? "RedBot" : "BlueBot", null, position, team1 ? "Team1" : "Team2", team1 ? Team1Layer : Team2Layer);
        bot.AddComponent<CapsuleCollider>();
        bot.AddComponent<UnityEngine.AI.NavMeshAgent>();
        var animator = bot.AddComponent<Animator>();
        var ai = bot.AddComponent<AI>();
        GameObject shotPoint = Make("ShotPoint", bot.transform, new Vector3(0, 0.5f, 0.5f));
        // This is a copied list, so each bot owns its own and changing it leaves scene.flags and
        // other bots untouched.
        ai.caps = new List<GameObject>(flags);
        ai.Teams1 = 1 << Team1Layer;
        ai.Teams2 = 1 << Team2Layer;
        ai.aiAnim = ai.walkAnim = animator;
        ai.shotSound = bot.AddComponent<AudioSource>();
        ai.shoot = new[] { new AudioClip { name = "BotShot" } };
        ai.aiSmoke = bot.AddComponent<ParticleSystem>();
        ai.aiFlash = shotPoint.AddComponent<ParticleSystem>();
        ai.shotPositions = shotPoint.transform;
        ai.ragDoll = new[] { ragdoll };
        return bot;
    }

    /// <summary>A weapon prefab held 93 degrees round, as Weapons spawns it, with its muzzle pointing ahead.</summary>
    static GameObject WeaponPrefab(string name, bool melee, GameObject bullet, GameObject blood)
    {
        GameObject weapon = Make(name, null, Vector3.zero);
        var w = weapon.AddComponent<Weapon>();
        GameObject muzzle = Make("Muzzle", weapon.transform, Vector3.zero);
        // Euler(0, -93, 0) turns (0, 0, 0.8) to about (-0.80, 0, -0.04), so the muzzle sits 0.8
        // out along its own forward.
        muzzle.transform.localRotation = Quaternion.Euler(0, -93, 0);
        muzzle.transform.localPosition = muzzle.transform.localRotation * new Vector3(0, 0, 0.8f);
        w.shotPosition = w.meleePosition = muzzle.transform;
        w.reloadAnim = weapon.AddComponent<Animator>();
        w.shots = weapon.AddComponent<AudioSource>();
        w.shoot = new[] { new AudioClip { name = name + "Shot" } };
        w.melee = new AudioClip { name = "MeleeHit" };
        w.smoke = weapon.AddComponent<ParticleSystem>();
        w.muzzleFlash = muzzle.AddComponent<ParticleSystem>();
        w.bullet = bullet;
        w.blood = blood;
        // The value is written by reflection into a private field; if Weapon has no such instance
        // field, GetField returns null and the call throws NullReferenceException.
        Set(w, "isMeleeWeapon", melee);
        if (melee)
        {
            // Only the melee weapon gets zero recoil; the musket keeps the values Weapon starts
            // with.
            Set(w, "vertRecoil", 0f);
            Set(w, "horRecoil", 0f);
        }
        // Prefab is called last because it takes out only the children present at that moment; a
        // child added later would stay in the scene.
        return Engine.Prefab(weapon);
    }

    /// <summary>Blood, dust or a ragdoll: a blank placeholder that goes after 200 s.</summary>
    static GameObject Leftover(string name)
    {
        GameObject leftover = Make(name, null, Vector3.zero);
        leftover.AddComponent<DestroyObject>();
        return Engine.Prefab(leftover);
    }

    static GameObject Make(string name, Transform parent, Vector3 localPosition, string tag = "Untagged", int layer = 0)
    {
        var made = new GameObject(name) { tag = tag, layer = layer };
        // The parent is set before the position, so localPosition is measured from the parent;
        // with a null parent it is the world position.
        made.transform.parent = parent;
        made.transform.localPosition = localPosition;
        return made;
    }

    /// <summary>Sets a serialized private field, as the engine's loader does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
