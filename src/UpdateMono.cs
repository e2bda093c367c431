using UnityEngine;

/// <summary>
/// Base for scripts that UpdateManager updates instead of Unity: a script registers itself with
/// UpdateManager.AddMono and overrides the passes it needs.
/// </summary>
public class UpdateMono : MonoBehaviour
{
    public virtual void UpdateDo()
    {
    }

    public virtual void FixedUpdateDo()
    {
    }

    public virtual void LateUpdateDo()
    {
    }
}
