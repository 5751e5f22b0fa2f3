namespace WindowsControlLibrary.Misc
{
    /// <summary>Vorsatz eines Barcodes: sagt, wofür die folgende ID steht.</summary>
    public enum BarcodeEnum
    {
        PPS_Arbeitsgang = 20,
        PPS_FEAuftragLohn = 21
    }
}
