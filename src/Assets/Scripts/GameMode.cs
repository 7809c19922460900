/*
 * Static board size, mine count and mode, passed from the menus to the play scene.
 */
using UnityEngine;

public class GameMode : MonoBehaviour
{
    public static int m_XLen;
    public static int m_YLen;
    public static int m_MineCount;
    public static EGameMode m_CurMode;


    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
