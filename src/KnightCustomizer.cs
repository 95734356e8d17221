/*
 * Instantiates the knight's weapon and shield from one shared prefab table, picked by the type and
 * level stored in GameManager. It parents them to the hand bones and swaps the body material for
 * the chosen colour. KnightController calls EquipShield, EquipWeapon and ChangeColor from its
 * Start and reads stats from the returned components. Awake must run first, since it finds the
 * hand and mesh children by name.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class KnightCustomizer : MonoBehaviour
{
    public GameObject[] equipmentPrefabs;
    public Material[] materials;

    private Transform selfTransform;
    private Transform leftHandTransform;
    private Transform rightHandTransform;
    private GameObject weaponObject;
    private GameObject shieldObject;
    private SkinnedMeshRenderer skinnedMeshRenderer;
    private Animator anim;

    void Awake()
    {
        selfTransform = transform;
        leftHandTransform = selfTransform.Find("L-hand");
        rightHandTransform = selfTransform.Find("R-hand");

        skinnedMeshRenderer = selfTransform.Find("knight").GetComponent<SkinnedMeshRenderer>();

        anim = GetComponent<Animator>();
    }

    public Weapon EquipWeapon()
    {
        if (weaponObject != null)
        {
            // Removes the previous instance so re-equipping does not stack weapons. Destroy takes
            // effect at the end of the frame.
            Destroy(weaponObject);
        }

        // Five levels per type in a flat array. For example, type 2 at level 3 gives index 13.
        // Shield types index the same array.
        int index = ((int)GameManager.weaponType * 5) + ((int)GameManager.weaponLevel);

        GameObject equipmentPrefab = equipmentPrefabs[index];

        weaponObject = Instantiate(equipmentPrefab) as GameObject;

        Transform originalTransform = equipmentPrefab.transform;
        Transform newTransform = weaponObject.transform;

        // Assigning parent keeps the world pose, so the prefab's own local values are copied
        // afterward to act as the grip offset relative to the hand.
        newTransform.parent = rightHandTransform;
        newTransform.localPosition = originalTransform.localPosition;
        newTransform.localRotation = originalTransform.localRotation;
        newTransform.localScale = originalTransform.localScale;

        Weapon weapon = weaponObject.GetComponent<Weapon>();

        return weapon;
    }

    public Shield EquipShield()
    {
        if (shieldObject != null)
        {
            Destroy(shieldObject);
        }

        int index = ((int)GameManager.shieldType * 5) + ((int)GameManager.shieldLevel);
        GameObject equipmentPrefab = equipmentPrefabs[index];

        shieldObject = Instantiate(equipmentPrefab) as GameObject;

        Transform originalTransform = equipmentPrefab.transform;
        Transform newTransform = shieldObject.transform;

        newTransform.parent = leftHandTransform;
        newTransform.localPosition = originalTransform.localPosition;
        newTransform.localRotation = originalTransform.localRotation;
        newTransform.localScale = originalTransform.localScale;

        Shield shield = shieldObject.GetComponent<Shield>();

        return shield;
    }

    public void ChangeColor()
    {
        // Materials are indexed by the integer value of KnightColor, so their order must match the
        // enum.
        skinnedMeshRenderer.material = materials[(int)GameManager.knightColor];
    }

    public void OnBrownChoosen()
    {
        // Stores and saves the choice before repainting. The other three colour handlers use the
        // same order.
        GameManager.SetKnightColor(KnightColor.Brown);
        GameManager.Save();
        ChangeColor();
    }

    public void OnRedChoosen()
    {
        GameManager.SetKnightColor(KnightColor.Red);
        GameManager.Save();
        ChangeColor();
    }

    public void OnBlueChoosen()
    {
        GameManager.SetKnightColor(KnightColor.Blue);
        GameManager.Save();
        ChangeColor();
    }

    public void OnGreenChoosen()
    {
        GameManager.SetKnightColor(KnightColor.Green);
        GameManager.Save();
        ChangeColor();
    }

    public void CheckEquipment()
    {
        anim.SetTrigger("CheckEquipment");
    }

    public void LookAround()
    {
        anim.SetTrigger("LookAround");
    }
}
