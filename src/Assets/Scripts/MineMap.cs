/*
 * Holds a minefield as a 2D int grid where -1 marks a mine and any other value counts the mines
 * among up to eight neighbours. The constructor reseeds Unity's shared Random and fills the grid
 * at once: mines go into the first cells, the grid is shuffled, and then each mine adds one to its
 * neighbours that are not mines. GamePlay reads the grid only through IsMine and GetItemValue.
 */
using UnityEngine;

public class MineMap
{
    private int m_MineCount;
    private int m_HorizontalCount;
    private int m_VerticalCount;
    private float m_GenerateRatio;
    private int[,] m_Map;

    public int HorizontalCount
    {
        get
        {
            return m_HorizontalCount;
        }
    }

    public int VerticalCount
    {
        get
        {
            return m_VerticalCount;
        }
    }



    /// <summary>
    /// x is the width and y the height, and mineCount must not exceed x * y because Generate writes
    /// to the first mineCount cells.
    /// </summary>
    public MineMap(int x,int y,int mineCount)
    {
        m_HorizontalCount = x;
        m_VerticalCount = y;
        m_MineCount = mineCount;
        m_Map = new int[x, y];
        m_GenerateRatio = (m_MineCount * 1.0f) / (m_HorizontalCount * m_VerticalCount);
        // Seeds Unity's shared Random from the elapsed real time multiplied by a million, so maps
        // built at different moments shuffle differently.
        Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * Mathf.Pow(10, 6)));
        Generate();
    }

    /// <summary>
    /// Returns -1 for a mine and otherwise the count of neighbouring mines.
    /// </summary>
    public int GetItemValue(int x,int y)
    {
        return m_Map[x, y];
    }

    public bool IsMine(int x,int y)
    {
        if (x < 0 || x > m_HorizontalCount || y < 0 || y > m_VerticalCount)
        {
            return false;
        }
        return m_Map[x, y] == -1;
    }

    #region private
    private void Generate()
    {
        // Flat index i maps to (i / VerticalCount, i % VerticalCount), the same order GamePlay
        // uses. With 9 rows, 10 mines fill (0,0) through (0,8) and then (1,0).
        for(int i = 0;i < m_MineCount;i++)
        {
            int x = i / m_VerticalCount;
            int y = i % m_VerticalCount;
            m_Map[x, y] = -1;
        }

        // Walks the flat indices from last to first and swaps each cell with the cell at
        // (int)(Random.value * i), which scatters the mines while keeping their number the same.
        for(int i = m_HorizontalCount * m_VerticalCount - 1;i >= 0;i--)
        {
            int x = i / m_VerticalCount;
            int y = i % m_VerticalCount;
            int random = (int)(Random.value * i);
            int x1 = random / m_VerticalCount;
            int y1 = random % m_VerticalCount;
            int temp = m_Map[x, y];
            m_Map[x, y] = m_Map[x1, y1];
            m_Map[x1, y1] = temp;
        }

        // Counts are added only after every mine is in place, so a mined cell is never
        // incremented.
        for(int i = 0;i <= m_HorizontalCount * m_VerticalCount - 1;i++)
        {
            int x = i / m_VerticalCount;
            int y = i % m_VerticalCount;
            if (IsMine(x, y))
            {
                CalcMineCount(x, y);
            }
        }
    }

    private bool ShouldGenerateMine()
    {
        return Random.value < m_GenerateRatio;
    }

    private void GenerateMine(int x,int y)
    {
        m_Map[x, y] = -1;
        CalcMineCount(x, y);
    }

    /// <summary>
    /// Adds one to each in-board neighbour that is not a mine. For example, a cell next to two
    /// mines is reached twice and ends at 2.
    /// </summary>
    private void CalcMineCount(int x,int y)
    {
        if(x >= 1 && y >= 1)
        {
            if (!IsMine(x - 1, y - 1))
                m_Map[x - 1, y - 1] += 1;
        }

        if (x >= 1)
        {
            if (!IsMine(x - 1, y))
                m_Map[x - 1, y] += 1;
        }

        if (x >= 1 && y <= m_VerticalCount - 2)
        {
            if (!IsMine(x - 1, y + 1))
                m_Map[x - 1, y + 1] += 1;
        }

        if (y <= m_VerticalCount - 2)
        {
            if (!IsMine(x, y + 1))
                m_Map[x, y + 1] += 1;
        }

        if (x <= m_HorizontalCount - 2 && y <= m_VerticalCount - 2)
        {
            if (!IsMine(x + 1, y + 1))
                m_Map[x + 1, y + 1] += 1;
        }

        if (x <= m_HorizontalCount - 2)
        {
            if (!IsMine(x + 1, y))
                m_Map[x + 1, y] += 1;
        }

        if (x <= m_HorizontalCount - 2 && y >= 1)
        {
            if (!IsMine(x + 1, y - 1))
                m_Map[x + 1, y - 1] += 1;
        }
        
        if(y >= 1)
        {
            if (!IsMine(x, y - 1))
                m_Map[x, y - 1] += 1;
        }
    }


    #endregion
}
