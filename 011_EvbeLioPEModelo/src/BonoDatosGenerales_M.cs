using PrestacionInfo_MPE = FendaNo.Modelo.PE.PrestacionInfo_MPE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Datos generales de una prestación de bono (BonoRespuestaBD.SeleccionarBonoDatosGenerales): el bono, su
    /// información y los nombres de su tipo y subtipo. Ninguna parte se inicializa, cada una puede ser null.
    /// </summary>
    public class BonoDatosGenerales_M
    {
        public PrestacionBono_MPE PrestacionBono { get; set; }
        public PrestacionInfo_MPE PrestacionInfo { get; set; }
        public string TipoBono { get; set; }
        public string SubTipoBono { get; set; }
    }
}
