using UnityEngine;

/// <summary>
/// Scene singleton: Instance is the scene's object of type T, looked up again when the one held is
/// destroyed, or a new GameObject with T when the scene has none.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
