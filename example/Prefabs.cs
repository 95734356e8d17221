/*
 * Builds the shared equipment prefabs and knight materials once, and offers factories for a knight
 * and its four skills. Register has to run before Knight: it fills Equipment and Materials, which
 * each new KnightCustomizer receives. A piece's stats come from its index in the Weapons or
 * Shields list and from its level. Its unlock requirement, and from that its coin price, comes
 * from where its id sits in GameConfig.UnlockableEquipmentIds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The pieces every scene shares: the 45 pieces of equipment, the knight with its hands and
/// materials, and the four skills. Art is blank.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// The order here matters: a weapon's index (Sword 0 to MaceAxe 5) feeds the damage, speed,
    /// range and weight formulas in EquipmentPiece.
    /// </summary>
    private static readonly EquipmentType[] Weapons = { EquipmentType.Sword, EquipmentType.Axe, EquipmentType.Club, EquipmentType.DoubleAxe, EquipmentType.Hammer, EquipmentType.MaceAxe };
    /// <summary>
    /// Likewise a shield's index, from 0 to 2, scales its block, reflect and weight values.
    /// </summary>
    private static readonly EquipmentType[] Shields = { EquipmentType.Buckler, EquipmentType.SquareShield, EquipmentType.KiteShield };

    /// <summary>
    /// Filled by Register with the outer loop over EquipmentType and the inner loop over
    /// EquipmentLevel, so a piece sits at index type * 5 + level; Axe Iron is 1 * 5 + 2 = 7. Null
    /// until Register runs.
    /// </summary>
    public static GameObject[] Equipment { get; private set; }
    /// <summary>
    /// One blank material per KnightColor, named after that color.
    /// </summary>
    public static Material[] Materials { get; private set; }

    /// <summary>5 levels per type in EquipmentType order, each under Resources "Equipments/&lt;id&gt;".</summary>
    public static void Register()
    {
        Materials = Enum.GetNames(typeof(KnightColor)).Select(n => new Material { name = n }).ToArray();
        List<GameObject> equipment = new List<GameObject>();
        foreach (EquipmentType type in Enum.GetValues(typeof(EquipmentType)))
        {
            foreach (EquipmentLevel level in Enum.GetValues(typeof(EquipmentLevel)))
            {
                // The name is the type followed by the level with no space, such as AxeIron. It is
                // reused as the resource path tail and as the piece's uniqueId.
                GameObject prefab = Prefab(type.ToString() + level, go => EquipmentPiece(go, type, level));
                // Registers AxeIron under the path Equipments/AxeIron, for example.
                Engine.RegisterResource("Equipments/" + prefab.name, prefab);
                equipment.Add(prefab);
            }
        }
        Equipment = equipment.ToArray();
    }

    private static void EquipmentPiece(GameObject go, EquipmentType type, EquipmentLevel level)
    {
        int l = (int)level;
        // IndexOf gives -1 for an id not in the unlock list, so the requirement becomes 0 and Max
        // raises it to 1. An id at index 3 gives 4, which matches the level at which AddExperience
        // unlocks it.
        int requirement = Math.Max(1, 1 + Array.IndexOf(GameConfig.UnlockableEquipmentIds, go.name));
        Equipment piece;
        // Gives -1 for every shield type, which sends it to the else branch.
        int w = Array.IndexOf(Weapons, type);
        if (w >= 0)
        {
            // Only weapons get this WeaponTrail child, and it starts inactive.
            Obj("WeaponTrail", go.transform).SetActive(false);
            piece = Add<Weapon>(go, weapon =>
            {
                // Axe Iron (w 1, l 2) gives damage 15 + 10 + 120 = 145, speed 1.2 - 0.05 + 0.2 =
                // 1.35, range 1.5 + 0.05 + 0.1 = 1.65 and weight 1.4.
                weapon.attackDamage = 15 + 10 * w + 60 * l;
                weapon.attackSpeed = 1.2f - 0.05f * w + 0.1f * l;
                weapon.attackRange = 1.5f + 0.05f * w + 0.05f * l;
                weapon.weight = 1 + 0.4f * w;
            });
        }
        else
        {
            // Every type not in Weapons arrives here. With the EquipmentType shown, those are
            // exactly the three Shields, so s runs from 0 to 2.
            int s = Array.IndexOf(Shields, type);
            piece = Add<Shield>(go, shield =>
            {
                // KiteShield Silver (s 2, l 4) gives block 0.3 + 0.1 + 0.4 = 0.8, chance 0.3 + 0.1
                // + 0.32 = 0.72, reflect 1 + 0.2 + 0.8 = 2.0 and weight 2.0.
                shield.blockPercentage = 0.3f + 0.05f * s + 0.1f * l;
                shield.blockChance = 0.3f + 0.05f * s + 0.08f * l;
                shield.reflectFactor = 1 + 0.1f * s + 0.2f * l;
                shield.weight = 1 + 0.5f * s;
            });
        }
        piece.type = type;
        piece.level = level;
        piece.uniqueId = go.name;
        // Reads level first, then type, such as "Iron Axe".
        piece.displayName = level + " " + type;
        piece.requirement = requirement;
        // A requirement of 4 costs 1000 coins; pieces outside the unlock list cost 250.
        piece.coinCost = 250 * requirement;
    }

    /// <summary>The knight: animator, hands, mesh and the customizer that dresses it.</summary>
    public static GameObject Knight(string name, float x, float y, float z)
    {
        // The knight is created at the root, with x, y, z as its own position.
        GameObject knight = Obj(name, null, x, y, z);
        Add<Animator>(knight);
        // Screen reads the weapon and shield as the first child of R-hand and L-hand, and the
        // material from the child named knight, so these names must stay.
        Obj("L-hand", knight.transform);
        Obj("R-hand", knight.transform);
        Child<SkinnedMeshRenderer>(knight.transform, "knight");
        // Equipment and Materials are read when the knight is built, so without an earlier
        // Register both arrays are null.
        Add<KnightCustomizer>(knight, k =>
        {
            k.equipmentPrefabs = Equipment;
            k.materials = Materials;
        });
        return knight;
    }

    /// <summary>The four skills, disabled: only the knight drives their timers.</summary>
    public static Skill[] Skills(Transform parent)
    {
        Transform skills = Obj("skills", parent).transform;
        // The returned array is in this order: Attack, Reflect, Leap, Whirlwind. The two numbers
        // in each call are the skill duration and then the cooldown.
        return new[]
        {
            Skill(skills, "SkillAttack", "Attack", "Strikes the enemies in front of the knight.", 0.5f, 0.5f, "Critical damage", SkillBonusType.Percentage, "Critical chance", SkillBonusType.Percentage),
            Skill(skills, "SkillReflect", "Reflect", "Raises the shield and reflects incoming damage.", 3f, 10f, "Reflected damage", SkillBonusType.Percentage, "Reflect chance", SkillBonusType.Percentage),
            Skill(skills, "SkillLeap", "Leap", "Leaps forward; the impact slows the enemies around.", 1f, 6f, "Slowed speed", SkillBonusType.Percentage, "Slow duration", SkillBonusType.Time),
            Skill(skills, "SkillWhirlwind", "Whirlwind", "Spins and hits every enemy around.", 4f, 15f, "Damage", SkillBonusType.Percentage, "Radius", SkillBonusType.Radius),
        };
    }

    private static Skill Skill(Transform parent, string id, string name, string description, float duration, float cooldown,
        string bonus1, SkillBonusType type1, string bonus2, SkillBonusType type2)
    {
        return Child<Skill>(parent, id, s =>
        {
            s.uniqueId = id;
            s.displayName = name;
            s.description = description;
            // The id doubles as the sprite name, and Active is appended for the activated one, as
            // in SkillLeapActive.
            s.spriteName = id;
            s.activatedSpriteName = id + "Active";
            s.activatedColor = Color.yellow;
            s.skillDuration = duration;
            s.cooldownDuration = cooldown;
            s.bonus1Description = bonus1;
            s.bonusType1 = type1;
            s.bonus2Description = bonus2;
            s.bonusType2 = type2;
            s.enabled = false;
        });
    }
}
