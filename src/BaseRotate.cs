/*
 * Turns this object in 90-degree steps around its vertical axis in response to horizontal mouse
 * swipes, with a separate tutorial path while GameData.isFirstBlock is set. Update compares the
 * press and release positions, stores the target angles in v3 and starts RotateSelf. RotateSelf
 * raises the static isRotate flag, plays the rotate sound and snaps the rotation to v3 after 0.06
 * seconds, while Quaternion.Lerp eases toward v3 in the meantime. A release without enough
 * sideways travel counts as a tap and sets CubeCol.speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvriDor.Managers;
using EvriDor;

public class BaseRotate : MonoBehaviour
{
    public static bool isRotate;
    public static bool isLuo = true;
    public static bool isClick = false;

    Vector3 v3Start;
    Vector3 v3End;
    /// <summary>
    /// Target Euler angles. Until the first swipe this stays zero, so the Lerp below pulls toward
    /// the identity rotation.
    /// </summary>
    Vector3 v3;

    public static bool isFirst;
    bool isScond;

    private void Start()
    {
        isClick = true;
    }

    void Update()
    {
        if(DataManager.Instance.GameData.isFirstBlock == false)
        {
            if (isClick)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    v3Start = Input.mousePosition;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    v3End = Input.mousePosition;
                    // A swipe needs more than 20 pixels of horizontal travel. For a press at x
                    // 100, a release at x 125 turns by -90 around Y, while a release at x 110
                    // falls through to the tap branch.
                    if (v3End.x > v3Start.x + 20)
                    {
                        v3 = new Vector3(0, -90, 0) + transform.rotation.eulerAngles;
                        isRotate = true;
                        StartCoroutine(RotateSelf());
                    }
                    else if (v3End.x < v3Start.x - 20)
                    {
                        v3 = new Vector3(0, 90, 0) + transform.rotation.eulerAngles;
                        isRotate = true;
                        StartCoroutine(RotateSelf());
                    }
                    else if (isLuo == true)
                    {
                        CubeCol.speed = 15;
                    }
                }
                // Runs every frame while isClick is set. Quaternion.Lerp clamps t to 1, so at 30
                // frames per second or slower the rotation reaches v3 in a single step.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(v3), Time.deltaTime * 30);
            }
        }
        else
        {
            if (isFirst)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    v3Start = Input.mousePosition;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    v3End = Input.mousePosition;
                    if (v3End.x > v3Start.x + 20)
                    {

                    }
                    else if (v3End.x < v3Start.x - 20)
                    {
                        // In the tutorial only the first left swipe rotates, because isScond
                        // blocks any later one. It also raises BlockGuideUICol.isSecond, which the
                        // tap branch below requires.
                        if (!isScond)
                        {
                            v3 = new Vector3(0, 90, 0) + transform.rotation.eulerAngles;
                            isRotate = true;
                            StartCoroutine(RotateSelf());
                            BlockGuideUICol.isSecond = true;
                            isScond = true;
                        }
                    }
                    else if (BlockGuideUICol.isSecond)
                    {
                        CubeCol.speed = 18;
                        BlockGuideUICol.isThree = true;
                    }
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(v3), Time.deltaTime * 35);
                }
            }
        }
    }

    IEnumerator RotateSelf()
    {
        CubeTipsCol.isActive = false;
        WSingleton<SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.block, SoundManager.BrickMusic.rotate.ToString(), false);
        yield return new WaitForSeconds(0.06f);
        transform.rotation = Quaternion.Euler(v3);
        isRotate = false;
        CubeTipsCol.isActive = true;

    }
}
