/*
 * Groups one destino, one detail entry and two PasoAPensionadoConsulta_MPP_TO references, the
 * consulta and the base, each null until set.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PasoAPensionado_M_TO
    {
        public PasoAPensionadoDestino_MPP_TO PasoAPensionadoDestino { get; set; } = null!;
        public PasoAPensionadoDestinoDet_MPP_TO PasoAPensionadoDestinoDet { get; set; } = null!;
        public PasoAPensionadoConsulta_MPP_TO PasoAPensionadoConsulta { get; set; } = null!;
        public PasoAPensionadoConsulta_MPP_TO ConsultaBase { get; set; } = null!;
    }
}
