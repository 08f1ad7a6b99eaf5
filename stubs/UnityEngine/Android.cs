// Stand-in for the Unity engine (UnityEngine.dll): AndroidJavaClass/AndroidJavaObject with no device: calls do nothing and answer the type's default,
// but a static method of a Java plugin class that has a stand-in (a C# class of the same full name) answers what the stand-in answers.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        public string ClassName { get { return m_ClassName; } }

        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public void CallStatic(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type plugin = a.GetType(m_ClassName);
                System.Reflection.MethodInfo m = plugin == null ? null : plugin.GetMethod(methodName);
                if (m != null) return (ReturnType)m.Invoke(null, args);
            }
            return default(ReturnType);
        }
        public FieldType Get<FieldType>(string fieldName) { return default(FieldType); }
        public void Set<FieldType>(string fieldName, FieldType val) { }
        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
        public void SetStatic<FieldType>(string fieldName, FieldType val) { }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
