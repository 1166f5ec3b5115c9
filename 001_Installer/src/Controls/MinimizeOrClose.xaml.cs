/*
 * Names window-corner button actions; Minimize holds one member, value zero.
 */
namespace Installer.Controls
{
    public enum MinimizeOrClose
    {
        None,
        Minimize,
        Close,
        Config,
    }

    public enum Minimize
    {
        Minimize,
    }
}
