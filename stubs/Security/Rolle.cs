// Stand-in für die Rollen der Rechteverwaltung des Produkts (nur die, nach denen der Code fragt).
namespace Zephir.Security.Basis
{
    public enum Rolle
    {
        PPS,
        Terminal_PPS
    }
}
