// Stand-in für die Zugriffsarten der Rechteverwaltung des Produkts (nur die, nach denen der Code fragt).
namespace Zephir.Security.Basis
{
    public enum RolleAccess
    {
        AccessRead
    }
}
