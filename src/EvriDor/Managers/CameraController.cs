using UnityEngine;

namespace EvriDor.Managers
{
    /// <summary>
    /// Camera Controller class. Managing a Holder prefab under singleton pattern to manipulate and override the camera object.
    /// </summary>
    public class CameraController : WMonoSingleton<CameraController>
    {
        #region Managers
        private GameController gameCtrl;
        #endregion Managers



        #region Camera Holder
        /// <summary>
        /// A Holder that holds Camera object.
        /// </summary>
        private GameObject camHolderPrefab;
        /// <summary>
        /// Instance of Camera Holder.
        /// </summary>
        private GameObject camHolder;
        private Camera mainCam;
        #endregion Camera Holder



        #region Stack Following
        /// <summary>
        /// Flag to indicate whether the camHolder should follow target(stack in stacking up)
        /// </summary>
        private bool followStack = false;
        private float followSpeed;
        private Transform followTarget;
        #endregion Stack Following




        #region Zoom Out

        private bool isZoomOut;
        /// <summary>
        /// Base size of the orthographicSize of camera.
        /// </summary>
        private float baseOrthographicSize;
        /// <summary>
        /// The Point where the camera holder will zoom out to and stop
        /// </summary>
        private Vector3 maxZoomOutTargetPos;
        /// <summary>
        /// A point with coordinate under screen temporarily generated to represent a threshold to identify
        /// When to stop Zooming out.
        /// If the threshold has been reached, isZoomOut will be set to false;
        /// </summary>
        private Vector3 maxZoomOutCheckPoint;
        private float holderPosAdjustRatio;
        /// <summary>
        /// Zoom out speed.
        /// </summary>
        private float zoomOutSpeed;
        #endregion Zoom Out

        #region UnityEvent Methods

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            gameCtrl = GameController.Instance;

            baseOrthographicSize = 5f;
            camHolder = this.gameObject;
            mainCam = camHolder.transform.GetChild(0).GetComponent<Camera>();
        }
        void Start()
        {
            followSpeed = 5f;
            maxZoomOutCheckPoint = new Vector3(0f, -4f, 0f);
            holderPosAdjustRatio = 0.6f;
            zoomOutSpeed = 20f;
        }


        private void InitializeCamera()
        {
            if (mainCam == null)
            {
                if (camHolderPrefab == null)
                {
                    camHolderPrefab = ResourcesManager.Instance.CreateCamera(GameController.GamePlayMode.StackingUp);

                }
                camHolder = Instantiate(camHolderPrefab);
            }
            mainCam = camHolder.transform.GetChild(0).gameObject.GetComponent<Camera>();
            mainCam.transform.localPosition = new Vector3(8f, 9.5f, 8f);
            mainCam.transform.localRotation = Quaternion.Euler(42.5f, 225f, 0f);
            baseOrthographicSize = 5f;
        }


        void LateUpdate()
        {
            if (followStack)
            {
                if ((Mathf.Abs(camHolder.transform.position.y - followTarget.position.y) > .01f))
                {
                    float camHolderPosY = Mathf.Lerp(camHolder.transform.position.y, followTarget.position.y, Time.deltaTime * followSpeed);
                    camHolder.transform.position = new Vector3(camHolder.transform.position.x, camHolderPosY, camHolder.transform.position.z);
                }
                else
                {
                    camHolder.transform.position = new Vector3(camHolder.transform.position.x, followTarget.position.y, camHolder.transform.position.z);
                    followStack = false;

                }
            }
            else if (isZoomOut)
            {
                if (gameCtrl.CurGameState == GameController.GameState.Normal)
                {
                    if (CheckMaxZoomOutCheckPoint())
                    {
                        isZoomOut = false;
                        return;
                    }
                    if (camHolder.transform.position.y > maxZoomOutTargetPos.y)
                    {
                        camHolder.transform.Translate(0, -zoomOutSpeed * Time.deltaTime, 0);
                    }
                    mainCam.orthographicSize += zoomOutSpeed * Time.deltaTime;
                }
            }
        }

        #endregion UnityEvent Methods



        #region Camera Methods



        private bool CheckMaxZoomOutCheckPoint()
        {
            return mainCam.WorldToScreenPoint(maxZoomOutCheckPoint).y > 0;
        }

        /// <summary>
        /// Make Camera Holder moves upward to follow the stack.
        /// </summary>
        public void FollowTarget(Transform target)
        {
            followTarget = target;
            followStack = true;
        }

        /// <summary>
        /// Make Camera Holder stop moving.
        /// </summary>
        public void StopFollowTarget()
        {
            followStack = false;
        }

        public void ZoomOut()
        {
            if (!CheckMaxZoomOutCheckPoint())
            {
                maxZoomOutTargetPos = camHolder.transform.position * holderPosAdjustRatio;
                isZoomOut = true;
            }

            followStack = false;
        }

        public void ResetCamera()
        {
            OnSingletonInit();
            camHolder.transform.position = new Vector3(0f, 1.5f, 0f);
            mainCam.orthographicSize = baseOrthographicSize;
        }
        #endregion Camera Methods

        #region Getter&Setter
        /// <summary>
        /// Indicates whether the camera is following stack.
        /// </summary>
        public bool GetFollowStackStatus()
        {
            return followStack;
        }

        #endregion Getter&Setter
    }
}
