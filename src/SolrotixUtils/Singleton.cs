namespace SolrotixUtils
{
    /// <summary>
    /// A plain (non-MonoBehaviour) singleton: the one instance is made with new T() the first time
    /// Instance is read and kept for the rest of the run. Subclasses read it as T.Instance too
    /// (GameData.Instance, MessageCenter.Instance).
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}
