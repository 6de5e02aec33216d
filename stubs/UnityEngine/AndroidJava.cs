// A plain stand-in of Unity's Android Java bridge: the Java classes the game names are not called,
// their calls go to MagicSdkAgent, a plain stand-in of the ad and analytics SDK.
namespace UnityEngine {
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject {
        internal readonly string className;
        readonly object[] args;

        public AndroidJavaObject(string className, params object[] args) {
            this.className = className;
            this.args = args ?? new object[0];
        }

        public void Call(string methodName, params object[] args) {
            MagicSdkAgent.Call(this, methodName, args);
        }

        public void CallStatic(string methodName, params object[] args) {
            MagicSdkAgent.Call(this, methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) {
            object r = MagicSdkAgent.Call(this, methodName, args);
            return r == null ? default(ReturnType) : (ReturnType)r;
        }

        public FieldType GetStatic<FieldType>(string fieldName) {
            return (FieldType)MagicSdkAgent.GetStatic(className, fieldName);
        }

        public override string ToString() {
            return args.Length == 0 ? className : className + "(" + MagicSdkAgent.Join(args) + ")";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) {
        }
    }

    /// <summary>A C# object standing for a Java interface (e.g. an SDK listener).</summary>
    public class AndroidJavaProxy {
        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface) {
            this.javaInterface = new AndroidJavaClass(javaInterface);
        }
    }
}
