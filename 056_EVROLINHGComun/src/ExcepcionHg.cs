using System;

namespace EVROLIN.HG.Comun
{
    /// <summary>
    /// Excepciones propias de HG por tipo. CampoLLave: un campo llave no valido; CL/CompensatorioProcesoUC la
    /// atrapa aparte de las demas. Es ApplicationException, asi UtilHGPrc.EventoCatch muestra su mensaje.
    /// </summary>
    public static class ExcepcionHg
    {
        public class CampoLLave : ApplicationException
        {
        }
    }
}
