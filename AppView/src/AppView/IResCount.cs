/*
 * A resource reading that also carries an item count, shown as vCPUs.
 */
namespace AppView
{
    public interface IResCount : IRes
    {
        long ItemCount { get; set; }
    }
}
