// Stand-in: XNA 4.0 namespaces that MonoGame does not carry. The game files only name them in
// using lines, so each is empty here.
namespace Microsoft.Xna.Framework.GamerServices { }
namespace Microsoft.Xna.Framework.Net { }
namespace Microsoft.Xna.Framework.Storage { }
