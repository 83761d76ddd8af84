/*
 * Catalog entry for a conciliation process step, with name, description and sort order.
 */
namespace FendaNo.Modelo.PE
{
    public class ProcesoPasoConciliacion_MPE
    {
        /*PK*/
        public decimal CODPROCEOPASO { get; set; }
        public string PROCESOPASO { get; set; }
        public string DESCRIPCION { get; set; }
        /// <summary>
        /// ORDEN is a string, so plain sorting is lexical and "10" comes before "9".
        /// </summary>
        public string ORDEN { get; set; }

    }
}
