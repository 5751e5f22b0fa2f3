namespace Daten
{
    /// <summary>Zeigt den Fortschritt einer längeren Arbeit an.</summary>
    public interface IProgressDialog
    {
        /// <summary>Ein Schritt ohne bekannte Dauer, bis zum Dispose.</summary>
        IProgressIndefinite UseIndefinit(string Text);

        /// <summary>Anzahl gezählte Schritte, bis zum Dispose.</summary>
        IProgressIncrement UseIncrement(int Anzahl, string Objekte, string Tätigkeit);
    }
}
