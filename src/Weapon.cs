/*
 * Describes weapon equipment stats with static maxima, and IsEquipped compares GameManager's saved
 * weapon type and level with this weapon's. Attack sets the attacking flag and starts a coroutine
 * that shows the child named WeaponTrail after 0.15 seconds, then hides it and clears the flag
 * once the attack time divided by attackSpeed has passed.
 */
using UnityEngine;
using System.Collections;

public class Weapon : Equipment
{
    //Static
    public static float MaxAttackDamage = 400f;
    public static float MaxAttackSpeed = 2f;
    public static float MaxAttackRange = 2f;

    //Properties
    public bool IsEquipped
    {
        get { return (GameManager.weaponType == this.type && GameManager.weaponLevel == this.level); }
    }

    //Fields
    public float attackDamage = 10f;
    public float attackSpeed = 1f;
    public float attackRange = 1.5f;
    public bool attacking;

    private GameObject weaponTrail;
    private float trailDelay = 0.15f;

    //Awake
    void Awake()
    {
        this.weaponTrail = this.transform.Find("WeaponTrail").gameObject;
    }

    //Methods
    public void Attack(float attackSeconds)
    {
        this.attacking = true;
        // For example, attackSeconds 1 with attackSpeed 2 gives 0.5 seconds, so the trail shows
        // from 0.15 to 0.5 seconds.
        StartCoroutine(HideTrail(attackSeconds / this.attackSpeed));
    }

    IEnumerator HideTrail(float seconds)
    {
        yield return new WaitForSeconds(this.trailDelay);

        this.weaponTrail.SetActive(true);

        yield return new WaitForSeconds(seconds - this.trailDelay);

        this.weaponTrail.SetActive(false);
        this.attacking = false;
    }
}
