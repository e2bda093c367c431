// Stand-in for Firebase analytics: the dependency check answers Available, and each user property and
// event is printed instead of being sent.
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther,
    }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly string value;

        /// <summary>
        /// Only a string value is taken here; Firebase's Parameter also has constructors for long
        /// and double values.
        /// </summary>
        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        public static void SetUserProperty(string name, string property) =>
            Engine.Print("[analytics] user property " + name + " = " + property);

        public static void LogEvent(string name, params Parameter[] parameters) =>
            Engine.Print("[analytics] event " + name + " {" + string.Join(", ", parameters.Select(p => p.name + "=" + p.value)) + "}");
    }
}
