/*
 * Declares two plain records. UsuarioExternoEmpleado_MH uses uppercase names and holds four
 * decimal codes and one string; UsuarioExternoEmpleado uses PascalCase names, and its Activo and
 * RetiroConfirmado are strings, not bools.
 */
namespace EvbeLio.HG.Modelo
{
   public class UsuarioExternoEmpleado_MH
    {
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODTIPOUSUARIOEXTERNO { get; set; }
        public decimal CODMOTIVOACCESO { get; set; }
    }

    public class UsuarioExternoEmpleado
    {
        public decimal CodEmpleado { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal CodVinculacionEstado { get; set; }
        public string Activo { get; set; }
        public string RetiroConfirmado { get; set; }
    }


}
