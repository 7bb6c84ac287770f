/*
 * Colors this object's Image once at start from the linked MainMenu's BG_Colors entry at
 * BGcolorIndex. The index must be within that array.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetMyBGColorMM : MonoBehaviour {

    [SerializeField] MainMenu linkToMain;

    [SerializeField] int BGcolorIndex;

    private void Start()
    {
        GetComponent<Image>().color = linkToMain.BG_Colors[BGcolorIndex];
    }

    private void Update()
    {

    }
}
