/*
 * Calls Init on TaltetixFacade.Instance in Awake, before any Start runs; OnDestroy does nothing.
 */
using UnityEngine;

public class TaltetixInit : MonoBehaviour {
    void Awake () {
        TaltetixFacade.Instance.Init ();
    }
    void OnDestroy () {

    }

}
