/// <summary>
/// Lazily created single instance of T, made on the first GetInstance call. Derived classes can be
/// reached through their own name, e.g. CDralaviaLocaManager.GetInstance().
/// </summary>
public class CSingleton<T> where T : class, new()
{
	private static T s_Instance;

	public static T GetInstance()
	{
		// If the constructor throws, nothing is stored and the next call tries again.
		if (s_Instance == null)
			s_Instance = new T();
		return s_Instance;
	}
}
