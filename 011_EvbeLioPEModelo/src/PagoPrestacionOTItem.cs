using System.Collections.Generic;
using PrestacionInfo_MPE = FendaNo.Modelo.PE.PrestacionInfo_MPE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Una prestación de otros trámites lista para su pago: la prestación, su información, sus beneficiarios y,
    /// si se pidieron, los bancos (PrestacionOTBD.SeleccionarPagoOT, PrestacionOTPrc.GestionarPagoOT, PagoOTPrc).
    /// </summary>
    public class PagoPrestacionOTItem
    {
        public PrestacionOT_VPE PrestacionOT_VPE { get; set; }
        public PrestacionInfo_MPE PrestacionInfo_MPE { get; set; }
        public List<PrestacionOTBeneficiario> BeneficiarioLista { get; set; }
        public List<Banco_MPE> BancoLista { get; set; }
    }
}
