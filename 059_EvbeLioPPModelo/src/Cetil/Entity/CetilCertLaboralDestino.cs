/*
 * Row with its own integer key joining a CODTIPOCERTLABORAL and a CODTIPODESTINOCERT, the key
 * names of CetilTipoCertificacionLaboral_TPP and CetilTipoDestinoCertificacion_TPP.
 */
namespace EvbeLio.PP.Modelo.Cetil.Entity
{
    public class CetilCertLaboralDestino
    {
        public int CODCERTLABORALXDESTINO { get; set; }
        public int CODTIPOCERTLABORAL { get; set; }
        public int CODTIPODESTINOCERT { get; set; }

    }
}
