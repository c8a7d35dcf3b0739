// The servo library's files name this namespace; none of its types is used.
namespace CommonClasses
{
}
