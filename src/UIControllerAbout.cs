/*
 * Window controller whose navigation handlers do nothing, so it keeps no state.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIControllerAbout : UIControllerBase
{
	public override void OnNavigatedTo(Dictionary<string, object> args)
	{
	}

	public override void OnNavigatedFrom()
	{
	}
}
