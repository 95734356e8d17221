/*
 * Holds one level's name, required quest count, coin cost and terrain type.
 */
using UnityEngine;

public class Level
{
    public string name;
    public int requiredQuests;
    public int coinCost;
    public TerrainType terrainType;
}
