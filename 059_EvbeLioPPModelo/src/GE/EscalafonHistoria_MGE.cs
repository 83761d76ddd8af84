/*
 * One rank-history entry for an employee: the grade, the resolution behind it, its origin and the
 * start and end dates. Apart from CODEMPLEADO and FECHACREACION, which are non-nullable, every
 * date and number may be null.
 */
using System;

namespace EvbeLio.GE.Modelo
{
    /// <summary>
    /// Historia de escalafón (grado) de un empleado, tabla ESCALAFONHISTORIA_TGE.
    /// Solo los miembros que usan PPContexto (043) y PortabilidadPrc (017).
    /// </summary>
    public class EscalafonHistoria_MGE
    {
        public decimal CODEMPLEADO { get; set; }
        public string GRADO { get; set; }
        public decimal? CONSECUTIVO { get; set; }
        public decimal? CODENTEEVALUADOR { get; set; }
        public string NUMRESOLUCION { get; set; }
        public DateTime? FECHARESOLUCION { get; set; }
        public decimal? CREDITOSREMANENTES { get; set; }
        public string ORIGEN { get; set; }
        public string DETORIGEN { get; set; }
        public string OBS { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public DateTime FECHACREACION { get; set; }
        /// <summary>
        /// Stores the prior grade code next to GRADO, so the change can be read from this row
        /// alone.
        /// </summary>
        public string CODGRADOANTERIOR { get; set; }
        public DateTime? FECHARADICACION { get; set; }
        public DateTime? FECHACUMPLIOREQUISITOS { get; set; }
        public DateTime? FECHAINICIALRETROACTIVO { get; set; }
    }
}
