/*
 * Colors this object's Image once at start, using the GameMaster background color at BGcolorIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetMyBGColor : MonoBehaviour {

    [SerializeField] int BGcolorIndex;

    void Start()
    {
        GetComponent<Image>().color = GameMaster.GM.GetBGColor(BGcolorIndex);
    }
}
