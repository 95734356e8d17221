/*
 * Plain data holder pairing a level's name with its terrain type and an order number.
 */
using UnityEngine;

public class LevelConfig 
{
	public TerrainType terrainType;
	public string levelName;
	public int order;
}
