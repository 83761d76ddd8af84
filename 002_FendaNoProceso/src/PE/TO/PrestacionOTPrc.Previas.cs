using System.Collections.Generic;

namespace FendaNo.Proceso.PE.TO
{
    public partial class PrestacionOTPrc
    {
        /// <summary>
        /// Earlier benefits of the claimant that PE PrestacionOtrosTramitesController.ObtenerRadicados looks the chosen one up
        /// in (by CODPRESTACIONECONOMICA and TIPO); no file fills it, so it starts empty.
        /// </summary>
        public List<FendaNo.Modelo.PE.PrestacionPrevias_VPE> ListaPrestacionPrevias { get; set; } = new List<FendaNo.Modelo.PE.PrestacionPrevias_VPE>();
    }
}
