// Stand-in for CustomFunc.UI (an in-house UI helper): InfoBar imports GoJUISequencer statically and uses none of it.
namespace CustomFunc.UI
{
    // Must stay empty: anything declared here would be imported into InfoBar by `using static` and could clash.
    public static class GoJUISequencer
    {
    }
}
