// Stands in for UnityEngine.AndroidJavaObject and AndroidJavaClass.
// There is no device: calls do nothing and return defaults (an empty object where an object is asked for, so call chains hold).
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Nothing<T>();
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => Nothing<T>();
        public T GetStatic<T>(string fieldName) => Nothing<T>();
        public void Dispose() { }

        static T Nothing<T>() =>
            typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default(T);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
