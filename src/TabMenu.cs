/*
 * Shows one tab at a time. Each tab object is expected to have children named "Pane" and "Tab".
 * The selected tab's pane is shown, its button is made non-clickable, and its parent is moved last
 * so it draws on top. Every other tab's pane is hidden and its button re-enabled. Enabling the
 * menu always resets it to _beginTab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TabMenu : TransitionEffects
{
    [SerializeField]
    protected List<GameObject> _tabs;

    [SerializeField]
    protected GameObject _beginTab;

    public virtual void SwitchTabs(GameObject pane)
    {
        for (int i = 0; i < _tabs.Count; i++)
        {
            // A pane that is not in _tabs leaves every pane hidden. A missing "Pane" or "Tab"
            // child makes Find return null and throws.
            if (_tabs[i].Equals(pane))
            {
                pane.transform.parent.SetAsLastSibling();
                pane.transform.Find("Pane").gameObject.SetActive(true);
                pane.transform.Find("Tab").GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            else
            {
                _tabs[i].transform.Find("Pane").gameObject.SetActive(false);
                _tabs[i].transform.Find("Tab").GetComponent<UnityEngine.UI.Button>().interactable = true;
            }
        }
    }

    void OnEnable()
    {
        SwitchTabs(_beginTab);
    }
}
