/*
 * Acts as a trigger volume that sets the knight's currentTerrain to this zone's type while the
 * player is inside, and puts back the value it saved on entry when the player leaves. Awake looks
 * up the knight by the Player tag, so an object with that tag and a KnightController must exist
 * when the zone loads.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TerrainModifierZone : MonoBehaviour
{
    //Fields
    public TerrainType terrainType = TerrainType.Water;
    private KnightController knight;
    private TerrainType previousTerrainType;

    private readonly string playerTag = "Player";

    //Game loop
    void Awake()
    {
        this.knight = GameObject.FindGameObjectWithTag(this.playerTag).GetComponent<KnightController>();
    }

    //Called when the knight steps on the modifier zone
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == this.playerTag)
        {
            this.previousTerrainType = this.knight.currentTerrain;
            this.knight.currentTerrain = this.terrainType;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == this.playerTag)
        {
            this.knight.currentTerrain = this.previousTerrainType;
        }
    }
}
