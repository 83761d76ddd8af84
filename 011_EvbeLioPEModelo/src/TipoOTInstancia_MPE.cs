/*
 * Same members as TipoInstanciaTutela_MPE, but with no key or validation attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class TipoOTInstancia_MPE
    {

        public decimal CODTIPOINSTANCIA
        { get; set; }

        public string TIPOINSTANCIA
        { get; set; }
    }
}
