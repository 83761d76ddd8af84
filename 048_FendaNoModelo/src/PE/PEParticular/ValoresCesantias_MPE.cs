/*
 * Holds amounts for one CODEMPLEADO, CODENTIDAD and PERIODO: VALORCESANTIAS, VALORINTERESES,
 * VALORPRESTACIONESPAR and VALORPRESTACIONESDEF.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class ValoresCesantias_MPE
    {

        /// <summary>
        /// The only nullable field, so a row may lack a NUMVINCULACION; every amount reads as 0
        /// when unset.
        /// </summary>
        public decimal? NUMVINCULACION { get; set; }

        public decimal CODEMPLEADO { get; set; }

        public decimal CODENTIDAD { get; set; }

        public decimal PERIODO { get; set; }

        public decimal VALORCESANTIAS { get; set; }

        public decimal VALORINTERESES { get; set; }

        public decimal VALORPRESTACIONESPAR { get; set; }

        public decimal VALORPRESTACIONESDEF { get; set; }
    }
}
