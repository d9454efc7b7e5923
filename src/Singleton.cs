using UnityEngine;

/// <summary>
/// Finds or creates one GameObject named after T and keeps it across scene loads. Instance always
/// returns a component that has run Init.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T> {
	static T _instance;	
	
	public bool IsInit = false;
	
	private static GameObject _singletonsGameObjectInstance = null;
	private static GameObject _singletonsGameObject
	{
		get
		{		
			if (_singletonsGameObjectInstance == null)
				_singletonsGameObjectInstance = GameObject.Find(typeof(T).Name);
			
			// A new object is created only when none named after T exists.
			if (_singletonsGameObjectInstance == null)
			{
				// Надо сдесь избавиться от FindObjectOfType, иначе если игрок будет доставать например VolumeManager то такой доступ может быть очень пагубным на мобильниках. 1 раз нужно будет создать GameObject
				_singletonsGameObjectInstance = new GameObject(typeof(T).Name);
			
				DontDestroyOnLoad(_singletonsGameObjectInstance);
			}
			return _singletonsGameObjectInstance;
		}
	}
	
	
	public static T Instance
	{
		get
		{			
			if (_instance == null)
				_instance = _singletonsGameObject.GetComponent<T>();


			if (_instance == null)
			{
				_instance = _singletonsGameObject.AddComponent<T>();
				DontDestroyOnLoad(_instance);
			}
			
			// Init runs once per instance, whether Instance or Awake reaches it first.
			if (!_instance.IsInit)
				_instance.Init();
			
			return _instance;
		}		
	}
	
	/// <summary>
	/// Clearing both static references lets the next Instance call find or recreate the object.
	/// </summary>
	void OnDestroy()
	{
		_singletonsGameObjectInstance = null ;
		_instance = null;
	}

	protected virtual void Awake()
	{
		DontDestroyOnLoad(gameObject);
		if (!this.IsInit)
			Init();
	}

	public virtual void Init()
	{
		IsInit = true;		
	}
}
