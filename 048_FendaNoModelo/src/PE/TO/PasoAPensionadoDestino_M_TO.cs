/*
 * Groups one destino, its list of detail entries and a base consulta; all three start null despite
 * the null! initializers.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class PasoAPensionadoDestino_M_TO
    {
        public PasoAPensionadoDestino_MPP_TO Destino { get; set; } = null!;
        public List<PasoAPensionadoDestinoDet_MPP_TO> DestinoDetLista { get; set; } = null!;
        public PasoAPensionadoConsulta_MPP_TO ConsultaBase { get; set; } = null!;
    }
}
