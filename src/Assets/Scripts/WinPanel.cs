/*
 * The win dialog. Show fills in the mode name and the finishing time, then checks and saves the
 * best time for each preset in PlayerPrefs. It also stores a callback, which the confirm button
 * runs after hiding the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WinPanel : MonoBehaviour
{
    public Button m_BtnConfirm;
    public Text m_Mode;
    public Text m_Time;
    public Text m_NewLog;
    /// <summary>
    /// Replaced on each Show; GamePlay passes its Reset here.
    /// </summary>
    private Action m_ClickCallback;

    public void Show(int time,Action clickCallback)
    {
        gameObject.SetActive(true);
        m_ClickCallback = clickCallback;
        EGameMode mode = GameMode.m_CurMode;
        string modeStr;
        string timeKey;
        if(mode == EGameMode.Junior)
        {
            modeStr = "初级";
            timeKey = "Junior_Time";
        }
        else if(mode == EGameMode.Senior)
        {
            modeStr = "高级";
            timeKey = "Senior_Time";
        }
        else if(mode == EGameMode.Expert)
        {
            modeStr = "专家";
            timeKey = "Expert_Time";
        }
        else
        {
            modeStr = "自定义";
            timeKey = "Customer_Time";
        }
        m_Mode.text = modeStr;
        m_Time.text = $"{time}秒";
        // Custom boards keep no record, and the new-record label is left as it was.
        if (mode != EGameMode.Customer)
        {
            // With no stored record the default 99999 comes back, so the first win of a preset
            // always counts as a new record and is saved.
            int recordTime = PlayerPrefs.GetInt(timeKey, 99999);
            m_NewLog.gameObject.SetActive(time < recordTime);
            if(time < recordTime)
            {
                PlayerPrefs.SetInt(timeKey, time);
            }
        }
    }

    #region private
    private void Awake()
    {
        gameObject.SetActive(false);
        m_NewLog.gameObject.SetActive(false);
        m_BtnConfirm.onClick.AddListener(OnBtnConfirmClick);

    }

    private void OnBtnConfirmClick()
    {
        gameObject.SetActive(false);
        if (m_ClickCallback != null)
        {
            m_ClickCallback();
        }
    }
    #endregion
}
