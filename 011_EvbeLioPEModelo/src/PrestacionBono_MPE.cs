/*
 * Holds one bond benefit record. It carries state, bond type, subtype and procedure codes,
 * requester, employee, pension fund, bank account, certificate and weeks. It also holds payment
 * status, schedule and response, withdrawal data, and dates for request, status, state, filing,
 * entity start and employee start.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionBono_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODESTADOPRESTACIONBONO { get; set; }
        public decimal CODTIPOBONO { get; set; }
        public decimal CODSUBTIPOBONO { get; set; }
        public decimal CODTIPOTRAMITEBONO { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        /// <summary>
        /// FECHASOLICITUD is non-nullable while the status, state and filing dates are nullable, so
        /// only the request date is required here.
        /// </summary>
        public DateTime? FECHASTATUS { get; set; }
        public DateTime FECHASOLICITUD { get; set; }
        public DateTime? FECHAESTADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public string NUMERORADICADO { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public string FONDOPENSION { get; set; }
        /// <summary>
        /// Both the fund name and its code are strings, unlike the decimal codes used for bank,
        /// employee and requester.
        /// </summary>
        public string CODFONDOPENSION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public string NUMEROCUENTA { get; set; }
        public decimal CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
        /// <summary>
        /// CODCERTIFICADO and SEMANASBONO are nullable here, while PrestacionBono_VPE keeps
        /// CODCERTIFICADO as a plain decimal.
        /// </summary>
        public decimal? CODCERTIFICADO { get; set; }
        public DateTime FECHAENTRADAVIGENCIAENTIDAD { get; set; }
        public decimal? SEMANASBONO { get; set; }
        public DateTime FECHAINICIOEMPLEADO { get; set; }
        public string ESTADOPAGO { get; set; }
        public string CODCRONOGRAMAPAGO { get; set; }
        public string RESPUESTAPAGO { get; set; }
        /// <summary>
        /// A null CODMOTIVODESISTIMIENTO marks no withdrawal reason, distinct from a code of 0.
        /// </summary>
        public decimal? CODMOTIVODESISTIMIENTO { get; set; }
        public string OBSDESISTIMIENTO { get; set; }
    }
}
