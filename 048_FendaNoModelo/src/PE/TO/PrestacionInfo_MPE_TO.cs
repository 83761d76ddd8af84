/*
 * Snapshot of the employee behind a prestacion: identity, contact, cesantia and pension regimes,
 * employment link, position, dependency, bank account and key dates. Apart from CODPRESTACION,
 * CODEMPLEADO and CODTIPODOCUMENTO, every value-type field is nullable, so a partial record leaves
 * those fields null rather than 0.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionInfo_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        /// <summary>
        /// CODTIPODOCUMENTO is non-nullable, so a missing document type reads as 0.
        /// </summary>
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public DateTime? FECHANACIMIENTO { get; set; }
        public decimal? EDAD { get; set; }
        public string DIRECCION { get; set; }
        public decimal? CODCIUDADRESIDENCIA { get; set; }
        public string EMAIL { get; set; }
        public string TELEFONO { get; set; }
        /// <summary>
        /// Regimes come as separate code and label fields; nothing here derives the label from the
        /// code, so both must be filled.
        /// </summary>
        public decimal? CODREGIMENCESANTIA { get; set; }
        public string REGIMENCESANTIA { get; set; }
        public decimal? CODREGIMENPENSION { get; set; }
        public string REGIMENPENSION { get; set; }
        public decimal? NUMVINCULACION { get; set; }
        public decimal? VINCULACIONDET { get; set; }
        public decimal? CODVINCULACIONTIPO { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string CARGOEMPRESA { get; set; }
        public decimal? CODCARGONIVEL { get; set; }
        public string CARGONIVEL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public decimal? CODCIUDADUBICACIONLABORAL { get; set; }
        /// <summary>
        /// Bank data mixes types: the bank code is a nullable decimal, while the account type and
        /// number are strings.
        /// </summary>
        public decimal? CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
        public string NUMEROCUENTA { get; set; }
        public decimal? CODREGIMENCESANTIASFG { get; set; }
        public string REGIMENCESANTIASFG { get; set; }
        public DateTime? FECHADECESO { get; set; }
        public decimal? CODNIVELCONTRATACION { get; set; }
        public DateTime? FECHAPOSESION { get; set; }
        /// <summary>
        /// CODREGIMENPENSIONBASE is a separate field from CODREGIMENPENSION; the class does not
        /// relate the two.
        /// </summary>
        public decimal? CODREGIMENPENSIONBASE { get; set; }
    }
}
