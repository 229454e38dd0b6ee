/*
 * Toggles between two inspector-set objects: SwapMaterial shows StoneEmp and hides SnowEmp,
 * ResetMaterial does the reverse.
 */
using UnityEngine;

public class MaterialSwap: MonoBehaviour
{
    public GameObject SnowEmp;
    public GameObject StoneEmp;

    public void SwapMaterial()
    {
        SnowEmp.SetActive(false);
        StoneEmp.SetActive(true);

    }

    public void ResetMaterial()
    {
        SnowEmp.SetActive(true);
        StoneEmp.SetActive(false);
    }


}
