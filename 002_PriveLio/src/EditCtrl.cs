using System;
using System.Collections.Generic;
using System.Linq;
using PriveLio;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 레벨 에디트용 Ctrl
/// </summary>
public class EditCtrl : PuzzleCtrl
{
    public const string LEVEL_KEY_FORMAT = "\"key\": \"packages.{0}.levels.";

    #region Property

    /// <summary>
    /// 에디트용 딕셔너리
    /// </summary>
    public class EditInfo
    {
        public enum Status
        {
            NONE,
            LOADED_PACKAGE,
        }

        /// <summary>
        /// 현재 행동중인 에디트 행동
        /// 
        /// 십의 자리
        /// 1 : 초기지점찍기
        /// 2 : 퍼즐풀기
        /// </summary>
        [NonSerialized]
        public int sequence;

        /// <summary>
        /// 에디트를 통해서 작성되는 레벨 오브젝트
        /// </summary>
        [NonSerialized]
        public Data.Level autoCreatedLevel;

        /// <summary>
        /// 에디트에 로딩된 패키지명
        /// </summary>
        [NonSerialized]
        public string packageName;


        /// <summary>
        /// 에디트에 로드된 레벨인덱스
        /// </summary>
        [NonSerialized]
        public int levelIndex;

        /// <summary>
        /// 에디트시 다음에 로딩할 레벨인덱스
        /// </summary>
        [NonSerialized]
        public int moveLevelIndex;

        [NonSerialized]
        public EditInfo.Status status;

        /// <summary>
        /// 현재 레벨에서의 true move
        /// </summary>
        [NonSerialized]
        public float sumOfDistance;

        /// <summary>
        /// 현재 레벨에서의 area
        /// </summary>
        [NonSerialized]
        public float sumOfArea;

        [NonSerialized]
        public int moveCount;

        /// <summary>
        /// 자동생성시도횟수
        /// </summary>
        [NonSerialized]
        public int autoTryCount = 1000;

        [NonSerialized]
        public int autoCreateMaxStepLimit = -1;

        [NonSerialized]
        public Data.Level level = new Data.Level();

        public Stack<float> distanceStack = new Stack<float>();
        public Stack<float> areaStack = new Stack<float>();

        #region Property

        /// <summary>
        /// 편집중인 여부
        /// </summary>
        public bool IsEditing
        {
            get { return this.sequence != 0; }
        }
        #endregion

        #region Field
        //
        // 현재 에디트중인 puzzle의 세로, 가로 사이즈
        //
        [NonSerialized] public int height = 5;
        [NonSerialized] public int width = 5;
        #endregion
    }

    #endregion

    #region Field
    /// <summary>
    /// 시작지점용 첫번째 dot
    /// </summary>
    private Dot __clickedDot;

    public EditInfo editInfo = new EditInfo();
    #endregion

    #region Method

    /// <summary>
    /// 레벨을 로드한다
    /// </summary>
    public override void LoadLevel(Data.Level level, bool animation = false)
    {
        // 클릭된 Dot을 초기화시켜준다
        __clickedDot = null;
        lastReleasedDot = null;
        lastReleasedDotStack.Clear();
        ClearCursor();
        commandStack.Clear();
        behaviourList.Clear();

        board.LoadLevel(level);

        CreateDotObject(board.dotArray);
    }

    protected override void SetBoardUI(Data.Level level)
    {
    }

    /// <summary>
    /// 레벨을 로드한 이후 후처리를 담당한다
    /// </summary>
    public override void PostProcessOfLoadLevel(bool animation = false)
    {
        // 라인을 생성한다
        CreateLineObject(board.allLineList);


        // 모든 dot 들의 활성화 상태를 초기화 시켜준다
        UpdateActivationOfDot();

        var colorList = new List<int>();

        for (int i = 0; i < board.allLineList.Count; i++)
        {
            colorList.AddIfNotContains(board.allLineList[i].color);
        }

        var isEditing = editInfo.IsEditing;

        bool twoColor = isEditing || colorList.Count > 1;

        if (twoColor)
        {
            UpdateTransparentLine();
        }
    }


    /// <summary>
    /// 레벨 플레이 화면 상에서 다른 레벨로 전환되거나, 씬이 변한 경우에 처리
    /// 관련 객체들을 초기화시켜준다
    /// </summary>
    public override void ProcessLeaveOrClear()
    {
        // 미확정 Dot을 놓아준다
        StopFocusingReleasedDot();

        // 커서를 비활성화 시켜준다
        ClearCursor();

        // 커맨드 관련 콜렉션을 초기화시킨다
        commandStack.Clear();

        // action sequence 를 초기화시킨다
        behaviourList.Clear();

        // 현재 보드를 초기화시킨다
        board.Destroy();
    }

    #region Edit Utility

    protected override bool IsThisActionUndo(PointerEventData eventData)
    {
        return false;
    }

    /// <summary>
    /// 다음의 내용을 자동으로 진행한다
    /// 1. 레벨을 복사하여 보드를 구성한다
    /// 2. 시작점을 해답으로 사용하고 시작점은 제거한다
    /// 3. 색상별로 겹치는 dot 에서 역스텝을 최대 maxStepCount 회 진행하며 힌트를 모은다
    /// 4. 결과 라인을 startPointArray 에, 모은 힌트를 hintDataArray 에 할당한다
    /// </summary>
    public Data.Level CalculateInitialPoint(Data.Level levelToCopy, int maxStepCount, out int stepCount, bool startWithReversePoint=true)
    {
        stepCount = 0;

        // copy of source
        var copiedSrc = levelToCopy.Copy();

        // data anchor
        var hintDataArray = new List<Data.HintData>();

        // board 구성
        var board = new Board();
        board.LoadLevel(copiedSrc);

        // 시작점을 추출해서 게임을 진행하도록 answer로 만듦
        if (startWithReversePoint)
        {
            board.loadedLevel.answerPointArray = board.loadedLevel.startPointArray;
        }

        // 원본에 이 값이 들어가 있으므로, 반드시 초기화 시키기로 한다
        board.loadedLevel.startPointArray = new Data.DrawPoint[0];

        // 시작점이 제거 됐으므로 새로 정해진 답안을 보드에 쓸수 있도록.
        // allLines를 만든다
        var allLineList = board.DrawPointToLine(board.loadedLevel.answerPointArray, false);

        // 시작점을 새로 할당해 준다
        board.StepOnlySplit(allLineList);
        board.allLineList = allLineList;

        var isTwoColor = false;
        var colorList = new List<int>();
        for (int i = 0; i < allLineList.Count; i++)
        {
            colorList.AddIfNotContains(allLineList[i].color);
        }

        isTwoColor = colorList.Count > 1;






        
        var copiedCount = isTwoColor ? colorList.Count : Mathf.Min(1, colorList.Count);


        int count = 0;


        for (int j = 0; j < copiedCount; j++)
        {
            var color = colorList[j];
            while (true)
            {
                var overlapDotMap = new Dictionary<Dot, int>();
                board.allLineList.ForEach(line =>
                {
                    if (line.color != color)
                    {
                        return;
                    }

                    if (!overlapDotMap.ContainsKey(line.dot1))
                    {
                        overlapDotMap.Add(line.dot1, 1);
                    }
                    else
                    {
                        var dotCount = overlapDotMap[line.dot1];
                        overlapDotMap[line.dot1] = dotCount + 1;
                    }

                    if (!overlapDotMap.ContainsKey(line.dot2))
                    {
                        overlapDotMap.Add(line.dot2, 1);
                    }
                    else
                    {
                        var dotCount = overlapDotMap[line.dot2];
                        overlapDotMap[line.dot2] = dotCount + 1;
                    }
                });


                var enumerator = overlapDotMap.GetEnumerator();

                var overlapDotList = new List<Dot>();

                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.Value > 1)
                    {
                        overlapDotList.Add(enumerator.Current.Key);
                    }
                }

                if (overlapDotList.Count < 1)
                {
                    break;
                }

                bool tryReverseStep = true;

                while (overlapDotList.Count > 0)
                {
                    var rand = UnityEngine.Random.Range(0, overlapDotList.Count);

                    Dot choose = overlapDotList[rand];
                    overlapDotList.RemoveAt(rand);
                    var lines = board.allLineList.FindAll((line) =>
                    {
                        if (line.color != color)
                        {
                            return false;
                        }


                        return line.dot1.Equals(choose) || line.dot2.Equals(choose);
                    });

                    PriveLio.Diagnostics.Debugger.Assert(lines.Count > 1, "invalid editctrl line count");

                    var chooseTwoLine = CBUtility.Choose<Line>(lines, 2);

                    Data.HintData hintData;

                    if (board.ReverseStepInEditor(chooseTwoLine[0], chooseTwoLine[1], out hintData))
                    {
                        tryReverseStep = false;
                        hintDataArray.Insert(0, hintData);

                        break;
                    }
                }

                if (tryReverseStep)
                {
                    break;
                }

                count++;


                if (maxStepCount != -1 && count > maxStepCount - 1)
                {
                    break;
                }
            }
        }

        stepCount = count;


        // 시작점을 설정해 준다.
        copiedSrc.startPointArray = board.LineToDrawPoint(board.allLineList);
        copiedSrc.hintDataArray = hintDataArray.ToArray();

        return copiedSrc;
    }
    #endregion
    #endregion


    public static bool ProcessValidation()
    {

        // 이벤트 팩키지 이미지셋 추가
        SetGiftLevel();

        // 힌트 레벨 유효성 검사
        return CheckInvalidHintLevel();
    }

    #region Set Gift Level
    public static void SetGiftLevel()
    {
    }

    #endregion


    #region Check Invalid Hint Level

    public static bool CheckInvalidHintLevel()
    {
        bool isFail = false;

        foreach (var package in DataContainer<Data.Root>.Data.packageArray)
        {
            foreach (var level in package.levelArray)
            {
                // 시작점에서 힌트를 순서대로 두어 정답이 되어야 한다 (보드 밖의 점은 실패)
                var board = new Board();
                var solution = new Solution();
                int hintDataIndex;
                bool isValid;
                try
                {
                    board.LoadLevel(level);
                    solution.LoadLevelByBoard(board, level);
                    isValid = solution.Simulation(board, out hintDataIndex, false) && hintDataIndex == 0;
                }
                catch (IndexOutOfRangeException)
                {
                    isValid = false;
                }

                if (!isValid)
                {
                    Debugger.LogError("유효성 검사 실패! \n힌트 레벨 : " + level.key);
                    isFail = true;
                }
            }
        }

        return !isFail;
    }

    public void ForcedUpdateInvalidHint()
    {
    }
    #endregion
    #region save

    public void SaveLevelArray(string packageName, Data.Level[] levelArray)
    {
    }

    #endregion

    #region Set ItemInfo for Line

    protected override void SetLineObjectShape(LineObject lineObject, Line line)
    {
        var color = 0;

        if (lineObject == null)
        {
            return;
        }

        if (line != null)
        {
            color = line.color;
        }
        lineObject.SetItemInfo(color);
    }
    #endregion

    public override void OnPointerDown(PointerEventData eventData)
    {
        Debugger.Log("EditCtrl.OnPointerDown", "[DEBUG]");

        if (editInfo.sequence == 0)
        {
            return;
        }

        var convertedSequence = editInfo.sequence / 10;

        switch (convertedSequence)
        {
            case 1:
            {
                ProcessDrawPoint(eventData);
                UpdateTransparentLine();
            }
                break;

            case 2:
            {
                base.OnPointerDown(eventData);
            }
                break;
        }
    }

    /// <summary>
    /// 시작점 / 끝지점 그리는 부분 처리
    /// </summary>
    /// <param name="eventData"></param>
    private void ProcessDrawPoint(PointerEventData eventData)
    {
        // 우선 해당 좌표에서 dot을 끌어 모아준다
        var nearestDot = FindNearestDot(board, eventData.position,
                                        Constants.PlayScene.PUZZLE_METER * Constants.PlayScene.CURSOR_TARGET_LIMIT);

        // 시작점은 선택한 dot에서 가장 근접한 dot을 이용한다
        if (nearestDot == null)
        {
            return;
        }

        if (__clickedDot != null)
        {
            // 첫번째 dot 선택을 해제한다
            if (__clickedDot == nearestDot)
            {
                HOTween.To(__clickedDot.dotObject.TfmCached, 0.3f, "localScale", Vector3.one);
                HOTween.To(__clickedDot.fixedDotObject.TfmCached, 0.3f, "localScale", Vector3.one);
                __clickedDot = null;
                return;
            }


            // 첫번째 dot과 선택한 dot 사이에 선을 긋고 첫번째 dot은 해제한다
            var line = new Line(currentColorIndex, __clickedDot, nearestDot, board);
            var isPossibleToUnion = true;

            //
            // 교차하는 선이 있는 경우 그릴 수 없다
            //
            for (int i = 0, iCount = board.allLineList.Count; i < iCount; ++i)
            {
                var otherLine = board.allLineList[i];

                if (Line.IsAcrossOrContains(line, otherLine))
                {
                    isPossibleToUnion = false;
                    break;
                }
            }

            if (isPossibleToUnion)
            {
                board.allLineList.Add(line);
                CreateLineObject(new List<Line>() {line});
                UpdateActivationOfDot();
            }


            HOTween.To(__clickedDot.dotObject.TfmCached, 0.3f, "localScale", Vector3.one);
            HOTween.To(__clickedDot.fixedDotObject.TfmCached, 0.3f, "localScale", Vector3.one);
            __clickedDot = null;

        }
        else
        {
            // 첫번째 dot을 선택한다
            __clickedDot = nearestDot;
            nearestDot.dotObject.TfmCached.localScale = Vector3.one;
            HOTween.To(nearestDot.dotObject.TfmCached, 0.3f, "localScale", new Vector3(2, 2, 1));
            nearestDot.fixedDotObject.TfmCached.localScale = Vector3.one;
            HOTween.To(nearestDot.fixedDotObject.TfmCached, 0.3f, "localScale", new Vector3(2, 2, 1));
        }
    }
}
