/*
 * Slides an overview panel in over a darkened level and back out again. Enabling it puts the cell
 * grid into a menu state built from the state it had, then opens the panel. Close lightens the
 * level, flies the panel to _outMenuPosition and disables it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OverviewGUI : TransitionEffects {

    bool opening = false, closing = false;
    bool _darken = false, _lighten = false;

    int index = 0;
    [SerializeField]
    private GameObject _buttonParent;
    [SerializeField]
    private Vector2 _inMenuPositions;
    private Vector2 _originPositions;
    [SerializeField]
    private Vector2 _outMenuPosition;

    void OnEnable(){
        CellGrid.Instance.CellGridState = new CellGridStateMenu(CellGrid.Instance, CellGrid.Instance.CellGridState);
        gameObject.SetActive(true);
        StartCoroutine(OpenMenu());

    }

    public void Close()
    {
        StartCoroutine(CloseMenu());
    }
    public IEnumerator OpenMenu()
    {
        CallLevelDarken(0.75f, 0.1f);
        // The fly-in starts only after the darkening part of the transition reports it has
        // finished.
        yield return new WaitUntil(NotBusyDarkening);
        // Local position zero is where the panel sits while open.
        yield return StartCoroutine(FlyIn(transform.localPosition, Vector3.zero, transform, 10f));
        yield return null;
    }

    bool NotBusyDarkening()
    {
        return !BusyDarkeningPart;
    }

    bool NotFlyingIn()
    {
        return !BusyFlyingIn;
    }

    bool NotBusyLightening()
    {
        return !BusyLighteningPart;
    }


    public IEnumerator CloseMenu()
    {
        CallLevelLighten(0f, 4f);
        // The fly-out waits until the lightening part has finished.
        yield return new WaitUntil(NotBusyLightening);
        yield return StartCoroutine(FlyIn(transform.localPosition, _outMenuPosition, transform, 10f));
        // Disabling here means the next enable runs OnEnable again and reopens the panel.
        gameObject.SetActive(false);
        yield return null;
    }
}
