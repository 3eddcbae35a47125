/*
 * Controls one stack block. It tints and texture-crops the renderer's material, slides the block
 * toward a target at a fixed speed each frame, and hands it to physics for falling or blasting.
 * OnEnable returns a reused block to a still, kinematic state. The Drop overloads without
 * arguments or with a direction make the Rigidbody dynamic with gravity; the float overload only
 * slides the block down.
 */
using UnityEngine;

namespace StackingUp.Modules
{
    /// <summary>
    /// 层块控制：颜色、缩放、UV、移动、掉落和炸飞
    /// </summary>
    public class StackController : MonoBehaviour
    {
        private const float moveSpeed = 10.0f;
        private const float dropForce = 100.0f;
        private const float blastRadius = 100.0f;

        private Rigidbody rb;
        private Vector3 targetPos;
        private bool isMoving;

        void Awake()
        {
            rb = GetComponent<Rigidbody>();
        }

        //从对象池取出时恢复为静止的层块
        void OnEnable()
        {
            // Clearing isMoving on every enable stops a block recycled mid-slide from resuming its
            // old target.
            isMoving = false;
            if (rb != null)
            {
                rb.velocity = Vector3.zero;
                rb.isKinematic = true;
            }
        }

        void Update()
        {
            if (isMoving)
            {
                // MoveTowards never overshoots, so the exact equality test below ends the move. At
                // 10 units a second, a 2-unit slide takes 0.2 s.
                transform.position = Vector3.MoveTowards(transform.position, targetPos, moveSpeed * Time.deltaTime);
                isMoving = transform.position != targetPos;
            }
        }

        public void SetMatColor(Color color)
        {
            Renderer rend = GetComponent<Renderer>();
            if (rend != null)
            {
                // Renderer.material gives this object its own material copy on first access, so
                // tinting one block leaves other blocks unchanged.
                rend.material.color = color;
            }
        }

        public void SetStackScale(Vector3 scale)
        {
            transform.localScale = scale;
        }

        public Vector3 GetStackScale()
        {
            return transform.localScale;
        }

        //rect为层块在3x3底座范围内的区域
        public void SetUV(Rect rect)
        {
            Renderer rend = GetComponent<Renderer>();
            if (rend != null)
            {
                // Dividing by 3 maps base units to 0..1 texture space. A rect at (1,0) with size
                // (1,3) gives offset (0.333,0) and scale (0.333,1).
                rend.material.mainTextureOffset = rect.position / 3.0f;
                rend.material.mainTextureScale = rect.size / 3.0f;
            }
        }

        public void Move(Vector3 target)
        {
            targetPos = target;
            isMoving = true;
        }

        public void Drop()
        {
            // Ending the slide first keeps Update from overwriting the position while gravity
            // moves the body.
            isMoving = false;
            rb.isKinematic = false;
            rb.useGravity = true;
        }

        public void Drop(Vector3 dir)
        {
            Drop();
            rb.AddForce(dir * dropForce);
        }

        //下沉到高度y
        public void Drop(float y)
        {
            Move(new Vector3(transform.position.x, y, transform.position.z));
        }

        public void Resize(Vector3 pos, Vector3 scale)
        {
            transform.position = pos;
            transform.localScale = scale;
        }

        public void BlastAway(float power, Vector3 pos)
        {
            Drop();
            // The force falls off with distance from pos and reaches out 100 units; it needs the
            // dynamic body that Drop has just set up.
            rb.AddExplosionForce(power, pos, blastRadius);
        }
    }
}
