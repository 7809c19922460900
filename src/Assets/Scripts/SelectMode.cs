/*
 * The main menu. Each preset button writes the width, height, mine count and mode into GameMode's
 * static fields and loads the play scene. The custom button sets only the mode and opens
 * CustomerPanel, which writes the size and loads the scene itself. The quit button opens a
 * confirmation panel instead of quitting at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectMode : MonoBehaviour
{
    public Button m_BtnJunior;
    public Button m_BtnSenior;
    public Button m_BtnExpert;
    public Button m_BtnCustomer;
    public Button m_BtnExist;

    public ExistConfirmPanel m_ExistConfirmPanel;
    public CustomerPanel m_CustomerPanel;

    #region private
    private void Awake()
    {
        m_BtnJunior.onClick.AddListener(OnBtnJuniorClick);
        m_BtnSenior.onClick.AddListener(OnBtnSeniorClick);
        m_BtnExpert.onClick.AddListener(OnBtnExpertClick);
        m_BtnCustomer.onClick.AddListener(OnBtnCustomerClick);
        m_BtnExist.onClick.AddListener(OnBtnExistClick);
    }

    private void OnBtnJuniorClick()
    {
        GameMode.m_XLen = 9;
        GameMode.m_YLen = 9;
        GameMode.m_MineCount = 10;
        GameMode.m_CurMode = EGameMode.Junior;
        SceneManager.LoadScene("GamePlay", LoadSceneMode.Single);
    }

    private void OnBtnSeniorClick()
    {
        GameMode.m_XLen = 16;
        GameMode.m_YLen = 16;
        GameMode.m_MineCount = 40;
        GameMode.m_CurMode = EGameMode.Senior;
        SceneManager.LoadScene("GamePlay", LoadSceneMode.Single);
    }

    private void OnBtnExpertClick()
    {
        // A width of 16 and a height of 30 give 480 cells, 99 of them mines.
        GameMode.m_XLen = 16;
        GameMode.m_YLen = 30;
        GameMode.m_MineCount = 99;
        GameMode.m_CurMode = EGameMode.Expert;
        SceneManager.LoadScene("GamePlay", LoadSceneMode.Single);
    }

    private void OnBtnCustomerClick()
    {
        // The mode is set here because CustomerPanel writes only the size and the mine count.
        GameMode.m_CurMode = EGameMode.Customer;
        m_CustomerPanel.Show();
    }

    private void OnBtnExistClick()
    {
        m_ExistConfirmPanel.Show();
    }
    #endregion
}
