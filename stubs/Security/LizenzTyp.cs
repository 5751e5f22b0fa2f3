// Stand-in für die Lizenztypen des Lizenzdienstes des Produkts (nur die, nach denen der Code fragt).
namespace Zephir.Security.Basis
{
    public enum LizenzTyp
    {
        FLSTerminALL,
        FlexibelleFertigungsSteuerung
    }
}
