/*
 * Stored employer row: string NITEMPLEADOR, name, integer CODSECCIONAL and certifier NIT, matching
 * DtoEmpleadores field for field.
 */
namespace EvbeLio.PP.Modelo.Cetil.Entity
{
    public class CetilEmpleadores_TPP
    {
        public string  NITEMPLEADOR { get; set; }
        public string  NOMBRE { get; set; }
        public int CODSECCIONAL { get; set; }
        public string  NITCERTIFICADORA { get; set; }
    }
}
