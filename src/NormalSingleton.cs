/// <summary>
/// 普通单例: made on first use.
/// </summary>
public class NormalSingleton<T> where T : class, new() {

    private static T _instance;

    public static T Instance {
        get {
            if (_instance == null) {
                _instance = new T();
            }
            return _instance;
        }
    }
}
