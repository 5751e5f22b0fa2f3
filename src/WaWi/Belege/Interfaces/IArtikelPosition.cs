using WindowsControlLibrary.Base;

namespace WaWi.Belege.Interfaces
{
    /// <summary>
    /// Artikelposition eines Belegs mit angefragtem und bestätigtem Fälligkeitsdatum.
    /// </summary>
    public interface IArtikelPosition
    {
        PositionsTyp PositionsTyp { get; }
        DatumWert FälligkeitsDatum { get; }
        DatumWert FälligkeitsDatumBestätigt { get; }
    }
}
