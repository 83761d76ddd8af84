using System.Collections.Generic;
using AuxilioBeneficiario_MPE = FendaNo.Modelo.PE.AuxilioBeneficiario_MPE;
using Prestacion_MPE = FendaNo.Modelo.PE.Prestacion_MPE;
using PrestacionInfo_MPE = FendaNo.Modelo.PE.PrestacionInfo_MPE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Un auxilio listo para su pago: la prestación, el auxilio, su información, sus beneficiarios y, si se pidieron,
    /// los bancos (AuxiliosBD.SeleccionarPagoAuxilio, AuxiliosPrc.GestionarPagoAuxilio, CronogramaAuxilioService, PagoAuxiliosPrc).
    /// </summary>
    public class PagoAuxilioItem
    {
        public Prestacion_MPE Prestacion { get; set; }
        public Auxilio_MPE Auxilio { get; set; }
        public PrestacionInfo_MPE PrestacionInfo { get; set; }
        public List<AuxilioBeneficiario_MPE> AuxilioBeneficiario { get; set; }
        public List<Banco_MPE> BancoLista { get; set; }
    }
}
