namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Es el detalle de vacaciones interrumpidas Base de datos
    /// </summary>
    public class VacacionesInterrumpidas_MVICL
    {
        /// <summary>
        /// Número de vinculación
        /// </summary>
        public decimal NUMVINCULACION { get; set; }

        /// <summary>
        /// Proceso de interrupción
        /// </summary>
        public decimal? PROCESOINTERRUPCION { get; set; }

        /// <summary>
        /// Proceso asociado a la vinculación, FK VinculacionDet
        /// </summary>
        public decimal PROCESO { get; set; }

        /// <summary>
        /// Código del mototivo
        /// </summary>
        public decimal? CODVACACIONESMOTIVO { get; set; }

        /// <summary>
        /// Observaciones de la interrupción
        /// </summary>
        public string OBSERVACIONESINTERRUPCION { get; set; }


        /// <summary>
        /// Soporte de la incapacidad médica, invalidez, GALBEDEX
        /// </summary>
        public decimal? CODAUSENCIASUBTIPO { get; set; }
    }
}
