/*
 * Turns one resource reading and its limits into a verdict.
 */
namespace AppView
{
    public interface IResChecker
    {
        VmAppViewState CheckRes(IRes perfData, IResLimit limit);
    }
}
