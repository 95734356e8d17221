/*
 * Builds the scene of a quest level: a LevelController wired to the shared arena, the pause
 * window's quest list, the playing HUD, and a fixed set of tagged spawn points and props. The
 * HUD's health, experience, coins and diamonds are anchored top left by a UIArranger, while the
 * kill streak, consumable, objective, time and skill panels are direct children of the playing
 * window. Spawn points are objects named and tagged after their kind with nothing else added. The
 * remaining props are a trap activator with two traps, a weather light, a terrain zone and a
 * teleport with its destination.
 */
using UnityEngine;
using static SceneKit;

/// <summary>
/// A quest level of GameConfig.Levels ("Cemetery", "Catacombs"), one builder for all: the level
/// controller and its windows, the arena, spawn points of each tag, traps, weather, a terrain
/// zone and a teleport.
/// </summary>
public static class LevelScene
{
    public static void Build()
    {
        // Created before Arena.Build so that the arena's window buttons target it.
        LevelController lc = Add<LevelController>(Obj("levelController"));
        Arena a = Arena.Build(lc);
        // GameManager.levelConfig must be set before Build, since its levelName picks the music
        // clips.
        lc.musicLevel = Clips(GameManager.levelConfig.levelName + "Music");
        lc.cam = a.cam;
        lc.joystick = a.joystick;
        lc.knightController = a.knight;
        lc.windowPlaying = a.windowPlaying.gameObject;
        lc.windowPaused = a.windowPaused;
        lc.windowCompleted = a.windowCompleted;
        lc.windowFailed = a.windowFailed;
        lc.windowLoading = a.windowLoading;
        lc.messageDialogRestart = a.messageDialogRestart;
        lc.messageDialogMenu = a.messageDialogMenu;
        lc.messageDialogRating = a.messageDialogRating;
        // The completed window gains a next-quest button beside Arena's restart and menu buttons;
        // no field keeps it.
        Button(a.windowCompleted.transform, "buttonNextQuest", lc, "OnNextQuest");

        Transform pt = a.windowPaused.transform;
        // The paused window shows one primary and two secondary quests, each a text and a sprite.
        Add<UIControllerPaused>(a.windowPaused, p =>
        {
            p.questTextPrimary = Text(pt, "questTextPrimary");
            p.questSpritePrimary = Sprite(pt, "questSpritePrimary");
            p.questTextSecondary1 = Text(pt, "questTextSecondary1");
            p.questSpriteSecondary1 = Sprite(pt, "questSpriteSecondary1");
            p.questTextSecondary2 = Text(pt, "questTextSecondary2");
            p.questSpriteSecondary2 = Sprite(pt, "questSpriteSecondary2");
        });

        Transform w = a.windowPlaying;
        Transform hud = Obj("hud", w).transform;
        // Anchors the hud at the top left with a 0.2 margin from the top and from the left.
        Add<UIArranger>(hud.gameObject, r =>
        {
            r.verticalAlignment = VerticalUIAlignment.Top;
            r.horizontalAlignment = HorizontalUIAlignment.Left;
            r.marginTop = 0.2f;
            r.marginLeft = 0.2f;
        });
        UIControllerPlaying playing = Add<UIControllerPlaying>(w.gameObject);
        playing.knightController = a.knight;
        playing.healthBar = Bar(hud, "healthBar");
        playing.healthText = Text(hud, "healthText");
        playing.healthSprite = Sprite(hud, "healthSprite").gameObject;
        playing.experienceBar = Bar(hud, "experienceBar");
        playing.experienceText = Text(hud, "experienceText");
        playing.levelText = Text(hud, "levelText");
        playing.experienceSprite = Sprite(hud, "experienceSprite").gameObject;
        playing.coinsText = Text(hud, "coinsText");
        playing.coinSpriteAnimator = Child<tk2dSpriteAnimator>(hud, "coinSprite");
        playing.diamondsText = Text(hud, "diamondsText");
        playing.diamondsSprite = Sprite(hud, "diamondsSprite").gameObject;
        playing.killStreak = Obj("killStreak", w);
        playing.killStreakText = Text(playing.killStreak.transform, "killStreakText");
        // The consumable button sends UseConsumable to the playing controller itself, and its
        // price label starts at 1.
        playing.consumable = Button(w, "consumable", playing, "UseConsumable");
        playing.ConsumablePriceText = Text(playing.consumable.transform, "ConsumablePriceText", "1");
        playing.consumableSprite = Sprite(playing.consumable.transform, "consumableSprite");
        playing.objective = Obj("objective", w);
        playing.objectiveCurrentText = Text(playing.objective.transform, "objectiveCurrentText");
        playing.objectiveRequiredText = Text(playing.objective.transform, "objectiveRequiredText");
        playing.objectiveSprite = Sprite(playing.objective.transform, "objectiveSprite");
        playing.time = Obj("time", w);
        playing.timeText = Text(playing.time.transform, "timeText");
        playing.timeSprite = Sprite(playing.time.transform, "timeSprite");
        playing.skill = Obj("skill", w);
        playing.skillBar = Bar(playing.skill.transform, "skillBar");
        playing.skillPercentage = Text(playing.skill.transform, "skillPercentage");
        playing.skillSprite = Sprite(playing.skill.transform, "skillSprite");
        playing.skillProgress = Child<tk2dClippedSprite>(playing.skill.transform, "skillProgress");
        // The stick object built by Arena is handed over as this controller's touch controls.
        playing.touchControls = a.joystick.gameObject;
        GameObject quests = Obj("quests", w);
        playing.uiQuest = Add<UIQuest>(quests, q =>
        {
            q.audioClipQuest = Clip("Quest");
            // Quest rows share x = -3 and step down by 0.5: y = 2, 1.5 and 1.
            q.questPrimaryObject = Obj("questPrimary", quests.transform, -3, 2, 0);
            q.questSecondary1Object = Obj("questSecondary1", quests.transform, -3, 1.5f, 0);
            q.questSecondary2Object = Obj("questSecondary2", quests.transform, -3, 1, 0);
            q.questTextPrimary = Text(q.questPrimaryObject.transform, "questTextPrimary");
            q.questTextSecondary1 = Text(q.questSecondary1Object.transform, "questTextSecondary1");
            q.questTextSecondary2 = Text(q.questSecondary2Object.transform, "questTextSecondary2");
        });

        // Two player spawn points, then four zombie points at the corners (±8, ±8).
        Tagged("PlayerSpawnPoint", 0, 0, 0);
        Tagged("PlayerSpawnPoint", 1, 0, -1);
        Tagged("ZombieSpawnPoint", 8, 0, 8);
        Tagged("ZombieSpawnPoint", -8, 0, 8);
        Tagged("ZombieSpawnPoint", 8, 0, -8);
        Tagged("ZombieSpawnPoint", -8, 0, -8);
        // Five mineral points in a row at z = 4: x = -10 + 5i gives -10, -5, 0, 5 and 10.
        for (int i = 0; i < 5; i++)
        {
            Tagged("MineralSpawnPoint", -10 + 5 * i, 0, 4);
        }
        Tagged("CrystalSpawnPoint", 3, 0, 0);
        Tagged("CrystalSpawnPoint", -3, 0, 0);
        Tagged("CrystalSpawnPoint", 0, 0, 3);

        // The activator at (10, 0, -4) owns both traps, which stand two units further along x at z
        // = -4 and z = -6.
        GameObject activator = Obj("trapActivator", null, 10, 0, -4);
        activator.tag = "TrapActivator";
        Add<Animator>(activator);
        Box(activator, 1, 1, 1, true);
        Add<TrapActivator>(activator, t =>
        {
            t.audioClipTrapActivator = Clip("TrapActivator");
            t.traps = new[] { Trap("trap1", 12, -4), Trap("trap2", 12, -6) };
        });

        // Weather sits 20 units up with an Animator, a Light and the lightning sound.
        GameObject weather = Obj("weather", null, 0, 20, 0);
        Add<Animator>(weather);
        Add<Light>(weather);
        Add<WeatherController>(weather, c => c.audioClipLightning = Clip("Lightning"));

        GameObject zone = Obj("terrainZone", null, -10, 0, -4);
        Box(zone, 3, 2, 3, true);
        Add<TerrainModifierZone>(zone);

        GameObject teleport = Obj("teleport", null, 0, 0, -12);
        Box(teleport, 1, 2, 1, true);
        Add<Teleport>(teleport, t =>
        {
            t.audioClipTeleport = Clip("Teleport");
            // The destination is its own unparented object at (0, 0, 12), across from the teleport
            // at z = -12; only its transform is kept.
            t.destination = Obj("teleportDestination", null, 0, 0, 12).transform;
        });
    }

    /// <summary>
    /// The object is named after its tag; Unity throws if the tag is not defined in the project.
    /// </summary>
    private static void Tagged(string tag, float x, float y, float z)
    {
        Obj(tag, null, x, y, z).tag = tag;
    }

    /// <summary>
    /// Each trap gets its own Animator and uses its own transform as center.
    /// </summary>
    private static Trap Trap(string name, float x, float z)
    {
        GameObject go = Obj(name, null, x, 0, z);
        Add<Animator>(go);
        return Add<Trap>(go, t =>
        {
            t.soundTrap = Clip("Trap");
            t.center = go.transform;
        });
    }
}
