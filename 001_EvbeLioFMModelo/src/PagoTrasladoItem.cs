using System.Collections.Generic;
using Banco_MPE = EvbeLio.PE.Modelo.Banco_MPE;
using Prestacion_MPE = FendaNo.Modelo.PE.Prestacion_MPE;
using PrestacionInfo_MPE = FendaNo.Modelo.PE.PrestacionInfo_MPE;
using PrestacionTraslado_MPE = FendaNo.Modelo.PE.PrestacionTraslado_MPE;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Un traslado listo para su pago: el traslado, la prestación, su información y, si se pidieron, los bancos
    /// (TrasladoAportePrc.SeleccionarPagoTraslado, PagoTrasladoPrc y PagoTrasladoArchivoPrc, que lo leen como Modelo.PagoTrasladoItem).
    /// </summary>
    public class PagoTrasladoItem
    {
        public PrestacionTraslado_MPE Traslado { get; set; }
        public Prestacion_MPE Prestacion { get; set; }
        public PrestacionInfo_MPE PrestacionInfo { get; set; }
        public List<Banco_MPE> BancoLista { get; set; }
    }
}
