// Stand-in for the Unity engine (plain): AndroidJavaObject, AndroidJavaClass and AndroidJavaProxy. There is no Java VM:
// a Java class name is answered by the small C# classes in JavaSide.cs, and plain Java objects keep their fields.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        // Instance methods played by the Java side; null for a plain Java bean (getX/isX read the field mX/mIsX).
        internal Func<string, object[], object> methods;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methods != null)
                return As<T>(methods(methodName, args));
            string field = methodName.StartsWith("get") ? "m" + methodName.Substring(3)
                : methodName.StartsWith("is") ? "mIs" + methodName.Substring(2) : null;
            if (field == null)
                throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName);
            fields.TryGetValue(field, out object value);
            return As<T>(value);
        }

        public void Set<T>(string fieldName, T val)
        {
            fields[fieldName] = val;
        }

        public T GetStatic<T>(string fieldName)
        {
            return As<T>(JavaSide.GetStatic(className, fieldName));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            JavaSide.CallStatic(className, methodName, args);
        }

        public void Dispose() { }

        static T As<T>(object value)
        {
            return value == null ? default(T) : (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = new AndroidJavaClass(javaInterface);
        }

        // As Unity does: the Java side calls the C# method of the same name on the proxy.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (MethodInfo m in GetType().GetMethods(flags))
                if (m.Name == methodName && m.GetParameters().Length == args.Length)
                {
                    try { return m.Invoke(this, args) as AndroidJavaObject; }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                }
            throw new Exception("No such proxy method: " + javaInterface.className + "." + methodName);
        }
    }
}
