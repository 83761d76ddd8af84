using System.Collections.Generic;

namespace FendaNo.Modelo.PE.PEParticular
{
    /// <summary>
    /// Detail screens of an appointment (PE NombramientosController DetalleVinculacion and DetalleNombramiento), filled from
    /// NombramientoPrc's Api reads. DatosOrigen is created with the model: the controller fills its two parts.
    /// </summary>
    public class DetalleNombramientoViewmodel
    {
        public Empleado_M DatosBasicos { get; set; }
        public List<DetalleVinculacionFiltroItem> FiltroLista { get; set; }
        public List<DetalleAusenciaFiltroItem> FiltroListaAusencia { get; set; }
        public Vinculacion_M Vinculacion { get; set; }
        public VinculacionDet_M VinculacionDet { get; set; }
        public Ausencia_M Ausencias { get; set; }
        public List<ActoAdministrativo_MH> ActoAdministrativoLista { get; set; }
        public DatosOrigenVinculacion DatosOrigen { get; set; } = new DatosOrigenVinculacion();

        public class DatosOrigenVinculacion
        {
            public Docente_M OrigenVinculacion { get; set; }
            public List<OrigenVinculacionDocumento_M> Documentos { get; set; }
        }
    }
}
