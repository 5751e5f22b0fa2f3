namespace FormularModul
{
    /// <summary>
    /// Ein benannter Wert, den das Formular beim Druck erhält.
    /// </summary>
    public class FormParam
    {
        public enum SpecialParam
        {
            Copies
        }

        public string Name { get; }
        public object Wert { get; }

        public FormParam(string Name, object Wert)
        {
            this.Name = Name;
            this.Wert = Wert;
        }

        public FormParam(SpecialParam Art, string Name, object Wert) : this(Name, Wert)
        {
        }
    }
}
