using UnityEngine;

namespace RALSALIO
{
	/// <summary>
	/// One kept instance of T that survives scene loads: the first one that wakes, else one found
	/// in the scene, else a new object made for it.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType<T> ();
					if (instance == null)
						instance = new GameObject (typeof(T).Name).AddComponent<T> ();
					DontDestroyOnLoad (instance.gameObject);
				}
				return instance;
			}
		}

		protected void Awake ()
		{
			if (instance == null) {
				instance = this as T;
				DontDestroyOnLoad (gameObject);
			}
		}

		protected void OnDestroy ()
		{
			if (instance == this)
				instance = null;
		}
	}
}
