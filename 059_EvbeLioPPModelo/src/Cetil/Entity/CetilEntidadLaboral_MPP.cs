/*
 * Row giving an ENTIDAD name for a NIT, which is decimal here although the DTOs keep NITs as
 * strings.
 */
namespace EvbeLio.PP.Modelo.Cetil.Entity
{
    public class CetilEntidadLaboral_MPP
    {
        public decimal NIT { get; set; }

        public string ENTIDAD { get; set; }

        public decimal CODFONDOPRIVADOHOMOLOGADO { get; set; }
    }
}
