/*
 * Relays the shoot-peak and shoot-finish animation events to the linked CannonLogic.
 */
using UnityEngine;

public class CannonAnimReceiver : MonoBehaviour {
    public CannonLogic Logic;
    

    public void ShootPeak()
    {
        Logic.ShootPeak();
    }

    public void ShootFinish()
    {
        Logic.ShootFinish();
    }

}
