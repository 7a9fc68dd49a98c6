// Placeholders for namespaces that the game only imports and no other stand-in provides:
// Spine.Unity (the Spine runtime), UnityEngine.AI, UnityEngine.Networking,
// UnityEngine.Networking.Types and UnityEditor. A namespace exists in C# only if it holds a
// type, so each holds one internal placeholder, which nothing uses.
namespace Spine.Unity { internal static class Placeholder { } }
namespace UnityEngine.AI { internal static class Placeholder { } }
namespace UnityEngine.Networking { internal static class Placeholder { } }
namespace UnityEngine.Networking.Types { internal static class Placeholder { } }
namespace UnityEditor { internal static class Placeholder { } }
