/*
 * Runs one stacking game: a block slides back and forth above the tower, and each tap freezes it
 * onto the block below. On each tap or auto-detected hit, Update calls FreezeStack, which compares
 * the moving block's footprint with lastStackRect. It then either snaps the block in place and
 * builds a combo (PerfectFreeze) or trims it and drops the overhang (SlicingFreeze). After that,
 * scoring, speed, spawning and the camera run in a fixed order. On a miss the round ends through
 * GameOver, can resume through Revive, and restarts through BlowUpStacks or ResetGame, which
 * recycles pooled blocks and schedules StartGame. The trimmed footprints pushed onto cutStackRects
 * are popped back by long combos and cleared by Revive.
 */
using System.Collections.Generic;
using UnityEngine;
using EvriDor;
using EvriDor.Managers;
using StackingUp.Modules;
using PathologicalGames;
using EvriDor.Tools;
using UnityEngine.SceneManagement;
using lygame;

namespace StackingUp.Managers
{
    /// <summary>
    /// Scene singleton that owns the tower state; the UI and other systems read from it through the
    /// public getters and call its Revive, GameOver and BlowUpStacks methods.
    /// </summary>
    public class StackGameController : WMonoSingleton<StackGameController>
    {
        /// <summary>
        /// Shared managers, cached by OnSingletonInit in Start; everything after that call relies
        /// on them being set.
        /// </summary>
        public GlobalManager globalManager;
        ResourcesManager resManager;
        DataManager dataManager;
        GameController gameCtrl;
        CameraController camCtrl;
        MatColorManager colorManager;
        SoundManager soundManager;
        StackMainUI stackUiScript;
        BgGradientCtrl bgGradientCtrl;

        /// <summary>
        /// Skin chosen in InitializeSkinData by the saved currentSkinID; its skinID picks the
        /// pooled prefab name "Stack_" + skinID, and its flags switch UV clipping and background
        /// gradients on or off.
        /// </summary>
        SkinData currentSkinData;
        List<SkinData> currentSkinDataList;

        /// <summary>
        /// Trigger plate added in Awake that returns falling blocks to the pool; BlowUpStacks turns
        /// it off and ResetGame turns it back on.
        /// </summary>
        BoxCollider recycleCollider;

        /// <summary>
        /// currentStackCtrl is the block that is moving now. stackCtrlList holds the frozen blocks
        /// from the base up, plus the moving one at the end. cutStackRects is a LIFO of footprints
        /// from before each slice, so popping one restores the most recent larger size.
        /// </summary>
        StackController currentStackCtrl;
        List<StackController> stackCtrlList;
        Stack<Rect> cutStackRects;

        /// <summary>
        /// Move time that a slice resets currentMoveTime to; AdjustBaseMoveTime lowers it every
        /// fifth floor and wraps it back up.
        /// </summary>
        public float BaseMoveTime { get; set; }
        /// <summary>
        /// Sweep end points on the moving axis; InitializeGamePlayData overwrites these initial
        /// values with -4 and 4, so a sweep goes from -4 to 4.
        /// </summary>
        float startPosX = 4.0f;
        float endPosX = -4.0f;

        int stackFloors;
        int currentScore;
        float playDuration;
        /// <summary>
        /// Largest centre distance, in world units, that still counts as a perfect placement;
        /// FreezeStack and AutoDetectPerfectFreeze both use it.
        /// </summary>
        public float MatchPosErrorRange { get; set; }

        /// <summary>
        /// Footprints on the XZ plane: Rect.x is world X and Rect.y is world Z. lastStackRect is
        /// the top of the tower that the next block must land on. baseStackRect is the starting 3 x
        /// 3 footprint centred at the origin, which Revive restores.
        /// </summary>
        Rect lastStackRect;
        Rect baseStackRect;
        /// <summary>
        /// Size given to each newly spawned block; the X and Z values shrink on slices and grow on
        /// combo resizes so that they always match lastStackRect.
        /// </summary>
        Vector3 baseStackScale;
        float baseStackScaleY = 1.5f;

        GameObject stackHolder;
        GameObject fragmentHolder;
        int comboCount;
        int maxComboForResize;
        /// <summary>
        /// currentMoveTime is the length in seconds of one sweep; movedTime is the time spent in
        /// the current sweep, and StackMovement resets it at each end.
        /// </summary>
        float currentMoveTime;
        float currentMoveTimeAdjustRatio;
        float movedTime;
        /// <summary>
        /// moveAlongAxisZ flips after every successful freeze, so the blocks alternate between the
        /// X and Z axes; reverseMovement flips at each end of a sweep.
        /// </summary>
        bool moveAlongAxisZ;
        bool reverseMovement;
        /// <summary>
        /// Revive cost, taken from the first entry of the configured diamond price array.
        /// </summary>
        int totalReviveTimes;
        int currentReviveTimes;
        int currentRevivePrize;
        int perfectSfxListLength;
        bool perfectFreezed;
        /// <summary>
        /// Best score as reported by the server user info; set on every reset and null when no user
        /// info is available.
        /// </summary>
        public string LastHighestScore { get; set; }
        #region Methods

        /// <summary>
        /// Creates the collections and the recycle trigger before any Start runs, so Start and
        /// ResetGame never find them null.
        /// </summary>
        void Awake()
        {
            stackCtrlList = new List<StackController>();
            cutStackRects = new Stack<Rect>();
            InitializeRecycleCollider();
        }

        /// <summary>
        /// The order matters here: the managers must be cached before user and skin data are read;
        /// the skin must be known before the pools are built, because the prefab name comes from
        /// it; and the holders must exist before ResetGame spawns the base into them.
        /// </summary>
        void Start()
        {
            OnSingletonInit();

            stackUiScript = GameObject.Find("UI_StackingUp").GetComponent<StackMainUI>();

            InitializeUserData();
            InitializeSkinData();
            stackHolder = CreateHolder("StackHolder");
            fragmentHolder = CreateHolder("FragmentHolder");
            CreateObjectPools();

            ResetGame();


            // Requests a banner ad and records an analytics event only when the ad call reports
            // success.
            LyAds.openAd("banner", (isSuccess) =>
            {
                Debug.Log("Stack_banner openAd invoked.");
                if (isSuccess)
                {
                    LyAnalytics.eventNum("stack_banner");
                }
            }, null);
        }


        public override void OnSingletonInit()
        {
            base.OnSingletonInit();

            globalManager = GlobalManager.Instance;
            dataManager = DataManager.Instance;
            resManager = ResourcesManager.Instance;
            gameCtrl = GameController.Instance;
            camCtrl = CameraController.Instance;
            colorManager = MatColorManager.Instance;
            soundManager = SoundManager.Instance;
        }


        /// <summary>
        /// A 50 x 50 trigger plate 20 units below this object; anything that falls through it is
        /// despawned in OnTriggerEnter.
        /// </summary>
        void InitializeRecycleCollider()
        {
            recycleCollider = gameObject.AddComponent<BoxCollider>();
            recycleCollider.center = new Vector3(0, -20, 0);
            recycleCollider.size = new Vector3(50, 1, 50);
            recycleCollider.isTrigger = true;
        }

        /// <summary>
        /// Copies the server score string into the local best score when it exists; int.Parse
        /// throws if the string is not numeric.
        /// </summary>
        void InitializeUserData()
        {
            if (dataManager.UserInfo != null)
            {
                if (!string.IsNullOrEmpty(dataManager.UserInfo.score))
                {
                    dataManager.HighestScore_Stack = int.Parse(dataManager.UserInfo.score);
                }
            }
            else
            {
                Debug.LogWarning("Can't get userInfo. Won't update highest score from Server.");
            }
        }

        /// <summary>
        /// Linear search for the saved skin ID; if none matches, currentSkinData keeps its previous
        /// value, which is null on the first run.
        /// </summary>
        void InitializeSkinData()
        {
            currentSkinDataList = DataSetter.Instance.skinDataList;

            for (int i = 0; i < currentSkinDataList.Count; i++)
            {
                if (currentSkinDataList[i].skinID == dataManager.GameData.currentSkinID)
                {
                    currentSkinData = currentSkinDataList[i];
                    break;
                }
            }
        }

        /// <summary>
        /// Called by every ResetGame. It reloads tuning values from DataSetter, restores the 3 x
        /// 0.5 x 3 block size, clears the tower lists and resets the score, combo and revive
        /// counters.
        /// </summary>
        void InitializeGamePlayData()
        {
            startPosX = -4.0f;
            endPosX = 4.0f;
            baseStackScaleY = 1.5f;
            baseStackScale = new Vector3(3.0f, 0.5f, 3.0f);

            BaseMoveTime = DataSetter.Instance.baseMoveTime;
            currentMoveTime = BaseMoveTime;
            currentMoveTimeAdjustRatio = DataSetter.Instance.currentMoveTimeAdjustRatio;
            MatchPosErrorRange = DataSetter.Instance.matchPosErrorRange;
            maxComboForResize = DataSetter.Instance.maxComboForResize;

            moveAlongAxisZ = false;
            reverseMovement = false;

            stackFloors = 0;
            stackCtrlList.Clear();
            cutStackRects.Clear();
            currentStackCtrl = null;
            comboCount = 0;
            currentScore = 0;

            // The number of revives equals the length of the price array, and the first price is
            // used; the array must not be empty.
            totalReviveTimes = DataSetter.Instance.reviveDiamondPrize_StackingUp.Length;
            currentReviveTimes = totalReviveTimes;
            currentRevivePrize = DataSetter.Instance.reviveDiamondPrize_StackingUp[0];
            // The number of Perfect clips is used as the divisor in PlayPerfectFreezeSfx for
            // cycling clips and raising pitch.
            perfectSfxListLength = soundManager.GetClipListLength(SoundManager.Clips_StackingUp.PerfectFreeze.ToString());
        }

        GameObject CreateHolder(string name)
        {
            GameObject holder = new GameObject();

            holder.transform.position = Vector3.zero;
            holder.transform.rotation = Quaternion.identity;
            holder.name = name;

            return holder;
        }

        /// <summary>
        /// Builds the base block and sets lastStackRect and baseStackRect to a 3 x 3 square centred
        /// at (0, 0).
        /// </summary>
        void InitializeBaseStack()
        {
            GameObject baseStack;
            lastStackRect = new Rect(0, 0, baseStackScale.x, baseStackScale.z);
            lastStackRect.center = Vector2.zero;
            baseStackRect = lastStackRect;

            // The Default skin uses the dedicated base prefab and colours the StackController on
            // its first child. Other skins reuse their normal block prefab, stretched to the base
            // height.
            if (currentSkinData.skinID == "Default")
            {
                baseStack = PoolManager.Pools["Stacks"].Spawn(StackType.Stack_Base.ToString(), Vector3.zero, Quaternion.identity, stackHolder.transform).gameObject;
                baseStack.transform.GetChild(0).GetComponent<StackController>().SetMatColor(colorManager.StackColor);
            }
            else
            {
                baseStack = PoolManager.Pools["Stacks"].Spawn("Stack_" + currentSkinData.skinID, Vector3.zero, Quaternion.identity, stackHolder.transform).gameObject;
            }

            currentStackCtrl = baseStack.GetComponent<StackController>();
            stackCtrlList.Add(currentStackCtrl);

            baseStack.name = "Stack_Base";
            currentStackCtrl.SetStackScale(new Vector3(baseStackScale.x, baseStackScaleY, baseStackScale.z));
            Rect intersectRect = Rect.zero;
            if (currentSkinData.clipUV)
            {
                Debug.Log("BaseStackRect: xMin = " + baseStackRect.xMin + " xMax = " + baseStackRect.xMax + " yMin = " + baseStackRect.yMin + " yMax = " + baseStackRect.yMax);

                intersectRect = baseStackRect;
                // Shifting the rect by 1.5 on both axes maps the base footprint (-1.5 .. 1.5) to 0
                // .. 3. All SetUV calls in this class use this offset, so a block's texture region
                // follows its world position on the base.
                intersectRect.position = new Vector2(intersectRect.position.x + 1.5f, intersectRect.position.y + 1.5f);
                Debug.Log("IntersectRect after Pos reset: xMin = " + intersectRect.xMin + " xMax = " + intersectRect.xMax + " yMin = " + intersectRect.yMin + " yMax = " + intersectRect.yMax);

                currentStackCtrl.SetUV(intersectRect);
            }
            // Spawned low, then given a Move of (0, -1, 0). Half of 1.5 plus 0.5 is 1, so a
            // 1.5-tall base centred at y = -1 has its top at -0.25. That is where the bottom of
            // the first 0.5-tall block, spawned at y = 0, sits.
            baseStack.transform.position = new Vector3(0.0f, -10.0f, 0.0f);
            currentStackCtrl.SetMatColor(colorManager.StackColor);
            currentStackCtrl.Move(new Vector3(0.0f, (-baseStackScaleY - baseStackScale.y) * 0.5f, 0.0f));
        }

        /// <summary>
        /// Every collider that enters the recycle plate is despawned into the Stacks pool, whatever
        /// kind of block it is.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            PoolManager.Pools["Stacks"].Despawn(other.transform, PoolManager.Pools["Stacks"].transform);
        }

        /// <summary>
        /// Freeze handling runs before movement, so on the frame of a successful tap the new block
        /// gets its first sweep step right away.
        /// </summary>
        void Update()
        {
            if (gameCtrl.CurGameState == GameController.GameState.Playing)
            {
                if (IsTouchDown() || AutoDetectPerfectFreeze())
                {
                    if (FreezeStack())
                    {
                        reverseMovement = false;
                        // The axis is toggled before SpawnStack, so the new block sweeps at right
                        // angles to the one just placed.
                        moveAlongAxisZ = !moveAlongAxisZ;
                        CountStackedFloors();
                        AdjustBaseMoveTime();
                        SpawnStack();
                        MoveUpCamera();
                        // Once 30 blocks are in the list, each new block hides the one 30 below
                        // it, starting with the base at index 0; EnableAllStacks shows them all
                        // again at game over.
                        if (stackCtrlList.Count >= 30)
                        {
                            stackCtrlList[stackCtrlList.Count - 30].gameObject.SetActive(false);
                        }
                        // Integer division, so skin unlocks are checked only once the score
                        // reaches 50 or more.
                        if (currentScore / 50 > 0)
                        {
                            CheckSkinUnlock();
                        }
                    }
                    else
                    {
                        // Miss: the moving block falls, the camera stops following, and the block
                        // is removed from the list so that the last entry is again the top frozen
                        // block, which Revive relies on.
                        currentStackCtrl.Drop();
                        camCtrl.StopFollowTarget();
                        stackCtrlList.RemoveAt(stackCtrlList.Count - 1);
                        CheckRevive();
                    }
                }

                // The state is read again because the miss branch above can end the game in this
                // frame; the block only moves while play continues.
                if (gameCtrl.CurGameState == GameController.GameState.Playing)
                {
                    StackMovement();
                }
                playDuration += Time.deltaTime;
            }
        }

        /// <summary>
        /// Reacts only to the first touch at the moment it begins, and ignores it while the pause
        /// button reports a click.
        /// </summary>
        bool IsTouchDown()
        {
            if (Input.touchCount > 0 && !stackUiScript.IsPauseClicked())
            {
                return Input.GetTouch(0).phase == TouchPhase.Began;
            }
            return false;
        }

        /// <summary>
        /// Moves the block linearly between the sweep ends over currentMoveTime seconds, using the
        /// cross-axis coordinate of lastStackRect's centre. For example, with a 2 s sweep, 0.5 s in
        /// gives a lerp of 0.25 and x = -2.
        /// </summary>
        void StackMovement()
        {
            movedTime += Time.smoothDeltaTime;

            float lerpValue = movedTime / currentMoveTime;

            // Clamps the lerp at the end of the sweep so the block stops exactly at the end point
            // before it turns back.
            if (movedTime > currentMoveTime)
            {
                lerpValue = 1.0f;
            }

            float posOffset;

            if (!reverseMovement)
            {
                posOffset = Mathf.Lerp(startPosX, endPosX, lerpValue);
            }
            else
            {
                posOffset = Mathf.Lerp(endPosX, startPosX, lerpValue);
            }

            if (!moveAlongAxisZ)
            {
                currentStackCtrl.transform.position = new Vector3(posOffset, currentStackCtrl.transform.position.y, lastStackRect.center.y);
            }
            else
            {
                currentStackCtrl.transform.position = new Vector3(lastStackRect.center.x, currentStackCtrl.transform.position.y, posOffset);
            }

            // At a sweep end the direction flips and the timer restarts; any extra time past the
            // end of this frame is dropped.
            if (lerpValue >= 1.0f)
            {
                reverseMovement = !reverseMovement;
                movedTime = 0.0f;
            }
        }

        /// <summary>
        /// Builds the moving block's footprint from baseStackScale and its current XZ position.
        /// Returns false when it does not overlap the top of the tower at all, which is a miss;
        /// otherwise it freezes the block, perfectly or by slicing. Rect.Overlaps uses strict
        /// comparisons, so blocks that only touch at an edge count as a miss.
        /// </summary>
        bool FreezeStack()
        {
            Rect currentRect = new Rect(0, 0, baseStackScale.x, baseStackScale.z);
            currentRect.center = new Vector2(currentStackCtrl.transform.position.x, currentStackCtrl.transform.position.z);

            if (!currentRect.Overlaps(lastStackRect))
            {
                Debug.Log("LOL, no match at all!");
                return false;
            }

            if (Vector2.Distance(currentRect.center, lastStackRect.center) < MatchPosErrorRange)
            {
                PerfectFreeze();
                Debug.Log("Perfect match!");
            }
            else
            {
                SlicingFreeze(currentRect);
                Debug.Log("Matched but not perfect.");
            }

            return true;
        }

        /// <summary>
        /// A perfect hit raises the combo, plays its sound, and snaps the block onto the centre of
        /// the last footprint so that small errors are removed.
        /// </summary>
        void PerfectFreeze()
        {
            comboCount++;

            PlayPerfectFreezeSfx();

            currentStackCtrl.transform.position = new Vector3(lastStackRect.center.x, currentStackCtrl.transform.position.y, lastStackRect.center.y);
            PlayPerfectFreezeVfx();

            // From maxComboForResize hits in a row onward, every further perfect hit pops one
            // earlier footprint, if any are left, and grows the block back to it. It also
            // multiplies currentMoveTime by the adjust ratio on each of these hits, even when
            // there is nothing to pop.
            if (comboCount >= maxComboForResize)
            {
                if (cutStackRects.Count > 0)
                {
                    Rect targetRect = cutStackRects.Pop();
                    Vector3 targetPos = new Vector3(targetRect.center.x, currentStackCtrl.transform.position.y, targetRect.center.y);
                    Vector3 targetScale = new Vector3(targetRect.width, currentStackCtrl.GetStackScale().y, targetRect.height);
                    Rect intersectRect = Rect.zero;
                    if (currentSkinData.clipUV)
                    {
                        Debug.Log("TargetStackRect: xMin = " + targetRect.xMin + " xMax = " + targetRect.xMax + " yMin = " + targetRect.yMin + " yMax = " + targetRect.yMax);

                        intersectRect = targetRect;
                        intersectRect.position = new Vector2(intersectRect.position.x + 1.5f, intersectRect.position.y + 1.5f);
                        Debug.Log("IntersectRect after Pos reset: xMin = " + intersectRect.xMin + " xMax = " + intersectRect.xMax + " yMin = " + intersectRect.yMin + " yMax = " + intersectRect.yMax);

                        currentStackCtrl.SetUV(intersectRect);
                    }
                    currentStackCtrl.Resize(targetPos, targetScale);
                    // The tower top and the size of the next block take on the restored footprint.
                    lastStackRect = targetRect;
                    baseStackScale = targetScale;
                    soundManager.PlaySfx(SoundManager.AudioSourceType.StackingUp_Scrape, SoundManager.Clips_StackingUp.BrickScrape.ToString(), false);
                }
                currentMoveTime *= currentMoveTimeAdjustRatio;
                PlayComboVfx();
                Debug.Log("Resize and Vfx!");
            }
        }

        /// <summary>
        /// Trims the block to the overlap with the tower top and spawns a falling piece for the
        /// overhang. For example, with the last footprint at x -1.5 .. 1.5 and the block centred at
        /// 0.5 (x -1 .. 2), the overlap is -1 .. 1.5, xDiffMax is 0.5, and the piece is 0.5 wide
        /// and centred at x 1.75.
        /// </summary>
        void SlicingFreeze(Rect currentRect)
        {
            // The footprint from before the cut is saved, so that a later combo can restore it.
            cutStackRects.Push(lastStackRect);

            // Any slice ends the combo and resets the sweep speed to the current base.
            comboCount = 0;
            currentMoveTime = BaseMoveTime;

            soundManager.PlaySfx(SoundManager.AudioSourceType.StackingUp_Slice, SoundManager.Clips_StackingUp.BrickSlice.ToString(), false);

            Rect intersectRect = new Rect()
            {
                xMin = Mathf.Max(currentRect.xMin, lastStackRect.xMin),
                xMax = Mathf.Min(currentRect.xMax, lastStackRect.xMax),
                yMin = Mathf.Max(currentRect.yMin, lastStackRect.yMin),
                yMax = Mathf.Min(currentRect.yMax, lastStackRect.yMax)
            };

            Vector3 tempStackScale = currentStackCtrl.GetStackScale();
            currentStackCtrl.SetStackScale(new Vector3(intersectRect.width, tempStackScale.y, intersectRect.height));
            currentStackCtrl.transform.position = new Vector3(intersectRect.center.x, currentStackCtrl.transform.position.y, intersectRect.center.y);
            Rect intersectUvRect = Rect.zero;
            if (currentSkinData.clipUV)
            {
                Debug.Log("IntersectRect: xMin = " + intersectRect.xMin + " xMax = " + intersectRect.xMax + " yMin = " + intersectRect.yMin + " yMax = " + intersectRect.yMax);

                intersectUvRect = intersectRect;
                intersectUvRect.position = new Vector2(intersectUvRect.position.x + 1.5f, intersectUvRect.position.y + 1.5f);
                Debug.Log("IntersectRect after Pos reset: xMin = " + intersectUvRect.xMin + " xMax = " + intersectUvRect.xMax + " yMin = " + intersectUvRect.yMin + " yMax = " + intersectUvRect.yMax);

                currentStackCtrl.SetUV(intersectUvRect);
            }

            Vector3 fragmentPos = currentStackCtrl.transform.position;
            Vector3 dir = Vector3.zero;

            // Compares how far each edge of the block moved inward. The edge that moved more is
            // where the overhang sits, which sets the piece's centre and the direction it falls.
            // The Z axis is checked after X and takes precedence for the direction.
            float xDiffMin = Mathf.Abs(currentRect.xMin - intersectRect.xMin);
            float xDiffMax = Mathf.Abs(currentRect.xMax - intersectRect.xMax);
            float yDiffMin = Mathf.Abs(currentRect.yMin - intersectRect.yMin);
            float yDiffMax = Mathf.Abs(currentRect.yMax - intersectRect.yMax);

            if (xDiffMin > xDiffMax)
            {
                fragmentPos.x = (currentRect.xMin + intersectRect.xMin) * 0.5f;
                dir = Vector3.forward;
            }
            else if (xDiffMin < xDiffMax)
            {
                fragmentPos.x = (currentRect.xMax + intersectRect.xMax) * 0.5f;
                dir = Vector3.back;
            }

            if (yDiffMin > yDiffMax)
            {
                fragmentPos.z = (currentRect.yMin + intersectRect.yMin) * 0.5f;
                dir = Vector3.left;
            }
            else if (yDiffMin < yDiffMax)
            {
                fragmentPos.z = (currentRect.yMax + intersectRect.yMax) * 0.5f;
                dir = Vector3.right;
            }

            // Overhang sizes: the total over both axes decides whether a piece is spawned. When
            // both are positive, the Z-axis size set last decides the piece's scale.
            float scoreX = currentRect.width - intersectRect.width;
            float scoreZ = currentRect.height - intersectRect.height;

            if (scoreX + scoreZ > 0.0f)
            {
                GameObject fragmentStack = PoolManager.Pools["Stacks"].Spawn("Stack_" + currentSkinData.skinID, fragmentHolder.transform).gameObject;
                fragmentStack.name = "FragmentStack_" + cutStackRects.Count;
                StackController fragmentStackCtrl = fragmentStack.GetComponent<StackController>();
                Vector3 fragmentScale = Vector3.one;
                if (scoreX > 0.0f)
                {
                    fragmentScale = new Vector3(scoreX, tempStackScale.y, intersectRect.height);
                }
                if (scoreZ > 0.0f)
                {
                    fragmentScale = new Vector3(intersectRect.width, tempStackScale.y, scoreZ);
                }
                fragmentStack.transform.position = fragmentPos;
                fragmentStackCtrl.SetStackScale(fragmentScale);
                if (currentSkinData.clipUV)
                {
                    Debug.Log("LastStackRect: xMin = " + lastStackRect.xMin + " xMax = " + lastStackRect.xMax + " yMin = " + lastStackRect.yMin + " yMax = " + lastStackRect.yMax);

                    Rect lastUvRect = lastStackRect;
                    lastUvRect.position = new Vector2(lastUvRect.position.x + 1.5f, lastUvRect.position.y + 1.5f);
                    Debug.Log("LastStackRect after Pos reset: xMin = " + lastUvRect.xMin + " xMax = " + lastUvRect.xMax + " yMin = " + lastUvRect.yMin + " yMax = " + lastUvRect.yMax);

                    // Works out the texture region of the cut-off piece. It is the part of the
                    // last footprint on the side where the overlap starts later or ends earlier.
                    // On an axis that was not cut, the centres match and the overlap span is
                    // copied.
                    Rect nonIntersectRect = Rect.zero;
                    if (intersectUvRect.xMin > lastUvRect.xMin)
                    {
                        nonIntersectRect.xMin = lastUvRect.xMin;
                        nonIntersectRect.xMax = intersectUvRect.xMin;
                    }
                    else if (intersectUvRect.xMax < lastUvRect.xMax)
                    {
                        nonIntersectRect.xMin = intersectUvRect.xMax;
                        nonIntersectRect.xMax = lastUvRect.xMax;
                    }
                    else if (intersectUvRect.center.x == lastUvRect.center.x)
                    {
                        nonIntersectRect.xMin = intersectUvRect.xMin;
                        nonIntersectRect.xMax = intersectUvRect.xMax;
                    }

                    if (intersectUvRect.yMin > lastUvRect.yMin)
                    {
                        nonIntersectRect.yMin = lastUvRect.yMin;
                        nonIntersectRect.yMax = intersectUvRect.yMin;
                    }
                    else if (intersectUvRect.yMax < lastUvRect.yMax)
                    {
                        nonIntersectRect.yMin = intersectUvRect.yMax;
                        nonIntersectRect.yMax = lastUvRect.yMax;
                    }
                    else if (intersectUvRect.center.y == lastUvRect.center.y)
                    {
                        nonIntersectRect.yMin = intersectUvRect.yMin;
                        nonIntersectRect.yMax = intersectUvRect.yMax;
                    }
                    fragmentStackCtrl.SetUV(nonIntersectRect);
                    Debug.Log("NonIntersectRect: xMin = " + nonIntersectRect.xMin + " xMax = " + nonIntersectRect.xMax + " yMin = " + nonIntersectRect.yMin + " yMax = " + nonIntersectRect.yMax);
                }
                fragmentStackCtrl.SetMatColor(colorManager.StackColor);
                fragmentStackCtrl.Drop(dir);
            }

            // Done last, because the code above still needs the old lastStackRect for the saved
            // footprint and the piece UVs.
            lastStackRect = intersectRect;
            baseStackScale = new Vector3(lastStackRect.width, baseStackScale.y, lastStackRect.height);
        }

        /// <summary>
        /// Cycles through the Perfect clips and doubles the pitch each time the list wraps, up to
        /// 2^3 = 8. For example, with 8 clips, combo 10 gives clip 1 at pitch 2.
        /// </summary>
        void PlayPerfectFreezeSfx()
        {
            int clipIndex = (comboCount - 1) % perfectSfxListLength;
            int pitchLevel = (comboCount - 1) / perfectSfxListLength;
            if (pitchLevel > 3)
            {
                pitchLevel = 3;
            }
            soundManager.PlaySfx(SoundManager.AudioSourceType.StackingUp_Freeze, SoundManager.Clips_StackingUp.PerfectFreeze.ToString(), clipIndex, Mathf.Pow(2, pitchLevel));
        }

        /// <summary>
        /// Parents the hit effect to the frozen block, places it one block height below the block's
        /// origin, and scales it to 1.5 times the block's X and Z scale, which go into the effect's
        /// local X and Y.
        /// </summary>
        void PlayPerfectFreezeVfx()
        {
            Transform matchEffect = PoolManager.Pools["Particles"].Spawn(ParticleType.MatchEffect.ToString(), currentStackCtrl.transform);
            matchEffect.localPosition = new Vector3(0.0f, -baseStackScale.y, 0.0f);
            matchEffect.localScale = new Vector3(currentStackCtrl.transform.localScale.x * 1.5f, currentStackCtrl.transform.localScale.z * 1.5f, matchEffect.localScale.z);
        }

        void PlayComboVfx()
        {
            Transform comboEffect = PoolManager.Pools["Particles"].Spawn(ParticleType.ComboEffect.ToString(), currentStackCtrl.transform);
            comboEffect.localPosition = new Vector3(0.0f, baseStackScale.y, 0.0f);
            comboEffect.localRotation = Quaternion.Euler(new Vector3(90.0f, 0.0f, 0.0f));
            comboEffect.localScale = Vector3.one;
        }

        /// <summary>
        /// A floor scores 1 point when there is no combo and 2 points per combo step otherwise. A
        /// slice resets the combo first, so it scores 1, while a third perfect hit in a row scores
        /// 6. The first floor stored also marks the guide as done and saves.
        /// </summary>
        void CountStackedFloors()
        {
            stackFloors++;

            int thisFloorScore = 1;
            if (comboCount == 0)
            {
                currentScore += thisFloorScore;
            }
            else
            {
                thisFloorScore = 2 * comboCount;
                currentScore += thisFloorScore;
            }
            stackUiScript.UpdateScore(currentScore.ToString(), thisFloorScore.ToString());

            if (!dataManager.GameData.isGuidePass && stackFloors >= 1)
            {
                dataManager.GameData.isGuidePass = true;
                DataManager.SaveByJson();
                stackUiScript.SetGuideTextActive(false);
            }
        }

        /// <summary>
        /// Every fifth floor lowers the base move time by 0.05 and wraps it back up once it drops
        /// below a floor that depends on the tower height. Below 100 floors, a value of 1.15 jumps
        /// to 1.4; below 300, anything under 0.8 becomes 1.3; beyond that, anything under 0.7
        /// becomes 1.3. The change reaches currentMoveTime only through the next slice.
        /// </summary>
        void AdjustBaseMoveTime()
        {
            if (stackFloors % 5 == 0)
            {
                BaseMoveTime -= 0.05f;
                if (stackFloors < 100)
                {
                    if (BaseMoveTime < 1.2f)
                    {
                        BaseMoveTime = 1.4f;
                    }
                }
                else if(stackFloors < 300){
                    if(BaseMoveTime < 0.8f){
                        BaseMoveTime = 1.3f;
                    }
                }
                else
                {
                    if (BaseMoveTime < 0.7f)
                    {
                        BaseMoveTime = 1.3f;
                    }
                }
            }
        }

        /// <summary>
        /// Spawns the next block at the sweep start, one block height per floor above the origin,
        /// sized to the current footprint. Its texture region is taken from the tower top.
        /// movedTime is reset so it begins a fresh sweep.
        /// </summary>
        void SpawnStack()
        {
            Vector3 pos = new Vector3(startPosX, baseStackScale.y * stackFloors, 0);

            GameObject newStack = PoolManager.Pools["Stacks"].Spawn("Stack_" + currentSkinData.skinID, pos, Quaternion.identity, stackHolder.transform).gameObject;
            currentStackCtrl = newStack.GetComponent<StackController>();
            currentStackCtrl.SetStackScale(baseStackScale);
            Rect intersectRect = Rect.zero;
            if (currentSkinData.clipUV)
            {
                Debug.Log("LastStackRect: xMin = " + lastStackRect.xMin + " xMax = " + lastStackRect.xMax + " yMin = " + lastStackRect.yMin + " yMax = " + lastStackRect.yMax);

                intersectRect = lastStackRect;
                intersectRect.position = new Vector2(intersectRect.position.x + 1.5f, intersectRect.position.y + 1.5f);
                Debug.Log("IntersectRect after Pos reset: xMin = " + intersectRect.xMin + " xMax = " + intersectRect.xMax + " yMin = " + intersectRect.yMin + " yMax = " + intersectRect.yMax);

                currentStackCtrl.SetUV(intersectRect);
            }
            stackCtrlList.Add(currentStackCtrl);
            newStack.name = "Stack_" + (stackCtrlList.Count - 1).ToString();
            movedTime = 0.0f;
            bool bgGradient;
            // Advances the colour gradient for the new block; the background changes only when the
            // gradient signals it and the skin allows background gradients.
            colorManager.ColorGradient(out bgGradient);
            currentStackCtrl.SetMatColor(colorManager.StackColor);
            if (bgGradient && currentSkinData.isBgGradient)
            {
                colorManager.SetBackgroundColor(false);
                bgGradientCtrl.ChangeColor(colorManager.BgTopColor, colorManager.BgBottomColor);
            }
        }


        /// <summary>
        /// The camera starts following the new block only after the fourth floor.
        /// </summary>
        void MoveUpCamera()
        {
            if (stackFloors > 3)
            {
                camCtrl.FollowTarget(currentStackCtrl.transform);
            }
        }

        /// <summary>
        /// Unlocks every locked, non-Default skin whose HighestScore condition is met by either the
        /// stored best score or the current score, then saves and shows the unlock UI for each one.
        /// Every skinID must be a key in skinUnlockDict, because the dictionary indexer throws on a
        /// missing key.
        /// </summary>
        void CheckSkinUnlock()
        {
            for (int i = 0; i < currentSkinDataList.Count; i++)
            {
                Debug.Log("Checking unlock status of " + currentSkinDataList[i].skinID);
                if (!dataManager.GameData.skinUnlockDict[currentSkinDataList[i].skinID] && currentSkinDataList[i].skinID != "Default")
                {
                    SkinData.SkinUnlockType skinUnlockType = currentSkinDataList[i].skinUnlockType;
                    switch (skinUnlockType)
                    {
                        case SkinData.SkinUnlockType.HighestScore:
                            if (dataManager.HighestScore_Stack >= currentSkinDataList[i].unlockConditionValue || currentScore >= currentSkinDataList[i].unlockConditionValue)
                            {
                                dataManager.GameData.skinUnlockDict[currentSkinDataList[i].skinID] = true;
                                DataManager.SaveByJson();
                                stackUiScript.DisplaySkinUnlockUI(currentSkinDataList[i].skinID);
                                Debug.Log("Skin " + currentSkinDataList[i].skinID + " UNLOCKED!");
                            }
                            break;
                        default:
                            break;
                    }

                }
                else { continue; }
            }
        }

        void CheckRevive()
        {
            GameOver();
        }

        /// <summary>
        /// Shows again every block and piece that the 30-block limit in Update hid, so the whole
        /// tower is visible when the camera zooms out at game over.
        /// </summary>
        void EnableAllStacks()
        {
            if (stackHolder.transform.childCount != 0)
            {
                for (int i = 0; i < stackHolder.transform.childCount; i++)
                {
                    stackHolder.transform.GetChild(i).gameObject.SetActive(true);
                }
            }

            if (fragmentHolder.transform.childCount != 0)
            {
                for (int i = 0; i < fragmentHolder.transform.childCount; i++)
                {
                    fragmentHolder.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Turns off the recycle trigger so the flying blocks are not despawned mid-flight, drops
        /// the base, and blasts every other block and piece with one random shared power. Each gets
        /// its own random sideways vector and an upward part that grows with the tower height.
        /// ResetGame runs 1.5 s later and turns the trigger back on.
        /// </summary>
        public void BlowUpStacks()
        {
            recycleCollider.enabled = false;
            stackCtrlList[0].Drop(-20.0f);
            float blastPower = UnityEngine.Random.Range(1000.0f, 10000.0f);
            for (int i = 1; i < stackCtrlList.Count; i++)
            {
                stackCtrlList[i].BlastAway(blastPower, new Vector3(UnityEngine.Random.Range(5.0f, 10.0f), stackFloors * 0.25f, UnityEngine.Random.Range(5.0f, 10.0f)));
            }

            for (int i = 0; i < fragmentHolder.transform.childCount; i++)
            {
                fragmentHolder.transform.GetChild(i).GetComponent<StackController>().BlastAway(blastPower, new Vector3(UnityEngine.Random.Range(5.0f, 10.0f), stackFloors * 0.25f, UnityEngine.Random.Range(5.0f, 10.0f)));
            }

            Invoke("ResetGame", 1.5f);
        }

        /// <summary>
        /// Always despawns child 0, because Despawn moves the child under the pool transform, which
        /// lowers childCount until the holder is empty.
        /// </summary>
        void RecycleAllStacks()
        {
            if (stackHolder.transform.childCount != 0)
            {
                while (stackHolder.transform.childCount != 0)
                {
                    PoolManager.Pools["Stacks"].Despawn(stackHolder.transform.GetChild(0), PoolManager.Pools["Stacks"].transform);
                }
            }

            if (fragmentHolder.transform.childCount != 0)
            {
                while (fragmentHolder.transform.childCount != 0)
                {
                    PoolManager.Pools["Stacks"].Despawn(fragmentHolder.transform.GetChild(0), PoolManager.Pools["Stacks"].transform);
                }
            }
        }

        /// <summary>
        /// Submits the score to the ranking service and only logs the result codes 0, -1 and 1.
        /// </summary>
        void SubmitUserScore(string score)
        {
            LyGameRank.submitRankScore(Tools.mode_id, score, (int retCode) =>
            {
                if (retCode == 0)
                    Debug.Log("StackingUp: Submit score SUCCESS!");
                else if (retCode == -1)
                    Debug.Log("StackingUp: Submit score NETWORK ERROR!");
                else if (retCode == 1)
                    Debug.Log("StackingUp: Submit score SUBMIT RANK SCORE ERROR!");
            });
        }

        /// <summary>
        /// Builds the prefab pools: 50 copies of the current skin's block, which is also used for
        /// pieces, 1 base, 20 hit effects, 5 combo effects and 5 score texts. The "Stacks",
        /// "Particles" and "UIObjects" pools must already be registered in PoolManager.
        /// </summary>
        void CreateObjectPools()
        {
            GameObject newObject = resManager.CreateGameObject("Stacks/Stack_" + currentSkinData.skinID);
            PrefabPool stacksPool = new PrefabPool(newObject.transform);
            stacksPool.preloadAmount = 50;
            PoolManager.Pools["Stacks"].CreatePrefabPool(stacksPool);

            GameObject baseStack = resManager.CreateGameObject("Stacks/" + StackType.Stack_Base.ToString());
            PrefabPool baseStackPool = new PrefabPool(baseStack.transform);
            baseStackPool.preloadAmount = 1;
            PoolManager.Pools["Stacks"].CreatePrefabPool(baseStackPool);

            ParticleSystem perfectBrickVFX = resManager.CreateParticleSystem(ParticleType.MatchEffect.ToString());
            PrefabPool perfectBrickPool = new PrefabPool(perfectBrickVFX.transform);
            perfectBrickPool.preloadAmount = 20;
            PoolManager.Pools["Particles"].CreatePrefabPool(perfectBrickPool);

            ParticleSystem comboVFX = resManager.CreateParticleSystem(ParticleType.ComboEffect.ToString());
            PrefabPool comboPool = new PrefabPool(comboVFX.transform);
            comboPool.preloadAmount = 5;
            PoolManager.Pools["Particles"].CreatePrefabPool(comboPool);

            GameObject addScoreText = resManager.CreateUI(UIObjectType.AddScoreText.ToString(), GameController.GamePlayMode.StackingUp);
            PrefabPool addScorePool = new PrefabPool(addScoreText.transform);
            addScorePool.preloadAmount = 5;
            PoolManager.Pools["UIObjects"].CreatePrefabPool(addScorePool);
        }

        void DisplayGameOverUI()
        {
            stackUiScript.GameOver();
        }
        #endregion

        #region Receivers

        public int GetCurrentScore()
        {
            return currentScore;
        }

        /// <summary>
        /// Spends the revive price through useSelfGoods. On success it re-enters play, clears the
        /// saved footprints, and grows the top block back to the base footprint if it had shrunk,
        /// then spawns a new block. On failure it shows a toast.
        /// </summary>
        public void Revive()
        {
            if(LyGameRank.useSelfGoods(Tools.mode_id, (int)DataManager.DiamondIndex.DI_RESURGENCE, currentRevivePrize, 0))
            {
                gameCtrl.OnPlayGame(GameController.GamePlayMode.StackingUp);
                cutStackRects.Clear();
                // Rect inequality compares position and size, so the restore is skipped when no
                // slice ever shrank the tower.
                if (lastStackRect != baseStackRect)
                {
                    currentStackCtrl = stackCtrlList[stackCtrlList.Count - 1];
                    Rect targetRect = baseStackRect;
                    Vector3 targetPos = new Vector3(targetRect.center.x, currentStackCtrl.transform.position.y, targetRect.center.y);
                    Vector3 targetScale = new Vector3(targetRect.width, currentStackCtrl.GetStackScale().y, targetRect.height);
                    Rect intersectRect = Rect.zero;
                    if (currentSkinData.clipUV)
                    {
                        Debug.Log("TargetStackRect: xMin = " + targetRect.xMin + " xMax = " + targetRect.xMax + " yMin = " + targetRect.yMin + " yMax = " + targetRect.yMax);

                        intersectRect = targetRect;
                        intersectRect.position = new Vector2(intersectRect.position.x + 1.5f, intersectRect.position.y + 1.5f);
                        Debug.Log("IntersectRect after Pos reset: xMin = " + intersectRect.xMin + " xMax = " + intersectRect.xMax + " yMin = " + intersectRect.yMin + " yMax = " + intersectRect.yMax);

                        currentStackCtrl.SetUV(intersectRect);
                    }
                    currentStackCtrl.Resize(targetPos, targetScale);
                    lastStackRect = targetRect;
                    baseStackScale = targetScale;
                    soundManager.PlaySfx(SoundManager.AudioSourceType.StackingUp_Scrape, SoundManager.Clips_StackingUp.BrickScrape.ToString(), false);
                }
                SpawnStack();
                stackUiScript.UpdateDiamondNum();
            }
            else
            {
                LyGames.showToast("钻石不足");
            }
            
        }

        /// <summary>
        /// Ends the round: it sets the rank ID, leaves the Playing state, submits the score and
        /// stores it as HighestScore_Stack, then logs analytics with the play time cut to whole
        /// seconds and requests an ad. The game-over UI appears 1.5 s after the camera zooms out.
        /// </summary>
        public void GameOver()
        {
            DataManager.rankID = Tools.mode_id;
            soundManager.PlaySfx(SoundManager.AudioSourceType.StackingUp_Slice, SoundManager.Clips_StackingUp.BrickSlice.ToString(), false);
            gameCtrl.OnNormal(GameController.GamePlayMode.StackingUp);
            SubmitUserScore(currentScore.ToString());
            dataManager.HighestScore_Stack = currentScore;

            Dictionary<string, string> keyValue = new Dictionary<string, string>() { { "score", currentScore.ToString() } };
            LyAnalytics.eventValue("game_score", keyValue, (int)playDuration);
            Debug.Log("This playthrough duration: " + (int)playDuration + "s");

            LyAds.openAd("level_fail", (isSuccess) =>
            {
                Debug.Log("Level_fail openAd invoked.");
                if (isSuccess)
                {
                    LyAnalytics.eventNum("stack_level_fail");
                }
            }, null);


            EnableAllStacks();
            camCtrl.ZoomOut();
            Invoke("DisplayGameOverUI", 1.5f);
            Debug.Log("GameOver!");
        }

        /// <summary>
        /// Runs 2 s after ResetGame. The state is set to Playing first so that Update starts moving
        /// the block spawned here; play timing starts from zero.
        /// </summary>
        public void StartGame()
        {
            gameCtrl.OnPlayGame(GameController.GamePlayMode.StackingUp);
            SpawnStack();
            soundManager.PlaySfx(SoundManager.AudioSourceType.BgMusic, SoundManager.Clips_StackingUp.BeginGame.ToString(), false);
            stackUiScript.SetGuideTextActive(!dataManager.GameData.isGuidePass);
            stackUiScript.SetPauseButtonActive(true);
            playDuration = 0.0f;
        }

        /// <summary>
        /// Recycling happens before InitializeGamePlayData clears the list. The skin colour list is
        /// set before the gradient is reset, and the base is built only after the block size has
        /// been restored. A 2 s background colour fade starts either from the gradient or from the
        /// skin's fixed colours.
        /// </summary>
        public void ResetGame()
        {
            RecycleAllStacks();
            InitializeGamePlayData();

            //以SkinData中的ColorSetData列表来给 生成颜色使用的ColorDataList 赋值
            if (currentSkinData.colorDataList.Count > 0)
            {
                colorManager.SetColorDataList(currentSkinData.colorDataList);
            }

            colorManager.ResetGradientData();

            // Taken lazily from the UI on the first reset, because Start finds the UI only just
            // before it calls ResetGame.
            if (bgGradientCtrl == null)
            {
                bgGradientCtrl = stackUiScript.bgGradientCtrl;
            }

            if (currentSkinData.isBgGradient)
            {
                colorManager.SetBackgroundColor(false);
                bgGradientCtrl.ChangeColor(colorManager.BgTopColor, colorManager.BgBottomColor, 2.0f);
            }
            else
            {
                bgGradientCtrl.ChangeColor(currentSkinData.fixedBgTopColor, currentSkinData.fixedBgBottomColor, 2.0f);
            }

            InitializeBaseStack();
            camCtrl.ResetCamera();
            recycleCollider.enabled = true;
            // Runs with a score of zero, so only the stored best score can unlock skins here.
            CheckSkinUnlock();
            LastHighestScore = dataManager.UserInfo != null ? dataManager.UserInfo.score : null;
            Debug.Log("User lastHighestScore: " + LastHighestScore);
            Invoke("StartGame", 2.0f);
        }

        /// <summary>
        /// Test-mode control enabled by DataSetter's isAutoControl flag. It reports a tap whenever
        /// the block is within the perfect range, so FreezeStack then takes the perfect path. The
        /// sweep time is raised back to 1.4 s if combos have pushed it under 0.3 s.
        /// </summary>
        bool AutoDetectPerfectFreeze()
        {
            if (DataSetter.Instance.isAutoControl && !perfectFreezed)
            {
                Rect currentRect = new Rect(0, 0, baseStackScale.x, baseStackScale.z);
                currentRect.center = new Vector2(currentStackCtrl.transform.position.x, currentStackCtrl.transform.position.z);

                if (Vector2.Distance(currentRect.center, lastStackRect.center) < MatchPosErrorRange)
                {
                    Debug.Log("==============AUTO perfect match!==============");
                    if (currentMoveTime < 0.3f)
                    {
                        currentMoveTime = 1.4f;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public int GetComboCount()
        {
            return comboCount;
        }

        public int CountCutStackRects()
        {
            return cutStackRects.Count;
        }

        /// <summary>
        /// Passes the background controller's gradient status through; it is only set after the
        /// first ResetGame.
        /// </summary>
        public bool GetGradientUpdateStatus()
        {
            return bgGradientCtrl.GetGradientUpdateStatus();
        }

        public float GetPlayDuration()
        {
            return playDuration;
        }

        public float GetCurrentMoveTime()
        {
            return currentMoveTime;
        }
        #endregion
    }


}
