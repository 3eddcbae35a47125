/*
 * Lets a UI piece be dragged with the pointer and plays drag and drop sounds. On release it snaps
 * into the object named imgPos if it is close enough, and otherwise returns to where it started.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using EvriDor.Managers;
using EvriDor;


public class Child2Drag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    
    Transform imgPos;
    public void OnBeginDrag(PointerEventData eventData)
    {
        WSingleton<SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.brick, SoundManager.BrickMusic.dragMusic.ToString(), false);
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = Input.mousePosition;
        // Moving the piece to the last sibling draws it above the others while it is dragged.
        transform.SetAsLastSibling();
        
    }

    Vector3 v3Chu;
    public void OnEndDrag(PointerEventData eventData)
    {
        WSingleton<SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.brick, SoundManager.BrickMusic.dropMusic.ToString(), false);
        // A drop within 80 units of imgPos counts as placed and raises GuideCol.isPassYi. v3Chu is
        // the position recorded in Start.
        if (Vector3.Distance(transform.position,imgPos.position)<80)
        {
            transform.position = imgPos.position;
            GuideCol.isPassYi = true;
        }
        else
        {
            transform.position = v3Chu;
        }
        
    }
    // Use this for initialization  
    void Start()
    {
        imgPos = GameObject.Find("imgPos").transform;
       
            v3Chu = transform.position;
        
    }

}
