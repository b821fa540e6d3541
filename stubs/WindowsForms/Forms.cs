// Stand-in for Windows Forms, which does not load under .NET on Linux: GameController names the
// namespace in a using line and Physics.Platform.Form1 as the type of a field. Nothing calls a
// member of either, so they are names only.
namespace System.Windows.Forms { }

namespace Physics.Platform
{
    public class Form1 { }
}
