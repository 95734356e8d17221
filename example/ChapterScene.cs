/*
 * Builds the scene of the chapter named by GameManager.levelConfig: a ChapterController wired to
 * the shared arena, a next-chapter button, and five objectives run by a ChapterObjectiveManager.
 * The objectives are laid out along z at 0, 8, 16, 24 and 32. The manager takes three arrays read
 * by the same index: the objectives, an optional spawn zone each, and an optional camera clip
 * each. Rooms link a SpawnZoneCount to an objective, and the chapter playing UI is attached last
 * because it needs the manager.
 */
using UnityEngine;
using static SceneKit;

/// <summary>
/// A chapter of GameConfig.Chapters, one builder for all: the chapter controller and its windows,
/// the arena, and an objective manager whose objectives use each kind that can complete: an input,
/// an area (then a camera cutscene), a room to clear, a time to survive while a zone spawns, and a
/// group of two rooms.
/// </summary>
public static class ChapterScene
{
    public static void Build()
    {
        // Created before Arena.Build so the arena's window buttons can be pointed at it.
        ChapterController cc = Add<ChapterController>(Obj("chapterController"));
        Arena a = Arena.Build(cc);
        // GameManager.levelConfig must be set before Build runs; a levelName X asks for the clip
        // set XMusic.
        cc.musicLevel = Clips(GameManager.levelConfig.levelName + "Music");
        cc.cam = a.cam;
        cc.joystick = a.joystick;
        cc.knightController = a.knight;
        cc.windowPlaying = a.windowPlaying.gameObject;
        cc.windowPaused = a.windowPaused;
        cc.windowCompleted = a.windowCompleted;
        cc.windowFailed = a.windowFailed;
        cc.windowLoading = a.windowLoading;
        cc.messageDialogRestart = a.messageDialogRestart;
        cc.messageDialogMenu = a.messageDialogMenu;
        cc.messageDialogRating = a.messageDialogRating;
        // The completed window now holds restart, menu and this next-chapter button, whose item,
        // sprite and text are handed to the controller.
        GameObject next = Button(a.windowCompleted.transform, "buttonNextChapter", cc, "OnNextChapter");
        cc.buttonNextChapter = next.GetComponent<tk2dUIItem>();
        cc.buttonNextChapterGraphics = Sprite(next.transform, "buttonNextChapterGraphics");
        cc.buttonNextChapterText = Text(next.transform, "buttonNextChapterText", "Next chapter");

        Animation cameraAnimation = a.cam.GetComponent<Animation>();
        // The GateOpeningCompleted name is the callback registered with the clip; the clip name
        // must match the string in cameraAnimations below.
        cameraAnimation.AddClip("GateOpening", 2f, "AnimationEvent", "GateOpeningCompleted");

        ChapterObjectiveManager manager = Add<ChapterObjectiveManager>(Obj("objectiveManager"));
        manager.topDownCamera = a.cam;
        manager.knightController = a.knight;

        GameObject highlight = Sprite(a.windowPlaying, "uiHighlight").gameObject;
        highlight.SetActive(false);
        // Order 0 watches input named Skill1 and gets the first skill button's transform and the
        // hidden highlight sprite.
        ObjectiveInput input = Objective<ObjectiveInput>("objectiveAttack", 0, "Attack: press the attack button", 0, 0);
        input.inputName = "Skill1";
        input.uiSkillButtonTransform = a.buttonSkill1;
        input.uiHighlight = highlight;

        ObjectiveArea area = Objective<ObjectiveArea>("objectiveGate", 1, "Reach the gate", 0, 8);
        Box(area.gameObject, 3, 2, 3, true);

        ObjectiveTrigger crypt = Objective<ObjectiveTrigger>("objectiveCrypt", 2, "Clear the crypt", 0, 16);
        RoomWithZone("crypt", crypt, 0, 16);

        ObjectiveTime survive = Objective<ObjectiveTime>("objectiveSurvive", 3, "Survive the horde", 0, 24);
        survive.secondsPerDifficulty = 10;
        SpawnZoneTrigger horde = Add<SpawnZoneTrigger>(Obj("hordeZone", null, 0, 0, 24));
        Box(horde.gameObject, 4, 2, 4, true);

        ObjectiveGroup towers = Objective<ObjectiveGroup>("objectiveTowers", 4, "Clear both towers", 0, 32);
        // Both towers use order 0 because they live inside the group rather than in the manager's
        // top-level list; they stand at x = 8 and x = -8.
        ObjectiveTrigger east = Objective<ObjectiveTrigger>("objectiveEastTower", 0, "East tower", 8, 32);
        ObjectiveTrigger west = Objective<ObjectiveTrigger>("objectiveWestTower", 0, "West tower", -8, 32);
        RoomWithZone("eastTower", east, 8, 32);
        RoomWithZone("westTower", west, -8, 32);
        towers.objectives = new Objective[] { east, west };

        // The three arrays are parallel with five slots each: index 1 (the gate) gets the
        // GateOpening clip, index 3 (survive) gets the horde zone, and the other slots are null.
        // Adding an objective means adding a slot to all three.
        manager.objectives = new Objective[] { input, area, crypt, survive, towers };
        manager.spawnZoneTriggers = new SpawnZoneTrigger[] { null, null, null, horde, null };
        manager.cameraAnimations = new[] { null, "GateOpening", null, null, null };

        Transform pt = a.windowPlaying;
        // The kill streak starts hidden, and the playing UI reads both the knight and the manager.
        Add<UIControllerChapterPlaying>(a.windowPlaying.gameObject, p =>
        {
            p.healthBar = Bar(pt, "healthBar");
            p.healthText = Text(pt, "healthText");
            p.objectiveText = Text(pt, "objectiveText");
            p.killStreak = Obj("killStreak", pt);
            p.killStreakText = Text(p.killStreak.transform, "killStreakText");
            p.killStreak.SetActive(false);
            p.knightController = a.knight;
            p.objectiveManager = manager;
        });
    }

    /// <summary>
    /// Each objective is created at y = 0 with its order, text and the shared Objective sound; T
    /// picks the objective kind added.
    /// </summary>
    private static T Objective<T>(string name, int order, string description, float x, float z) where T : Objective
    {
        return Add<T>(Obj(name, null, x, 0, z), o =>
        {
            o.order = order;
            o.description = description;
            o.audioClipObjective = Clip("Objective");
        });
    }

    /// <summary>
    /// Zone and room are separate objects at the same spot with the same 4 by 4 box as the horde
    /// zone; the room keeps both the zone and the objective.
    /// </summary>
    private static void RoomWithZone(string name, ObjectiveTrigger objective, float x, float z)
    {
        SpawnZoneCount zone = Add<SpawnZoneCount>(Obj(name + "Zone", null, x, 0, z));
        Box(zone.gameObject, 4, 2, 4, true);
        Add<Room>(Obj(name, null, x, 0, z), r =>
        {
            r.spawnZone = zone;
            r.objective = objective;
        });
    }
}
