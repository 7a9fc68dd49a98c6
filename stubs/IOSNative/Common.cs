// Stand-in for Stan's Assets' common layer used by IOS Native: SA.Common.Pattern.Singleton<T>
// (finds or makes the one component of its type, kept across scene loads) and
// SA.Common.Models.Result/Error (a result succeeds when it carries no error).
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T s_Instance;

        public static T instance => Instance;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType(typeof(T)) as T;
                    if (s_Instance == null)
                        s_Instance = new GameObject(typeof(T).FullName).AddComponent<T>();
                    DontDestroyOnLoad(s_Instance.gameObject);
                }
                return s_Instance;
            }
        }
    }
}

namespace SA.Common.Models
{
    public class Error
    {
        public Error(int code, string message) { Code = code; Message = message; }
        public int Code { get; }
        public string Message { get; }
    }

    public class Result
    {
        public Result() { }
        public Result(Error error) { Error = error; }
        public Error Error { get; }
        public bool IsSucceeded => Error == null;
    }
}
