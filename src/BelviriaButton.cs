/*
 * Wraps a UI Button so that clicks go through one stored callback. SetCallback saves the action
 * and rewires the button's onClick to OnClick, which runs that action when it is set. Show and
 * Hide switch the GameObject and the button's interactable flag together.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaButton : BelviriaMonoBehaviour
{
    public TextMeshProUGUI text;    
    public Button coreBtn;
    
    protected Action callback;

    public void Hide()
    {
        SetDisabled();

        gameObject.SetActive(false);
    }
    public void Show()
    {
        gameObject.SetActive(true);

        SetEnabled();
    }
    public void SetText(string text)
    {
        this.text.text = text;
    }
    public void SetDisabled()
    {
        if (coreBtn != null)
        {
            coreBtn.interactable = false;
        }
    }
    public void SetEnabled()
    {
        if (coreBtn != null)
        {
            coreBtn.interactable = true;
        }
    }
    public void SetCallback(Action callback)
    {
        this.callback = callback;

        if (coreBtn != null)
        {
            // Clearing the listeners first means repeated SetCallback calls never stack handlers,
            // so only the latest callback runs.
            coreBtn.onClick.RemoveAllListeners();
            coreBtn.onClick.AddListener(() =>
            {
                OnClick();
            });
        }
    }
    public virtual void OnClick()
    {
        if (callback != null)
        {
            callback();
        }
    }
    public virtual void Selected()
    {
        
    }
    public virtual void Deselected()
    {
        
    }
    public void Pressed()
    {
        
    }
}
