/*
 * Modal confirmation dialog showing either accept and cancel buttons or RestartDay and LoadDay
 * buttons. Show activates the dialog and its parent, fills localized text and picks the button
 * set, and callers attach click callbacks with AddListener. Hide deactivates it and removes every
 * listener, so callbacks must be added again for each opening. On Android TV and tvOS, Show gives
 * a button controller focus and Hide returns focus to the menu named by fromWhere.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ConfirmationWindow : MonoBehaviour
{
    public enum ButtonType
    {
        Accept,
        Cancel,
        RestartDay,
        LoadDay
    }

    public Button acceptBtn;
    public Button cancelBtn;

    public Button RestartDay;
    public Button LoadDay;
    public TextMeshProUGUI textfield;

    /// <summary>
    /// Caller tag saved by Show; Hide compares it with "New Game", "Restart Day" and
    /// "mobileOptions", then clears it.
    /// </summary>
    private string fromWhere = string.Empty;


    public void Show(string stringId = "M_CONFIRMATION_WINDOW", bool standartForm = true, string fromWhere = "")
    {
        this.fromWhere = fromWhere;
        transform.parent.gameObject.SetActive(true);
        gameObject.SetActive(true);

        // The text is looked up by id in Strings and passed through two AutoLocalize helpers
        // before display.
        textfield.text = AutoLocalize.RemoveConstantSizesFromString(Strings.GetCodeString(stringId));
        textfield.text = AutoLocalize.SplitToLines(textfield.text, false);

        if (standartForm)
        {
            acceptBtn.gameObject.SetActive(true);
            cancelBtn.gameObject.SetActive(true);

            if(Game.isTvOS || Game.IsAndroidTV)
            {
                cancelBtn.Select();
            }

            // RestartDay and LoadDay are toggled only when both buttons are assigned.
            if (RestartDay != null && LoadDay != null)
            {
                RestartDay.gameObject.SetActive(false);
                LoadDay.gameObject.SetActive(false);
            }

            
        }
        else
        {
            acceptBtn.gameObject.SetActive(false);
            cancelBtn.gameObject.SetActive(false);

            if (RestartDay != null && LoadDay != null)
            {

                RestartDay.gameObject.SetActive(true);
                LoadDay.gameObject.SetActive(true);

                if(Game.isTvOS || Game.IsAndroidTV)
                {
                    RestartDay.Select();
                }
            }
        }
    }

    public void Hide()
    {
        if(Game.isTvOS || Game.IsAndroidTV)
        {
            if(fromWhere == "New Game")
            {
                MainMenu.Instance.ReselectButtons("New Game");

            }else if(fromWhere == "Restart Day")
            {
                // Any exception while finding the top menu's restart button is logged as a
                // warning, so Hide still finishes deactivating the dialog.
                try
                {
                    TopMenu topMe = Menus.Instance.topMenu.GetComponent<TopMenu>();
                    UnityEngine.UI.Button but = topMe.restartText.GetComponentInParent<UnityEngine.UI.Button>();
                    but.Select();
                }
                catch (Exception e)
                {

                    Debug.LogWarning(e.Message);
                }
            }
            else if(fromWhere == "mobileOptions")
            {
                Menus.Instance.optionsMenu.GetComponent<OptionsMenu>().backBtn.Select();

            }
        }

        fromWhere = string.Empty;
        transform.parent.gameObject.SetActive(false);
        RemoveListeners();
        textfield.text = string.Empty;
        gameObject.SetActive(false);
    }

    public void AddListener(ButtonType type, UnityAction callback)
    {
        if (type == ButtonType.Accept)
        {
            acceptBtn.onClick.AddListener(callback);
        }
        else if (type == ButtonType.Cancel)
        {
            cancelBtn.onClick.AddListener(callback);
        }

        else if(type == ButtonType.RestartDay)
        {
            RestartDay.onClick.AddListener(callback);
        }
        else if(type == ButtonType.LoadDay)
        {
            LoadDay.onClick.AddListener(callback);
        }
    }

    /// <summary>
    /// Accept and cancel buttons must be assigned; the other two are cleared only when both exist.
    /// </summary>
    void RemoveListeners()
    {
        acceptBtn.onClick.RemoveAllListeners();
        cancelBtn.onClick.RemoveAllListeners();

        if(RestartDay != null && LoadDay != null)
        {
            RestartDay.onClick.RemoveAllListeners();
            LoadDay.onClick.RemoveAllListeners();
        }
    }
}
