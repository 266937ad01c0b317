/*
 * Singleton that gives other code the rotating plane display and the stage object.
 */
using UnityEngine;

public class AirportMainView : MonoSingleton<AirportMainView>
{
    public AirPortRotate airPortRotate;
    public GameObject stage;
}
