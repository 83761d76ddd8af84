/*
 * Plain data holder for one detail record: an int ClaveContabilizacion, eight string fields from
 * CuentaMayor to CentroCoste, and a decimal Valor; nothing here checks or formats the values.
 */
namespace EvbeLio.Rpt.CL
{
    public class RegistroDetalle_M
    {
        #region Atributos
        public int ClaveContabilizacion { get; set; }
        public string CuentaMayor { get; set; }
        public string NoClienteProveedor { get; set; }
        public string NumeroAsignacion { get; set; }
        public string TextoPosicion { get; set; }
        public string NoDocumento { get; set; }
        public string PosicionDocumento { get; set; }
        public string PosicionPresupuestal { get; set; }
        public string CentroCoste { get; set; }
        public decimal Valor { get; set; }
        #endregion
    }
}
