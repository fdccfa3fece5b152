/*
 * A resource reading that also carries the total it is measured against.
 */
namespace AppView
{
    public interface IResTotal : IRes
    {
        long Total { get; set; }
    }
}
