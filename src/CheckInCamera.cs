/*
 * Plays the armature's animation while its renderer is visible to any camera and stops it once no
 * camera renders it.
 */
using DragonBones;
using UnityEngine;

public class CheckInCamera : UpdateMono
{
    [SerializeField]
    private UnityArmatureComponent UnityArmatureComponent;

    private void Start()
    {
        
    }

    private void OnBecameVisible()
    {
        UnityArmatureComponent.animation.Play(null, -1);
    }

    void OnBecameInvisible()
    {
        UnityArmatureComponent.animation.Stop(null);
    }
}
