using System;
using System.Data.OleDb;
using Polly;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using EvbeLio.EO.Proceso;
using EvbeLio.GE.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// One column offered for data cleanup, holding the value currently in the system, the value
    /// someone reported and the final result.
    /// </summary>
    [Serializable]
    public class DepuracionColumna
    {
        /// <summary>
        /// Marked serializable, so every property type, including DepuracionColumnaControl, must
        /// also be serializable.
        /// </summary>
        public decimal CodDepuracionColumna { get; set; }
        public string Objeto { get; set; }
        public string Columna { get; set; }
        public string Etiqueta { get; set; }
        // Con esta propiedad se define el tipo de control para seleccionar el valor, desde el control tipo texto, hasta un control para seleccionar un valor del catalogo
        public DepuracionColumnaControl ColumnaControl { get; set; }
        /// <summary>
        /// Only declares whether the column is required; nothing in this class enforces it.
        /// </summary>
        public bool EsObligatoria { get; set; }
        // Se destina para guardar el resultado de la consulta anterior a ser actualizado
        public string ValorActual { get; set; }
        // El resultado reportado por la persona que inicia la depuracion
        public string ValorReportado { get; set; }
        // Si se debe mostrar el valor actual en el sistema
        public bool MostrarActual { get; set; }
        // Se destina para guardar el resultado final de la depuracion
        public string Resultado { get; set; }
    }
}
