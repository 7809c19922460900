/*
 * A hidden quit confirmation: Show displays it, confirm quits the application, and cancel hides it
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExistConfirmPanel : MonoBehaviour
{
    public Button m_BtnConfirm;
    public Button m_BtnCancel;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    #region private
    private void Awake()
    {
        // The panel starts hidden and wires both buttons once, so Show only has to activate it.
        gameObject.SetActive(false);
        m_BtnConfirm.onClick.AddListener(OnBtnConfirmClick);
        m_BtnCancel.onClick.AddListener(OnBtnCancelClick);
    }

    private void OnBtnConfirmClick()
    {
        Application.Quit();
    }

    private void OnBtnCancelClick()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
