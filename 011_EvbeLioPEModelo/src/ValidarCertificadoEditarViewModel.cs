using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Edición de la validación del certificado: empleado y su historia laboral consolidada en la entidad.
    /// </summary>
    public class ValidarCertificadoEditarViewModel
    {
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public List<EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP> HistoriaLabConsolidada { get; set; }
    }
}
