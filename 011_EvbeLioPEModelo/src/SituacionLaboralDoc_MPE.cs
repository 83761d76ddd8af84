/*
 * Holds an employee's job situation as text and codes, and converts it to SituacionLaboral_MPE.
 * Both classes declare the same 18 properties with the same types. The conversion copies each
 * property into a new object, so the two can be changed separately afterwards.
 */
namespace EvbeLio.PE.Modelo
{
    public class SituacionLaboralDoc_MPE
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
        public decimal CODCIUDAD { get; set; }
        public decimal? CODREGIMENCESANTIASFG { get; set; }
        public string REGIMENCESANTIASFG { get; set; }
        public string REGIMENPENSIONES { get; set; }
        public decimal? CODREGIMENPENSIONES { get; set; }
    }

    public static class SituacionLaboral_MPE_Extensions
    {
        /// <summary>
        /// This is an extension method, and doc is read with no null check, so calling it on a null
        /// reference throws NullReferenceException instead of returning null. Values and immutable
        /// strings are copied, so the result shares no mutable state with doc.
        /// </summary>
        public static SituacionLaboral_MPE ConvertirSituacionLaboralNormal(this SituacionLaboralDoc_MPE doc) {
            return new SituacionLaboral_MPE
            {
                REGIMENCESANTIA = doc.REGIMENCESANTIA,
                REGIMENPENSION = doc.REGIMENPENSION,
                CARGOEMPRESA = doc.CARGOEMPRESA,
                CARGONIVEL = doc.CARGONIVEL,
                DEPENDENCIA = doc.DEPENDENCIA,
                CIUDAD = doc.CIUDAD,
                DEPARTAMENTO = doc.DEPARTAMENTO,
                CODEMPLEADO = doc.CODEMPLEADO,
                CODREGIMENCESANTIA = doc.CODREGIMENCESANTIA,
                CODREGIMENPENSION = doc.CODREGIMENPENSION,
                CODCARGOEMPRESA = doc.CODCARGOEMPRESA,
                CODCARGONIVEL = doc.CODCARGONIVEL,
                CODDEPENDENCIA = doc.CODDEPENDENCIA,
                CODCIUDAD = doc.CODCIUDAD,
                CODREGIMENCESANTIASFG = doc.CODREGIMENCESANTIASFG,
                REGIMENCESANTIASFG = doc.REGIMENCESANTIASFG,
                REGIMENPENSIONES = doc.REGIMENPENSIONES,
                CODREGIMENPENSIONES = doc.CODREGIMENPENSIONES
            };
        }
    }

}
