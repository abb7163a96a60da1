using UnityEngine;

/// <summary>
/// MonoBehaviour base with one shared instance: Instance finds the component in the scene, or
/// else creates a GameObject that holds it.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			// A destroyed instance compares equal to null, so a new scene finds or makes its own.
			if (_instance == null)
			{
				_instance = (T)FindObjectOfType(typeof(T));

				if (_instance == null)
				{
					GameObject singleton = new GameObject();
					// AddComponent runs Awake before it returns; a read of Instance from there
					// finds the component being woken through FindObjectOfType.
					_instance = singleton.AddComponent<T>();
					singleton.name = "(singleton) " + typeof(T).ToString();
				}
			}
			return _instance;
		}
	}
}
