/// <summary>
/// Lazily creates one shared T with new T() on first read.
/// </summary>
public abstract class KKSingleton<T> where T: new()
{
	private static T _instance;

	protected KKSingleton()
	{
	}

	public static T Instance
	{
		get
		{
			if(_instance == null) 
			{
				_instance = new T();
			}
			return _instance;
		}
	}
}
