using PrestacionInfo_MPE = FendaNo.Modelo.PE.PrestacionInfo_MPE;
using PrestacionTraslado_MPE = FendaNo.Modelo.PE.PrestacionTraslado_MPE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Datos generales de una prestación de traslado (TrasladoRespuestaBD.SeleccionarTrasladoDatosGenerales): el traslado,
    /// su información y los nombres de su tipo y subtipo. Ninguna parte se inicializa, cada una puede ser null.
    /// </summary>
    public class TrasladoDatosGenerales_M
    {
        public PrestacionTraslado_MPE PrestacionTraslado { get; set; }
        public PrestacionInfo_MPE PrestacionInfo { get; set; }
        public string TipoTraslado { get; set; }
        public string SubTipoTraslado { get; set; }
    }
}
