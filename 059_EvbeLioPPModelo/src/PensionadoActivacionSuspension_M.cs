using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Pantalla de suspensión, activación y retiro de un pensionado (017 PensionadoActivacionSuspensionPrc.CargarParaEditar
    /// y Gestionar; 055 PensionadoActivacionSuspensionController.Editar). CodAccion: 1 suspende, 2 activa, 3 retira.
    /// Los datos de cada acción empiezan creados: CargarParaEditar los llena sin comprobar null.
    /// </summary>
    public class PensionadoActivacionSuspension_M
    {
        public decimal NumVinculacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal? UltimaNovedadAplicada { get; set; }
        public decimal CodAccion { get; set; }
        public bool TieneCorreo { get; set; }
        public bool ConfirmarRegistro { get; set; }
        public ActivacionSuspensionVinculacion_M ActivacionSuspensionVinculacion { get; set; }
        public List<ActivacionSuspensionVinculacionDet_M> ActivacionSuspensionVinculacionDet { get; set; }
        public PensionadoSuspension_M PensionadoSuspension { get; set; } = new PensionadoSuspension_M();
        public PensionadoActivacion_M PensionadoActivacion { get; set; } = new PensionadoActivacion_M();
        public PensionadoRetiro_M PensionadoRetiro { get; set; } = new PensionadoRetiro_M();
    }
}
