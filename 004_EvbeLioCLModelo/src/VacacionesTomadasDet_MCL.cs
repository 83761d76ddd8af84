using System;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Detalle de vacaciones tomadas
    /// </summary>
    public class VacacionesTomadasDet_MCL
    {
        /// <summary>
        /// Número de vinculación
        /// </summary>
        public decimal NUMVINCULACION { get; set; }


        /// <summary>
        /// Proceso de vacaciones
        /// </summary>
        public decimal PROCESO { get; set; }

        /// <summary>
        /// Periodo de labores
        /// </summary>
        public decimal PERIODO { get; set; }

        /// <summary>
        /// Tipo de disfrute
        /// </summary>
        public string TIPODISFRUTE { get; set; }

        /// <summary>
        /// Fecha de inicio del período
        /// </summary>
        public DateTime FECHAINI { get; set; }
        
        /// <summary>
        /// Fecha de finalización del período
        /// </summary>
        public DateTime FECHAFIN { get; set; }

        /// <summary>
        /// Días tomados
        /// </summary>
        public decimal DIAS { get; set; }


    }
}
