// Stand-in for the UnityEditor namespaces the tests import (no editor type is used: one placeholder type each).
namespace UnityEditor { public static class EditorStandIn { } }
namespace UnityEditor.Events { public static class EditorEventsStandIn { } }
namespace UnityEditor.SceneManagement { public static class EditorSceneManagementStandIn { } }
namespace UnityEditor.Experimental.SceneManagement { public static class ExperimentalSceneManagementStandIn { } }
