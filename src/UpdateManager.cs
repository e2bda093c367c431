using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs UpdateDo, FixedUpdateDo and LateUpdateDo of every registered mono from its own Update,
/// FixedUpdate and LateUpdate. Each pass runs over a copy, so a mono may add or remove monos during
/// it; destroyed monos are dropped and monos on inactive objects are skipped.
/// </summary>
public class UpdateManager : SingletonMono<UpdateManager>
{
    private List<UpdateMono> UpdateMonos = new List<UpdateMono>();

    public void AddMono(UpdateMono updateMono)
    {
        if (!UpdateMonos.Contains(updateMono))
        {
            UpdateMonos.Add(updateMono);
        }
    }

    public void RemoveMono(UpdateMono updateMono)
    {
        UpdateMonos.Remove(updateMono);
    }

    private void Update()
    {
        foreach (UpdateMono updateMono in Pass())
        {
            updateMono.UpdateDo();
        }
    }

    private void FixedUpdate()
    {
        foreach (UpdateMono updateMono in Pass())
        {
            updateMono.FixedUpdateDo();
        }
    }

    private void LateUpdate()
    {
        foreach (UpdateMono updateMono in Pass())
        {
            updateMono.LateUpdateDo();
        }
    }

    private List<UpdateMono> Pass()
    {
        UpdateMonos.RemoveAll(updateMono => updateMono == null);
        return UpdateMonos.FindAll(updateMono => updateMono.isActiveAndEnabled);
    }
}
