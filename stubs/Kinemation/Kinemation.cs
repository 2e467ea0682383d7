// Stands in for the Kinemation package: ShopCarLogic only imports its namespace. An empty namespace
// is not seen from another assembly, so it holds this one unused type.
namespace Kinemation
{
    internal class Package { }
}
