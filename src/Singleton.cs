/// <summary>
/// Creates a single shared T with its parameterless constructor the first time Instance is read.
/// </summary>
public class Singleton<T> where T : class, new()
{
    protected static T _sInstance;

    public static T Instance
    {
        get
        {
            if (_sInstance == null)
            {
                _sInstance = new T();
            }
            return _sInstance;
        }
    }
}
