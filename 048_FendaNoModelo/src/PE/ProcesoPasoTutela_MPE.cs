/*
 * Catalog entry for a tutela process step, with name, description and a decimal sort order.
 */
namespace FendaNo.Modelo.PE
{
    public class ProcesoPasoTutela_MPE
    {
        /*PK*/
        public decimal CODPROCEOPASO { get; set; }
        public string PROCESOPASO { get; set; }
        public string DESCRIPCION { get; set; }
        public decimal ORDEN { get; set; }
    }
}
