/*
 * Pairs a novedad code with a NOVEDAD text value.
 */
namespace FendaNo.Modelo.FM
{
    public class NovedadIXDEDOR_MFM
    {
        public decimal CODNOVEDAD { get; set; }
        public string NOVEDAD { get; set; }
    }
}
