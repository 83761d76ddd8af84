/*
 * Catalog entry for a ruling process step, with name, description and sort order.
 */
namespace FendaNo.Modelo.PE
{
    public class ProcesoPasoFallo_MPE
    {
        /*PK*/
        public decimal CODPROCEOPASO { get; set; }
        public string PROCESOPASO { get; set; }
        public string DESCRIPCION { get; set; }
        /// <summary>
        /// Sorting this string ORDEN directly puts "10" ahead of "2".
        /// </summary>
        public string ORDEN { get; set; }
    }
}
