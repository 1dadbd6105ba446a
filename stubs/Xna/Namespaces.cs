// Stand-in for XNA Game Studio 3.1 (not the real framework): only the members the game calls.
// The game imports these namespaces with `using` but calls nothing in them.
namespace Microsoft.Xna.Framework.Storage { internal static class NamespacePlaceholder { } }
namespace Microsoft.Xna.Framework.GamerServices { internal static class NamespacePlaceholder { } }
namespace Microsoft.Xna.Framework.Media { internal static class NamespacePlaceholder { } }
namespace Microsoft.Xna.Framework.Net { internal static class NamespacePlaceholder { } }
