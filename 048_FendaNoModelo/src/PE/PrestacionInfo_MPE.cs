/*
 * Gathers an employee's data for one benefit. It covers split name parts, identity document, birth
 * date and age, contact details, severance and pension regimes, employment link, position, level,
 * unit, work city, bank account, RNEC lookup result, death date and hiring level. Most fields are
 * nullable, so missing data stays null.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    //PrestacionInfo_MPE
    public class PrestacionInfo_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        /// <summary>
        /// Names come in four parts here, while PrestacionInformacion_MPE carries them as NOMBRES
        /// and APELLIDOS.
        /// </summary>
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public DateTime? FECHANACIMIENTO { get; set; }
        /// <summary>
        /// EDAD is kept next to FECHANACIMIENTO. Nothing in this class computes one from the other,
        /// so the two can disagree.
        /// </summary>
        public decimal? EDAD { get; set; }
        public string DIRECCION { get; set; }
        public decimal? CODCIUDADRESIDENCIA { get; set; }
        public string EMAIL { get; set; }
        public string TELEFONO { get; set; }
        public decimal? CODREGIMENCESANTIA { get; set; }
        public string REGIMENCESANTIA { get; set; }
        public decimal? CODREGIMENPENSION { get; set; }
        public string REGIMENPENSION { get; set; }
        /// <summary>
        /// NUMVINCULACION, VINCULACIONDET and CODVINCULACIONTIPO are all nullable.
        /// </summary>
        public decimal? NUMVINCULACION { get; set; }
        public decimal? VINCULACIONDET { get; set; }
        public decimal? CODVINCULACIONTIPO { get; set; }
        /// <summary>
        /// Position and unit codes are strings, while the level code beside them is a nullable
        /// decimal.
        /// </summary>
        public string CODCARGOEMPRESA { get; set; }
        public string CARGOEMPRESA { get; set; }
        public decimal? CODCARGONIVEL { get; set; }
        public string CARGONIVEL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public decimal? CODCIUDADUBICACIONLABORAL { get; set; }
        /// <summary>
        /// CODBANCO is nullable here, while PrestacionBono_MPE declares it as a plain decimal.
        /// </summary>
        public decimal? CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
        public string NUMEROCUENTA { get; set; }
        public DateTime? FECHAPOSESION { get; set; }

        /// <summary>
        /// Campo con el resultado de la consulta al RNEC
        /// </summary>
        public string CONSULTA_RNEC { get; set; }

        /// <summary>
        /// Campo delcodigo de estado RNEC
        /// </summary>
        public decimal? CODESTADODOC_RNEC { get; set; }

        /// <summary>
        /// Campo con la fecha de la consulta de RNEC
        /// </summary>
        public DateTime? FECHA_RNEC { get; set; }
        /// <summary>
        /// Campo codregimencesantiasfg
        /// </summary>
        public decimal? CODREGIMENCESANTIASFG { get; set; }
        /// <summary>
        /// Campo fechadeceso
        /// </summary>
        public DateTime? FECHADECESO { get; set; }
        /// <summary>
        /// Campo regimencesantiasfg
        /// </summary>
        public string REGIMENCESANTIASFG { get; set; }
        /// <summary>
        /// Campo codregimenpensionbase
        /// </summary>
        public decimal? CODREGIMENPENSIONBASE { get; set; }
        /// <summary>
        /// codnivelcontratacion
        /// </summary>
        public decimal? CODNIVELCONTRATACION { get; set; }
    }
}
