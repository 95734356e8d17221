/*
 * Loading screen that shows one tip chosen at random from GameConfig.Tips on each navigation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIControllerLoading : UIControllerBase
{
	public tk2dTextMesh tipText;

	public override void OnNavigatedTo(Dictionary<string, object> args)
	{
		List<string> tips = GameConfig.Tips;
		// The integer upper bound is exclusive, so every tip can come up; the list must not be
		// empty.
		int randomIndex = UnityEngine.Random.Range(0, tips.Count);
		string tip = tips[randomIndex];
		tipText.text = tip;
	}

	public override void OnNavigatedFrom()
	{
	}
}
