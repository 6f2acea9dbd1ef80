// Stand-in for XNA's Microsoft.Xna.Framework.Storage namespace, which MonoGame does not have.
// Six game files have a using of it and use nothing from it, so the namespace is empty.
namespace Microsoft.Xna.Framework.Storage
{
}
