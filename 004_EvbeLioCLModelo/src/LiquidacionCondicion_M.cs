using EvbeLio.PE.Modelo;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Modelo que agrupa el objeto de condición de ejecución de novedades.
    /// </summary>
    public class LiquidacionCondicion_M
    {
        /// <summary>
        /// Condición de ejecución de una novedad que contiene un concepto.
        /// </summary>
        public string Consulta { get; set; }

        /// <summary>
        /// Origen de la condición con la que se liquidó el concepto.
        /// </summary>
        public string Origen { get; set; }
    }
}
