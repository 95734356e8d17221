/*
 * Plain data for a chapter: its name, required chapter and stars, coin cost and terrain.
 */
using UnityEngine;

public class Chapter
{
    public string uniqueId;
    public string name;
    public string requiredChapterId;
    public int requiredStars;
    public int coinCost;
    public TerrainType terrainType;

}
