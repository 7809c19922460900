/*
 * Runs one round in the play scene. Start reads the shared settings, builds a MineMap and creates
 * one cell per grid position, wiring each cell's click to OnBtnItemClick with that cell's
 * coordinates. A click either toggles a flag or opens a cell: a mine ends the round, and an empty
 * cell floods outward through OpenItemRecursively. After each opening, IsWin compares the covered
 * cells with the mine count. Reset reuses the same cells with a new map, and m_CurStatus blocks
 * clicks once a round has ended.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class GamePlay : MonoBehaviour
{
    public Button m_BtnReturn;
    public Button m_BtnReset;
    public GridLayoutGroup m_GLGMineArea;
    public WinPanel m_WinPanel;
    public Text m_LeftMineCountText;
    public Text m_Time;
    public Toggle m_Probability;
    public Toggle m_Flag;
    public GameObject m_ItemTemplate;

    private MineMap m_MineMap;
    /// <summary>
    /// Holds the cells in creation order, so cell (x, y) sits at index x * YLen + y. For example,
    /// (2, 3) on a board 9 high is index 21.
    /// </summary>
    private List<BtnItem> m_ItemLst = new List<BtnItem>();
    private EGameStatus m_CurStatus;
    /// <summary>
    /// Mine count minus placed flags; it goes negative if more flags are placed than there are
    /// mines.
    /// </summary>
    private int m_LeftMineCount;


    #region private
    private void Awake()
    {
        m_BtnReturn.onClick.AddListener(OnBtnReturnClick);
        m_BtnReset.onClick.AddListener(OnBtnResetClick);
        m_Flag.onValueChanged.AddListener(OnFlagValueChange);
        m_Probability.onValueChanged.AddListener(OnProbabilityValueChange);
    }

    void Start()
    {
        m_CurStatus = EGameStatus.Start;
        int horizontalCount = GameMode.m_XLen;
        int verticalCount = GameMode.m_YLen;
        int mineCount = GameMode.m_MineCount;
        m_MineMap = new MineMap(horizontalCount, verticalCount, mineCount);
        var mineAreaTR = m_GLGMineArea.transform;
        for(int i = 0;i < horizontalCount;i++)
        {
            // These per-iteration copies give each callback its own cell, because a lambda that
            // captured the for-loop variable would see its final value.
            int tempI = i;
            for(int j = 0; j < verticalCount; j++)
            {
                int tempJ = j;
                var itemObj = Instantiate(m_ItemTemplate, mineAreaTR);
                itemObj.name = string.Format("Item_{0}_{1}", i, j);
                var btnitem = itemObj.GetComponent<BtnItem>();
                btnitem.m_ClickCallback = (code) =>
                {
                    OnBtnItemClick(tempI, tempJ, (PointerEventData.InputButton)code);
                };
                m_ItemLst.Add(btnitem);
            }
        }
        //根据最大宽度和高度计算游戏界面宽高
        mineAreaTR.GetComponent<RectTransform>().sizeDelta = new Vector2(m_GLGMineArea.cellSize.x * GameMode.m_XLen + m_GLGMineArea.spacing.x * (GameMode.m_XLen - 1)
            + m_GLGMineArea.padding.left + m_GLGMineArea.padding.right, m_GLGMineArea.cellSize.y * GameMode.m_YLen
            + m_GLGMineArea.spacing.y * (GameMode.m_YLen - 1) + m_GLGMineArea.padding.top + m_GLGMineArea.padding.bottom);


        //显示剩余雷数
        m_LeftMineCount = GameMode.m_MineCount;
        m_LeftMineCountText.text = GameMode.m_MineCount.ToString();
        StopAllCoroutines();
        StartCoroutine(PlayTimer());

        OpenFirstEmptyItem();

    }


    private void OnBtnReturnClick()
    {
        SceneManager.LoadScene("SelectMode", LoadSceneMode.Single);
    }

    private void OnBtnResetClick()
    {
        Reset();
    }

    /// <summary>
    /// Builds a new map from the same settings and clears the existing cells instead of creating
    /// new ones, then repeats the counter, timer and first-opening steps of Start.
    /// </summary>
    private void Reset()
    {
        m_CurStatus = EGameStatus.Start;
        m_MineMap = new MineMap(GameMode.m_XLen, GameMode.m_YLen, GameMode.m_MineCount);
        for (int i = 0; i < m_ItemLst.Count; i++)
        {
            m_ItemLst[i].Reset();
        }
        m_LeftMineCount = GameMode.m_MineCount;
        m_LeftMineCountText.text = GameMode.m_MineCount.ToString();
        StopAllCoroutines();
        StartCoroutine(PlayTimer());
        OpenFirstEmptyItem();
    }

    /// <summary>
    /// Writes the whole elapsed seconds every frame until the coroutine is stopped, and
    /// ShowWinPanel parses this text back as the finishing time.
    /// </summary>
    private System.Collections.IEnumerator PlayTimer()
    {
        var startTime = Time.time;
        while (true)
        {
            float playTime = Time.time - startTime;
            m_Time.text = Mathf.FloorToInt(playTime).ToString();
            yield return null;
        }
    }

    private void OnBtnItemClick(int x,int y, PointerEventData.InputButton code)
    {
        if (m_CurStatus != EGameStatus.Start)
        {
            return;
        }
        int index = x * GameMode.m_YLen + y;
        // On a covered cell this toggles the flag and updates the counter. On an open cell it
        // falls through, and OpenItemRecursively then returns at once.
        if (m_Flag.isOn || code == PointerEventData.InputButton.Right)
        {
            if (!m_ItemLst[index].IsOpen())
            {
                bool flag = m_ItemLst[index].MarkFlag();
                if (flag)
                {
                    --m_LeftMineCount;
                }
                else
                {
                    ++m_LeftMineCount;
                }
                m_LeftMineCountText.text = m_LeftMineCount.ToString();
                return;
            }
        }
        if (m_ItemLst[index].IsMark())
        {
            return;
        }
        if (m_MineMap.IsMine(x, y))
        {
            m_CurStatus = EGameStatus.Lose;
            m_ItemLst[index].ShowMine();
            // All mines are shown and the round ends, but the timer keeps running until Reset.
            StartCoroutine(PlayLoseAnim());
            return;
        }
        else
        {
            OpenItemRecursively(x, y);
        }

        //检查是否获胜
        if (IsWin())
        {
            m_CurStatus = EGameStatus.Win;
            ShowWinPanel();
        }
    }

    /// <summary>
    /// A flood fill. It stops at flagged, open or mined cells and shows a numbered cell without
    /// going further. A zero cell is uncovered and then all of its in-board neighbours are visited.
    /// Uncovering before recursing is what keeps two zero neighbours from visiting each other
    /// forever.
    /// </summary>
    private void OpenItemRecursively(int x,int y)
    {
        int index = x * GameMode.m_YLen + y;
        if (m_ItemLst[index].IsMark())
        {
            return;
        }
        if (m_ItemLst[index].IsOpen())
        {
            return;
        }
        if (m_MineMap.IsMine(x, y))
        {
            return;
        }
        int itemValue = m_MineMap.GetItemValue(x, y);
        if(itemValue > 0)
        {
            m_ItemLst[index].ShowMineCount(itemValue);
            Debug.LogFormat("ShowMineCount:{0}_{1}", x, y);
            return;
        }
        m_ItemLst[index].Open();
        // A check such as x <= XLen - 2 keeps x + 1 on the board, which on a 9-wide board allows x
        // up to 7.
        if (x >= 1 && y >= 1)
        {
            OpenItemRecursively(x - 1, y - 1);
        }
        if (y >= 1)
        {
            OpenItemRecursively(x, y - 1);
        }
        if (x <= GameMode.m_XLen - 2 && y >= 1)
        {
            OpenItemRecursively(x + 1, y - 1);
        }
        if (x >= 1)
        {
            OpenItemRecursively(x - 1, y);
        }
        if (x <= GameMode.m_XLen - 2)
        {
            OpenItemRecursively(x + 1, y);
        }
        if (x >= 1 && y <= GameMode.m_YLen - 2)
        {
            OpenItemRecursively(x - 1, y + 1);
        }
        if (y <= GameMode.m_YLen - 2)
        {
            OpenItemRecursively(x, y + 1);
        }
        if (x <= GameMode.m_XLen - 2 && y <= GameMode.m_YLen - 2)
        {
            OpenItemRecursively(x + 1, y + 1);
        }

    }

    private void ShowWinPanel()
    {
        // The timer text holds only digits, so parsing it gives the whole seconds on display.
        int time = int.Parse(m_Time.text);
        m_WinPanel.Show(time, () =>
        {
            Reset();
        });
    }

    /// <summary>
    /// A win means the covered cells equal the mine count, so every safe cell is open. Flags leave
    /// cells covered and do not change this. For example, 81 cells with 10 mines win once 71 are
    /// open.
    /// </summary>
    private bool IsWin()
    {
        int notOpenCount = 0;
        for (int i = 0; i < m_ItemLst.Count; i++)
        {
            if (!m_ItemLst[i].IsOpen())
            {
                notOpenCount++;
            }
        }
        return notOpenCount == GameMode.m_MineCount;
    }

    /// <summary>
    /// Floods from the first zero cell found when scanning by x and then y. If the map has no zero
    /// cell, nothing opens.
    /// </summary>
    private void OpenFirstEmptyItem()
    {
        for (int i = 0; i < GameMode.m_XLen; i++)
        {
            for (int j = 0; j < GameMode.m_YLen; j++)
            {
                if (m_MineMap.GetItemValue(i, j) == 0)
                {
                    OpenItemRecursively(i, j);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Shows every mine within one frame, and the single yield only makes this a coroutine.
    /// </summary>
    private System.Collections.IEnumerator PlayLoseAnim()
    {
        for(int i = 0;i < GameMode.m_XLen; i++)
        {
            for(int j = 0;j < GameMode.m_YLen; j++)
            {
                if (m_MineMap.IsMine(i, j))
                {
                    int index = i * GameMode.m_YLen + j;
                    m_ItemLst[index].ShowMine();
                }
            }
        }
        yield return null;
    }

    private void OnFlagValueChange(bool value)
    {

    }

    private void OnProbabilityValueChange(bool value)
    {

    }

    #endregion
}
