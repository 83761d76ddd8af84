/*
 * Plain property bag with no logic: every code and order is a decimal, every label a string, and
 * only FECHASOLICITUD and CODESTADOTIEMPOPENSION are nullable.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class FiltroPensionValDocumentos_VPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public string TIPOSOLICITANTE { get; set; }
        public string TIPOPENSION { get; set; }
        public string TIPOTRAMITEPENSION { get; set; }
        public decimal CODESTADOPRESTACIONPENSION { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public string ESTADO { get; set; }
        public string TERMINOS { get; set; }
        public decimal CODTIPOTRAMITEPENSION { get; set; }
        public decimal ORDENTRAMITE { get; set; }
        public string CODCONEXION { get; set; }
        public string USUARIODOCUMENTOS { get; set; }
        /// <summary>
        /// Nullable, unlike the other codes, so a row without a time state holds null instead of
        /// reading as 0.
        /// </summary>
        public decimal? CODESTADOTIEMPOPENSION { get; set; }
    }
}
