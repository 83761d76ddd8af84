/*
 * Record for one CODPRESTACION that carries codes and their text labels side by side, such as
 * CODTIPOPENSION with TIPOPENSION and CODTIPOTRAMITEPENSION with TIPOTRAMITEPENSION. Nothing here
 * checks that each pair matches.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionPension_VPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODESTADOPRESTACIONPENSION { get; set; }
        public decimal CODTIPOPENSION { get; set; }
        public decimal? CODSUBTIPOPENSION { get; set; }
        public decimal CODTIPOTRAMITEPENSION { get; set; }
        public string ESTADOPRESTACIONPENSION { get; set; }
        public string TIPOTRAMITEPENSION { get; set; }
        public string TIPOPENSION { get; set; }
        public string SUBTIPOPENSION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string TIPOSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public decimal SEMANASCOTIZADAS { get; set; }
        public string NUMERORADICADO { get; set; }
        public string USUARIODOCUMENTOS { get; set; }
        public decimal? CODCERTIFICACION { get; set; }
        public string USUARIOSUSTANCIACION { get; set; }
        public string TERMINOS { get; set; }
        /// <summary>
        /// ORDENGESTION and ORDENTUTELA are non-nullable decimals, so an unset order reads as 0 and
        /// sorts before any positive order.
        /// </summary>
        public decimal ORDENGESTION { get; set; }
        public string ESSOLICITUDSUSTITUCION { get; set; }
        public decimal ORDENTUTELA { get; set; }
        public string ESTADONOTIFICACION { get; set; }
        public string ACTOFLUJO { get; set; }
        /// <summary>
        /// Nullable here, unlike in PrestacionPension_MPE_TO where the same name is a plain
        /// decimal, so copying from this class into that one needs a null check.
        /// </summary>
        public decimal? CODTIPOSOLICITANTE { get; set; }
    }
}
