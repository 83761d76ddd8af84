/*
 * Describes one document of a prestación: its type, original file name and path, flags held as
 * strings, phase name and list of criteria.
 */
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionDocumentoOT
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public string EsObligatorio { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string EsValido { get; set; }
        public decimal Existe { get; set; }
        public string Observaciones { get; set; }
        public string NombreFase { get; set; }
        /// <summary>
        /// Null unless assigned, because nothing in this class creates the list.
        /// </summary>
        public List<CriterioDocOT_M> Criterios { get; set; }
    }
}
