/*
 * Flat employer record with the same four fields as CetilEmpleadores_TPP, in property naming, with
 * Nit where that class has NITEMPLEADOR.
 */
namespace EvbeLio.PP.Modelo.Cetil.Dto
{
    public class DtoEmpleadores
    {
        public string Nit { get; set; }
        public string Nombre { get; set; }
        public int CodSeccional { get; set; }
        public string NitCertificadora { get; set; }
    }
}
