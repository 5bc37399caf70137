// The compiled Privacy view imports this namespace, as the views of this program did.
namespace MelbeTix.Views
{
}
