// Stand-in for Boo.Lang.Runtime (not served by NuGet): the one runtime service the HUD calls.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(object lhs, object rhs) => string.Concat(lhs, rhs);
    }
}
