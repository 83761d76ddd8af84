/*
 * Display form of a bond benefit that pairs the state, procedure, type and subtype codes with
 * their names. It also carries employee and requester codes with names, fund code and name, filing
 * data, document and substantiation users, certificate, weeks and terms.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionBono_VPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODESTADOPRESTACIONBONO { get; set; }
        public decimal CODTIPOBONO { get; set; }
        public decimal CODSUBTIPOBONO { get; set; }
        public decimal CODTIPOTRAMITEBONO { get; set; }
        public string ESTADOPRESTACIONBONO { get; set; }
        public string TIPOTRAMITEBONO { get; set; }
        public string TIPOBONO { get; set; }
        public string SUBTIPOBONO { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public string CODFONDOPENSION { get; set; }
        public string FONDOPENSION { get; set; }
        public DateTime FECHASOLICITUD { get; set; }
        /// <summary>
        /// FECHARADICADO and CODCERTIFICADO are non-nullable here, unlike in PrestacionBono_MPE, so
        /// assigning from those nullable fields needs an explicit conversion or default.
        /// </summary>
        public DateTime FECHARADICADO { get; set; }
        public string NUMERORADICADO { get; set; }
        public string USUARIODOCUMENTOS { get; set; }
        public string USUARIOSUSTANCIACION { get; set; }
        public decimal CODCERTIFICADO { get; set; }
        public DateTime FECHAENTRADAVIGENCIAENTIDAD { get; set; }
        public decimal? SEMANASBONO { get; set; }
        /// <summary>
        /// TERMINOS is the text paired with the CODTERMINOS code.
        /// </summary>
        public string TERMINOS { get; set; }
        public decimal CODTERMINOS { get; set; }
    }
}
