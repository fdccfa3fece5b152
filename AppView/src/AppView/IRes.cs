/*
 * Shared shape of one resource reading: a measured value and its verdict.
 */
namespace AppView
{
    public interface IRes
    {
        long Value { get; set; }
        VmAppViewState ResState { get; set; }
    }
}
