using System.Collections.Generic;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Datos de una clonación de liquidación: la liquidación base y los parámetros asignados a su consulta (EvaluadorProPrc.AsignarParametrosClonacion).
    /// </summary>
    public class ContextoClonacion
    {
        public LiquidacionBaseParaClonar_M liquidacionBaseParaClonar;
        public Dictionary<string, object> parametrosAsignados;
    }
}
