// Stand-in plumbing (not a Unity type): lets the Unity Test Framework stand-in (stubs/UnityEngine.TestRunner)
// read engine internals such as a yielded WaitForSeconds' duration.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("UnityEngine.TestRunner")]
