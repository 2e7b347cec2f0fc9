/*
 * Sets each NGUI UIRoot's manualHeight from the screen aspect ratio: 768 for 4:3, and 640 for
 * 16:9, 3:2 and any other ratio.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenManager : MonoBehaviour {
	public List<UIRoot> uiRoot;

	void Start()
	{
		for(int a=0; a < uiRoot.Count; a++)
		{
			float ratio = (float)Screen.width/(float)Screen.height;
			// A ratio within 0.01 matches, so 1136x640, which gives 1.775, counts as 16:9.
			if(Mathf.Abs(ratio - 1.7777778f) <= 0.01f)
			{
				uiRoot[a].manualHeight = 640;
			}
			else if(Mathf.Abs(ratio - 1.5f) <= 0.01f)
			{
				uiRoot[a].manualHeight = 640;
			}
			else if(Mathf.Abs(ratio - 1.3333334f) <= 0.01f)
			{
				uiRoot[a].manualHeight = 768;
			}
			else
			{
				uiRoot[a].manualHeight = 640;
			}
		}
	}
}
