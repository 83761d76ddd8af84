/*
 * Groups, per CodPrestacion, an EsCoutaParte string, file name and path fields, a
 * PensionSilencioAdmin_MPE and CuotasPartes_M rows.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class CuotasPartesDet
    {
        public decimal CodPrestacion { get; set; }
        public string EsCoutaParte { get; set; }
        public string CPNomArchivoOriginal { get; set; }
        public string CPNombreArchivo { get; set; }
        public string CPRuta { get; set; }
        public PensionSilencioAdmin_MPE Silencio { get; set; }
        /// <summary>
        /// Lista starts empty, while Silencio stays null until assigned.
        /// </summary>
        public List<CuotasPartes_M> Lista { get; set; } = new List<CuotasPartes_M>();
    }
}
