/*
 * Holds an employee's job situation as text and codes, and converts implicitly to
 * FendaNo.Modelo.PE.SituacionLaboral_MIPE. Because the operator is implicit, assigning an instance
 * where a SituacionLaboral_MIPE is expected needs no cast. That assignment builds a new object
 * with all 18 properties copied, and a null source gives null instead of throwing.
 */
namespace EvbeLio.PE.Modelo
{
    public class SituacionLaboral_MPE
    {
        public string REGIMENCESANTIA { get; set; }
        public string REGIMENPENSION { get; set; }
        public string CARGOEMPRESA { get; set; }
        public string CARGONIVEL { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CIUDAD { get; set; }
        public string DEPARTAMENTO { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal? CODREGIMENCESANTIA { get; set; }
        public decimal? CODREGIMENPENSION { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal? CODCARGONIVEL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        /// <summary>
        /// CODCIUDAD is a non-nullable decimal here, unlike the nullable CODCIUDAD of
        /// PrestacionInformacion_MPE, so an unset city reads as 0.
        /// </summary>
        public decimal CODCIUDAD { get; set; }
        public decimal? CODREGIMENCESANTIASFG { get; set; }
        public string REGIMENCESANTIASFG { get; set; }
        public string REGIMENPENSIONES { get; set; }
        public decimal? CODREGIMENPENSIONES { get; set; }

        /// <summary>
        /// La misma situación laboral como la guardan los modelos de FendaNo.Modelo.PE (GestionarFalloViewModel_TO).
        /// </summary>
        public static implicit operator FendaNo.Modelo.PE.SituacionLaboral_MIPE(SituacionLaboral_MPE s) => s == null ? null : new FendaNo.Modelo.PE.SituacionLaboral_MIPE
        {
            REGIMENCESANTIA = s.REGIMENCESANTIA, REGIMENPENSION = s.REGIMENPENSION, CARGOEMPRESA = s.CARGOEMPRESA, CARGONIVEL = s.CARGONIVEL, DEPENDENCIA = s.DEPENDENCIA, CIUDAD = s.CIUDAD, DEPARTAMENTO = s.DEPARTAMENTO, CODEMPLEADO = s.CODEMPLEADO, CODREGIMENCESANTIA = s.CODREGIMENCESANTIA, CODREGIMENPENSION = s.CODREGIMENPENSION, CODCARGOEMPRESA = s.CODCARGOEMPRESA, CODCARGONIVEL = s.CODCARGONIVEL, CODDEPENDENCIA = s.CODDEPENDENCIA, CODCIUDAD = s.CODCIUDAD, CODREGIMENCESANTIASFG = s.CODREGIMENCESANTIASFG, REGIMENCESANTIASFG = s.REGIMENCESANTIASFG, REGIMENPENSIONES = s.REGIMENPENSIONES, CODREGIMENPENSIONES = s.CODREGIMENPENSIONES
        };
    }
}
