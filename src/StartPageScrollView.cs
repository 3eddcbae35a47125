/*
 * Sets up the snapping scroll view with two horizontal pages, at normalized positions 0 and 1.
 */
using System.Collections.Generic;
using UnityEngine;
using EvriDor.Managers;

public class StartPageScrollView: ScrollViewManager {
	public override void SetPageInfo()
	{
		pageListHori =new List<float> {0,1};  //横向pos的值
		pageListVert =null;
        isHor =true;
	}
}
