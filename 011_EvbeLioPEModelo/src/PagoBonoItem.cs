using System.Collections.Generic;
using Prestacion_MPE = FendaNo.Modelo.PE.Prestacion_MPE;
using PrestacionInfo_MPE = FendaNo.Modelo.PE.PrestacionInfo_MPE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Un bono listo para su pago: el bono, la prestación, su información y, si se pidieron, los bancos
    /// (BonoPensionalBD.SeleccionarPagoBono, PagoBonoPrc, PagoBonoArchivoPrc).
    /// </summary>
    public class PagoBonoItem
    {
        public PrestacionBono_MPE Bono { get; set; }
        public Prestacion_MPE Prestacion { get; set; }
        public PrestacionInfo_MPE PrestacionInfo { get; set; }
        public List<Banco_MPE> BancoLista { get; set; }
    }
}
