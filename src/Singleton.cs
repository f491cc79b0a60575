namespace proBrain2048
{
    /// <summary>
    /// One instance a type, made on first use; the managers derive from it so that X.Instance works.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T m_instance;
        public static T Instance { get { if (m_instance == null) m_instance = new T(); return m_instance; } }
    }
}
