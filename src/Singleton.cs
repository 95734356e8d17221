using UnityEngine;

/// <summary>
/// One instance a scene. The instance is looked up on first use, so it is there before any
/// Awake asks for it.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static MonoBehaviour instance;

    protected static MonoBehaviour mInstance
    {
        get
        {
            if (instance == null)
            {
                instance = (MonoBehaviour)FindObjectOfType(typeof(T));
            }

            return instance;
        }

        set
        {
            instance = value;
        }
    }
}
