namespace FendaNo.Web
{
    /// <summary>
    /// Codes of TipoPrestacionOT_MPE (CODTIPOPRESTACION / CODTIPOPRESTACIONPADRE) that PE PrestacionOtrosTramitesController
    /// compares as decimals; codes in no file: the next numbers past the 1 to 34 of EnumTipoPrestacionOT.
    /// </summary>
    public static class TipoPrestacionOTEnum
    {
        public const decimal Consultas = 35;
        public const decimal AlertaEmbargoGALBEDEX = 36;
        public const decimal EmbargoTramiteInterno = 37;
        public const decimal CorreccionDatosGalbedex = 38;
    }
}
