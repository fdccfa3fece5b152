/*
 * The upper and lower bounds that a resource reading is judged against.
 */
namespace AppView
{
    public interface IResLimit
    {
        long HighValue { get; set; }
        long LowValue { get; set; }
    }
}
