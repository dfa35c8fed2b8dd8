/*
 * Exposes the generated Android resource constants under this app's namespace.
 */
namespace VellaTro.Android
{
    public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
    {

    }
}
