/*
 * Toggles Manager's formationClone and the navbarTop object together, off in ReduceDrawCalls and
 * back on in IncreaseDrawCalls, through a static instance set in Awake.
 */
using UnityEngine;

public class TrashCode : MonoBehaviour
{
    public static TrashCode instance;

    public GameObject navbarTop;

    private void Awake()
    {
        instance = this;
    }

    public void ReduceDrawCalls()
    {
        Manager.instance.formationClone.SetActive(false);
        navbarTop.SetActive(false);
    }

    public void IncreaseDrawCalls()
    {
        Manager.instance.formationClone.SetActive(true);
        navbarTop.SetActive(true);
    }
}
