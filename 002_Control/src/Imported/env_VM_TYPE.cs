/*
 * Its three members take the values 0, 1 and 2, in declaration order.
 */
namespace Imported
{
    public enum VM_TYPE
    {
        VM_NOTCONNECTED,
        VM_VIP,
        VM_XLS,
    }
}
