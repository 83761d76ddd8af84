/*
 * Describes one document of a prestacion: type key and text, EsObligatorio and EsValido string
 * flags, stored name and Ruta, a decimal Existe, observations and phase name.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionDocumentoPension_TO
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
        /// Not initialised, so it stays null until assigned; check it before iterating.
        /// </summary>
        public List<CriterioDocumento_M_TO> Criterios { get; set; }
    }
}
