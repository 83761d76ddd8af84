/*
 * Declares three records. UsuarioExterno_M bundles one UsuarioExterno_MH and one
 * UsuarioExternoEmpleado_MH, and both are null until assigned; the other two records are flat.
 */
namespace EvbeLio.HG.Modelo
{
   public class UsuarioExterno_M
    {
        public UsuarioExterno_MH UsuarioExterno { get; set; }
        public UsuarioExternoEmpleado_MH UsuarioExternoEmpleado { get; set; }
    }

    public class UsuarioExternoInfo_M
    {
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string NombreCompleto { get; set; }
        public string Email { get; set; }
    }

    public class MotivoAcceso_TH
    {
        public decimal CODMOTIVOACCESO { get; set; }
        public string MOTIVOACCESO { get; set; }
    }
}
