using System.Collections.Generic;
using FendaNo.Modelo.PE;
using InformacionBancariaSolicitud_MPE = FendaNo.Modelo.PE.PEParticular.InformacionBancariaSolicitud_MPE;
using UsuarioExterno_MPE = FendaNo.Modelo.PE.TO.UsuarioExterno_MPE_TO;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Prestación económica de un cronograma de pago, con su información de prestación, su cuenta bancaria, sus
    /// beneficiarios, el solicitante externo y, si se pidieron, los bancos (PrestacionEconomicaBD.SeleccionarPagoPrestacion;
    /// PagoPrestacionPrc, PagoPrestacionArchivoPrc, ConsultarPagoPrestacionPrc).
    /// </summary>
    public class PagoPrestacionItem
    {
        public PrestacionEconomica_MPE PrestacionEconomica_MPE { get; set; }
        public EvbeLio.PE.Modelo.PrestacionInformacion_MPE PrestacionInformacion_MPE { get; set; }
        public InformacionBancariaSolicitud_MPE InformacionBancariaSolicitud_MPE { get; set; }
        public List<EvbeLio.PE.Modelo.BeneficiarioEducacion> BeneficiarioEducacionLista { get; set; }
        public UsuarioExterno_MPE UsuarioExterno_MPE { get; set; }
        public List<EvbeLio.PE.Modelo.Banco_MPE> BancoLista { get; set; }
    }
}
