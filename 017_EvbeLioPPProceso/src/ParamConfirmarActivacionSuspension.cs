using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Parámetros del proceso "CAS" (confirmación de activaciones y suspensiones) que PensionadoActivacionSuspensionPrc.Confirmar
    /// serializa en XML y su Inicializar lee: cada elemento es "numVinculacion,codNovedad".
    /// </summary>
    public class ParamConfirmarActivacionSuspension
    {
        public List<String> Lista { get; set; }
    }
}
