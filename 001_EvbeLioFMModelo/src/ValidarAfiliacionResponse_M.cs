/*
 * Response with one affiliate, a count of affiliates and a list of recent affiliates.
 */
using System.Collections.Generic;


namespace EvbeLio.FM.Modelo
{
    public class ValidarAfiliacionResponse_M
    {
        public Afiliado_MFM Afiliado { get; set; }
        public int AfiliadosCantidad { get; set; }
        public List<Afiliado_MFM> UltimosAfiliados { get; set; }
    }
}
