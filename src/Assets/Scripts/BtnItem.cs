/*
 * Drives the visuals of one board cell by switching child objects on and off: a cover, a flag, a
 * mine image and a count label. The cell's state is simply which children are active, so IsOpen
 * and IsMark read the active flags of the cover and the flag. Each pointer click becomes a numeric
 * button code that is handed to the owner's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class BtnItem : MonoBehaviour,IPointerClickHandler
{
    public Button m_BtnItem;
    public Text m_MineCount;
    public Image m_MineImg;
    public Image m_Cover;
    public Image m_Flag;
    public Action<int> m_ClickCallback;

    public void Reset()
    {
        m_MineCount.gameObject.SetActive(false);
        m_MineImg.gameObject.SetActive(false);
        m_Flag.gameObject.SetActive(false);
        m_Cover.gameObject.SetActive(true);
    }

    public void ShowMineCount(int count)
    {
        m_MineCount.text = count.ToString();
        m_MineCount.gameObject.SetActive(true);
        m_Cover.gameObject.SetActive(false);
    }

    public void ShowMine()
    {
        m_MineImg.gameObject.SetActive(true);
        m_Cover.gameObject.SetActive(false);
        m_Flag.gameObject.SetActive(false);
    }

    public void Open()
    {
        m_Cover.gameObject.SetActive(false);
    }

    public bool IsOpen()
    {
        // A cell counts as open whenever its cover is hidden, and ShowMineCount, ShowMine and Open
        // all hide it.
        return !m_Cover.gameObject.activeSelf;
    }

    public bool IsMark()
    {
        return m_Flag.gameObject.activeSelf;
    }

    /// <summary>
    /// Returns the new state: true means a flag was just placed, false means one was removed.
    /// </summary>
    public bool MarkFlag()
    {
        m_Flag.gameObject.SetActive(!m_Flag.gameObject.activeSelf);
        return m_Flag.gameObject.activeSelf;
    }

    #region private
    private void Awake()
    {
        m_MineCount.gameObject.SetActive(false);
        m_MineImg.gameObject.SetActive(false);
        m_Flag.gameObject.SetActive(false);
    }

    private void OnBtnItemClick(int code)
    {
        if (m_ClickCallback != null)
        {
            m_ClickCallback(code);
        }
    }

    /// <summary>
    /// Codes 0, 1 and 2 match the Left, Right and Middle values of Unity's InputButton, so the
    /// owner can cast them straight back.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if(eventData.button == PointerEventData.InputButton.Left)
        {
            OnBtnItemClick(0);
        }
        else if(eventData.button == PointerEventData.InputButton.Right)
        {
            OnBtnItemClick(1);
        }
        else
        {
            OnBtnItemClick(2);
        }
    }
    #endregion
}
