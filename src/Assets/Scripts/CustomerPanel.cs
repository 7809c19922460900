/*
 * A hidden panel that reads a custom width, height and mine count into GameMode's static fields
 * and then loads the play scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CustomerPanel : MonoBehaviour
{
    public InputField m_IFxLen;
    public InputField m_IFyLen;
    public InputField m_IFmineCount;
    public Button m_BtnConfirm;


    public void Show()
    {
        gameObject.SetActive(true);
    }

    #region private
    private void Awake()
    {
        gameObject.SetActive(false);
        m_BtnConfirm.onClick.AddListener(OnBtnConfirmClick);
    }

    private void OnBtnConfirmClick()
    {
        // int.Parse throws on empty or non-numeric text, so in that case the scene is not loaded.
        GameMode.m_XLen = int.Parse(m_IFxLen.text);
        GameMode.m_YLen = int.Parse(m_IFyLen.text);
        GameMode.m_MineCount = int.Parse(m_IFmineCount.text);
        SceneManager.LoadScene("GamePlay", LoadSceneMode.Single);
    }

    #endregion
}
