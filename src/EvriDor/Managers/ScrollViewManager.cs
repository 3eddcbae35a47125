/*
 * A ScrollRect that snaps to the nearest page after each drag and shows a left or right arrow.
 * Subclasses fill the page position lists in SetPageInfo and may move the content in the three
 * empty virtual hooks. While no drag is active, Update eases the normalized scroll position toward
 * the chosen page target each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EvriDor.Managers
{
	public class ScrollViewManager :MonoBehaviour,IBeginDragHandler,IEndDragHandler {
							
		 //根据pos设定每一个点的值
		protected List<float> pageListHori = new List<float>();
		protected List<float> pageListVert = new List<float>();
		
		/// <summary>
		/// This is the lerp speed. At 60 fps, each frame covers about 4/60 ≈ 7% of the remaining
		/// distance.
		/// </summary>
		private float smooting =4;
		protected bool isHor =true;
		private bool isDrag =true;
		private bool isFirstEnter = true;
		protected float targethorizontal;
    	protected float targetvertical;

		protected UnityEngine.UI.ScrollRect rect;

    	private GameObject toLeft;
	 	private GameObject toRight;



		void Start()
		{
			// The page lists must be filled before any drag ends, so SetPageInfo runs first.
			SetPageInfo();
			isDrag = true;
			rect = transform.GetComponent<UnityEngine.UI.ScrollRect>();
			// GameObject.Find only sees active objects, so both arrow objects must be active and
			// named exactly like this when Start runs.
			toLeft = GameObject.Find("toLeft");
			toRight = GameObject.Find("toRight");
			MoveContentPosAtStart();
		}

		public virtual void MoveContentPosAtStart()
		{

		}

		public virtual void MoveContentPosWithLeftBtn()
		{

		}

		public virtual void MoveContentPosWithRigthBtn()
		{

		}
		void Update ()
		{
			// isDrag starts true, so the content does not move on its own until the first drag has
			// ended.
			if(!isDrag)
			{
				if(isHor)
				{
					rect.horizontalNormalizedPosition = Mathf.Lerp(rect.horizontalNormalizedPosition, targethorizontal, Time.deltaTime * smooting);
				}
				else
				{
					rect.verticalNormalizedPosition = Mathf.Lerp(rect.verticalNormalizedPosition, targetvertical, Time.deltaTime * smooting);
				}
			}	
		}

		public virtual void SetPageInfo()
		{
			
		}



	 

		public void OnBeginDrag(PointerEventData eventData)
		{
			isDrag = true;
			toLeft.SetActive(false);
			toRight.SetActive(false);
		}
		
		public void OnEndDrag(PointerEventData eventData)
		{
				isDrag = false;
				 int vindex = 0;
					if(isHor)
					{
						float posHor = rect.horizontalNormalizedPosition;
						float distanceHor = Mathf.Abs(pageListHori[vindex] - posHor);
						// This is a nearest-page search. With pages {0, 1} and a release at 0.7,
						// index 1 wins and becomes the target.
						for(int i=1;i<pageListHori.Count;i++)
						{
							float distanceTempHor =  Mathf.Abs(pageListHori[i] - posHor);
							if(distanceTempHor < distanceHor)
							{
								vindex = i;
								distanceHor = distanceTempHor;
							}
						}
						targethorizontal = pageListHori[vindex];
					}
					else
					{
						float posVert = rect.verticalNormalizedPosition;
						float distanceVert =  Mathf.Abs(pageListVert[vindex] - posVert);
						for(int i=0;i<pageListVert.Count;i++)
						{
							float distanceTempVert =  Mathf.Abs(pageListVert[i] - posVert);
							if(distanceTempVert < distanceVert)
							{
								vindex = i;
								distanceVert = distanceTempVert;
							}
						}
						targetvertical = pageListVert[vindex];
					}
				// Page 0 offers the right arrow and any other page offers the left one. Both
				// arrows were hidden in OnBeginDrag.
				if(vindex==0)
				{
					toRight.SetActive(true);
				}
				else
				{
					toLeft.SetActive(true);
				}
		}

		public int GetCurrPosIndex()
		{
			int index = 0;
			if(isHor)
			{
				for(int i=0;i<pageListHori.Count;i++)
				{
					// Exact float comparison works here because the target is always copied from
					// the list. If nothing matches, the method returns 0.
					if(pageListHori[i]==targethorizontal)
					{
					return i;
					}
				}
			}
			else
			{
				for(int i=0;i<pageListVert.Count;i++)
				{
					if(pageListVert[i]==targetvertical)
					{
						return i;
					}
				}
			}
			return index;
		}


	}

}
