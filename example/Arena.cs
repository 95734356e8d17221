/*
 * Assembles in code the scene parts that quest levels and chapters share, and returns them in an
 * Arena whose fields the caller copies onto its own controller. Build sets up the cameras and the
 * knight first. The top-down camera and the spawn manager are built next, since both take the
 * knight. Then comes the UI tree under the UI object: the playing window with pause, four skill
 * buttons and the touch stick, and the paused, completed, failed and loading windows with the
 * restart, menu and rating dialogs. Window buttons send their messages to the controller passed
 * in, and the skill buttons send theirs to the knight.
 */
using System.Linq;
using UnityEngine;
using static SceneKit;

/// <summary>
/// What the quest levels and the chapters share: the cameras, the knight with its skills and
/// skill buttons, the touch stick, the spawn manager with its prefabs, and the windows and dialogs
/// of a level controller.
/// </summary>
public class Arena
{
    public KnightController knight;
    public TopDownCamera cam;
    public JoystickControl joystick;
    /// <summary>
    /// Root of all windows and dialogs built here; the scene builders add further UI under
    /// windowPlaying and windowCompleted after Build returns.
    /// </summary>
    public Transform ui;
    public Transform windowPlaying;
    public GameObject windowPaused, windowCompleted, windowFailed, windowLoading;
    public GameObject messageDialogRestart, messageDialogMenu, messageDialogRating;
    /// <summary>
    /// Transform of the first skill button, kept so ChapterScene can place its attack-input
    /// highlight on it.
    /// </summary>
    public Transform buttonSkill1;

    /// <summary>Builds the arena; the windows' buttons send their messages to the controller.</summary>
    public static Arena Build(UIControllerBase controller)
    {
        Arena a = new Arena();
        // The returned Camera is kept because the TopDownCamera and an Animation are added to its
        // object further down.
        Camera main = MainCamera(3.3f, 6.5f, -3.3f);
        UICamera();
        Obj("tileUpdater").AddComponent<TileUpdater>();
        Obj("AddonsMedium");
        Obj("AddonsHigh");

        // The knight is created before the camera, the spawn manager, the skill buttons and the
        // stick, because each of them is handed the KnightController built here.
        GameObject knight = Prefabs.Knight("knight", 0, 0, 0);
        knight.tag = "Player";
        // The controller's center is lifted to y = 1, the same offset the zombie capsules use.
        Add<CharacterController>(knight, c => c.center = new Vector3(0, 1, 0));
        // Created under the knight with the numbers 0, 4, -4 and not kept in any field.
        Obj("CamTransform", knight.transform, 0, 4, -4);
        a.knight = Add<KnightController>(knight, k =>
        {
            k.audioClipSwing = Clip("Swing");
            k.audioClipAttack = Clip("Attack");
            k.audioClipBlock = Clip("Block");
            k.audioClipDie = Clip("Die");
            k.audioClipDefend = Clip("Defend");
            k.audioClipImpact = Clip("Impact");
            k.audioClipWhirlwind = Clip("Whirlwind");
            k.audioClipLeap = Clip("Leap");
            k.audioClipHit = Clip("Hit");
            // Footstep fields take a set of clips per ground kind from Clips, while every other
            // sound above takes a single clip.
            k.audioClipsFootstepConcrete = Clips("StepConcrete");
            k.audioClipsFootstepGrass = Clips("StepGrass");
            k.audioClipsFootstepGravel = Clips("StepGravel");
            k.audioClipsFootstepSnow = Clips("StepSnow");
            k.audioClipsFootstepWood = Clips("StepWood");
            k.audioClipsFootstepWater = Clips("StepWater");
        });
        // A footstep event each step of the walk cycle.
        knight.GetComponent<Animator>().AddClipEvent("Speed", 0.35f, "FootDown");
        // Skills are read by index, so Prefabs.Skills must return them in the order attack,
        // reflect, leap, whirlwind, and with fewer than four entries skills[3] throws.
        Skill[] skills = Prefabs.Skills(knight.transform);
        a.knight.attackSkill = skills[0];
        a.knight.reflectSkill = skills[1];
        a.knight.leapSkill = skills[2];
        a.knight.whirlwindSkill = skills[3];

        // Runs after a.knight is assigned, so the camera gets the KnightController built above
        // rather than a null from an unset field.
        a.cam = Add<TopDownCamera>(main.gameObject, c => c.knightController = a.knight);
        // ChapterScene later fetches this Animation with GetComponent to add its GateOpening clip,
        // so it has to exist by then.
        Add<Animation>(main.gameObject);

        // Built after the knight because the spawn manager is given its KnightController.
        SpawnManagerWithPrefabs(a.knight);

        a.ui = Obj("UI").transform;
        a.windowPlaying = Obj("windowPlaying", a.ui).transform;
        Button(a.windowPlaying, "buttonPause", controller, "OnPause");
        string[] skillMessages = { "OnAttack", "OnReflect", "OnLeap", "OnWhirlwind" };
        // The four messages, the names buttonSkill1 to buttonSkill4 (index plus one) and the
        // skills above share one order: index 2 gives buttonSkill3 sending OnLeap, matching
        // leapSkill = skills[2]. ToArray runs the lazy Select once, so each button is created
        // once; enumerating the query again would build a second set.
        UISkillButton[] skillButtons = skillMessages.Select((m, i) =>
        {
            // Skill buttons target the knight, not the controller, so OnAttack, OnReflect, OnLeap
            // and OnWhirlwind reach KnightController.
            GameObject go = Button(a.windowPlaying, "buttonSkill" + (i + 1), a.knight, m);
            return Add<UISkillButton>(go, b =>
            {
                b.sprite = Sprite(go.transform, "sprite");
                b.cooldown = Text(go.transform, "cooldown");
            });
        }).ToArray();
        a.buttonSkill1 = skillButtons[0].transform;
        a.knight.skillButton1 = skillButtons[0];
        a.knight.skillButton2 = skillButtons[1];
        a.knight.skillButton3 = skillButtons[2];
        a.knight.skillButton4 = skillButtons[3];
        // The stick is a child of the playing window, so deactivating that window also deactivates
        // it; the same JoystickControl goes to the knight and to the caller.
        GameObject touchControls = Obj("touchControls", a.windowPlaying);
        a.joystick = Add<JoystickControl>(touchControls);
        a.knight.joystickMovement = a.joystick;

        a.windowPaused = Obj("windowPaused", a.ui);
        Button(a.windowPaused.transform, "buttonResume", controller, "OnResume");
        Button(a.windowPaused.transform, "buttonRestart", controller, "OnRestart");
        Button(a.windowPaused.transform, "buttonMenu", controller, "OnMenu");

        a.windowCompleted = Obj("windowCompleted", a.ui);
        Transform ct = a.windowCompleted.transform;
        // The three star sprites each start as StarEmpty, and the three reward labels are kept by
        // the completed window's controller.
        Add<UIControllerQuestCompleted>(a.windowCompleted, q =>
        {
            q.star1Sprite = Sprite(ct, "star1Sprite");
            q.star1Sprite.SetSprite("StarEmpty");
            q.star2Sprite = Sprite(ct, "star2Sprite");
            q.star2Sprite.SetSprite("StarEmpty");
            q.star3Sprite = Sprite(ct, "star3Sprite");
            q.star3Sprite.SetSprite("StarEmpty");
            q.receivedDiamondsLabel = Text(ct, "receivedDiamondsLabel");
            q.receivedCoinsLabel = Text(ct, "receivedCoinsLabel");
            q.gainedExperienceLabel = Text(ct, "gainedExperienceLabel");
        });
        Button(ct, "buttonRestart", controller, "OnRestart");
        Button(ct, "buttonMenu", controller, "OnMenu");

        a.windowFailed = Obj("windowFailed", a.ui);
        Text(a.windowFailed.transform, "labelFailed", "You died");
        Button(a.windowFailed.transform, "buttonRestart", controller, "OnRestart");
        Button(a.windowFailed.transform, "buttonMenu", controller, "OnMenu");

        a.windowLoading = Obj("windowLoading", a.ui);
        // The tip label is made under the loading window and kept by its controller; the window
        // then starts inactive.
        Add<UIControllerLoading>(a.windowLoading, l => l.tipText = Text(a.windowLoading.transform, "tipText"));
        a.windowLoading.SetActive(false);

        // Restart and menu use the two-answer Dialog helper; the rating dialog has three answers,
        // so it is built by hand below.
        a.messageDialogRestart = Dialog(a.ui, "messageDialogRestart", "Restart?", controller, "OnMessageDialogRestartYes", "OnMessageDialogRestartNo");
        a.messageDialogMenu = Dialog(a.ui, "messageDialogMenu", "Back to the menu?", controller, "OnMessageDialogMenuYes", "OnMessageDialogMenuNo");
        a.messageDialogRating = Obj("messageDialogRating", a.ui);
        Text(a.messageDialogRating.transform, "labelRating", "Do you like the game? Rate it!");
        Button(a.messageDialogRating.transform, "buttonRate", controller, "OnMessageDialogRatingRate");
        Button(a.messageDialogRating.transform, "buttonLater", controller, "OnMessageDialogRatingLater");
        Button(a.messageDialogRating.transform, "buttonNoThanks", controller, "OnMessageDialogRatingNoThanks");
        return a;
    }

    /// <summary>
    /// Puts a question label and yes and no buttons under one object; each answer is its own
    /// message name on the controller, which lets one helper serve both dialogs.
    /// </summary>
    private static GameObject Dialog(Transform ui, string name, string question, Component controller, string yes, string no)
    {
        GameObject dialog = Obj(name, ui);
        Text(dialog.transform, "labelQuestion", question);
        Button(dialog.transform, "buttonYes", controller, yes);
        Button(dialog.transform, "buttonNo", controller, no);
        return dialog;
    }

    private static void SpawnManagerWithPrefabs(KnightController knight)
    {
        // Layer indices are looked up once and captured by the lambdas below; NameToLayer gives -1
        // for a name the project does not define.
        int enemies = LayerMask.NameToLayer("Enemies");
        int destroyables = LayerMask.NameToLayer("DestroyableObjects");
        Add<SpawnManager>(Obj("spawnManager"), s =>
        {
            s.knightController = knight;
            // Pools hold what the game asks for: the largest minerals quest (20, alternating kinds)
            // and maxActiveZombies of whichever zombie each spawn picks.
            s.mineral1Count = 10;
            s.mineral2Count = 10;
            // Copies the value maxActiveZombies holds at this moment; changing maxActiveZombies
            // later does not change this count.
            s.zombieCount = s.maxActiveZombies;
            // Two zombie kinds on the same Enemies layer that differ only in nav speed: walkers
            // 1.5, runners 2.5.
            s.zombiePrefabs = new[] { Zombie("zombieWalker", enemies, 1.5f), Zombie("zombieRunner", enemies, 2.5f) };
            s.coinPrefab = Prefab("coin", g =>
            {
                g.tag = "Coin";
                Box(g, 1, 1, 1, true);
                Add<Coin>(g, c => c.soundCollect = Clip("CoinCollect"));
            });
            // Death effect, ground hit and dust are prefabs with nothing added to them here.
            s.deathEffectPrefab = Prefab("deathEffect", g => { });
            s.floatingTextPrefab = Prefab("floatingText", g =>
            {
                g.tag = "FloatingText";
                Add<tk2dTextMesh>(g);
                Add<UIFloatingText>(g);
            });
            // The health bar pairs its progress bar component with a clipped sprite child named
            // bar.
            s.healthBarPrefab = Prefab("healthBar", g =>
            {
                g.tag = "HealthBar";
                Add<tk2dUIProgressBar>(g);
                Child<tk2dClippedSprite>(g.transform, "bar");
                Add<UIHealthBar>(g);
            });
            s.groundHitPrefab = Prefab("groundHit", g => { });
            s.dustPrefab = Prefab("dust", g => { });
            s.mineral1Prefab = Mineral("mineral1");
            s.mineral2Prefab = Mineral("mineral2");
            // Crystals go on the DestroyableObjects layer with a 1 by 2 by 1 box and the flag
            // false, where coins and minerals pass true.
            s.crystalPrefab = Prefab("crystal", g =>
            {
                g.tag = "Crystal";
                g.layer = destroyables;
                Box(g, 1, 2, 1, false);
                Add<Crystal>(g, c =>
                {
                    c.audioClipHit = Clip("CrystalHit");
                    c.audioClipDestroy = Clip("CrystalDestroy");
                });
            });
        });
    }

    /// <summary>
    /// Name and speed are the only differences between zombie kinds; all share the same Enemy
    /// sounds, collider and rigidbody.
    /// </summary>
    private static GameObject Zombie(string name, int layer, float speed)
    {
        return Prefab(name, g =>
        {
            g.tag = "Enemy";
            g.layer = layer;
            Add<NavMeshAgent>(g, n =>
            {
                n.speed = speed;
                // The agent stops 1.2 units short of its destination.
                n.stoppingDistance = 1.2f;
            });
            Add<Animator>(g);
            Add<CapsuleCollider>(g, c => c.center = new Vector3(0, 1, 0));
            Add<Rigidbody>(g);
            Add<Enemy>(g, e =>
            {
                e.audioClipAttack = Clip("ZombieAttack");
                e.audioClipHit = Clip("ZombieHit");
                e.audioClipDie = Clip("ZombieDie");
                e.audioClipSpawn = Clip("ZombieSpawn");
            });
        });
    }

    /// <summary>
    /// Both mineral prefabs come from here and differ only by name; the Mineral in Add&lt;&gt; is
    /// the component type, not this method.
    /// </summary>
    private static GameObject Mineral(string name)
    {
        return Prefab(name, g =>
        {
            g.tag = "Mineral";
            Box(g, 1, 1, 1, true);
            Add<Mineral>(g, m => m.soundCollect = Clip("MineralCollect"));
        });
    }
}
