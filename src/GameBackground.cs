/*
 * Defines the three period setters each background layer must implement.
 */
using UnityEngine;

public abstract class GameBackground : MonoBehaviour
{
    public abstract void SetBackgroundMorning();
    public abstract void SetBackgroundEvening();
    public abstract void SetBackgroundNight();
}
