// Stand-in for the Android device: the Java runtime types that the app's Android code names.
// Only what the project's code calls; no JNI behind them.
namespace Java.Lang
{
    public class Object
    {
    }

    /// <summary>A java.lang.String handed back by the phone (Firebase's token).</summary>
    public class String : Object
    {
        private readonly string _value;

        public String(string value) => _value = value;

        public override string ToString() => _value;
    }

    /// <summary>A Java exception: ToString() reads as Java's, "class name: message".</summary>
    public class Exception : System.Exception
    {
        private readonly string _javaClass;

        public Exception(string javaClass, string? message) : base(message) => _javaClass = javaClass;

        public override string ToString() => string.IsNullOrEmpty(Message) ? _javaClass : $"{_javaClass}: {Message}";
    }
}

namespace Java.Util
{
}

namespace Java.Interop
{
}
