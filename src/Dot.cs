/*
 * Forwards a call to the main layer's YellowCircle method.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dot : MonoBehaviour
{
    public void DotYellow() 
    {
        MonoSingleton<UIMgr>.Instance.GetLayer<MainLayer>(Enums.LayerId.LayerMain).YellowCircle();
    }



}
