/*
 * Links a document type and string NUMERODOCUMENTO to a CODEMPLEADO, with CODTIPOUSUARIOEXTERNO
 * and CODMOTIVOACCESO codes.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class UsuarioExternoEmpleado_MH
    {
        public decimal CODTIPODOCUMENTO { get; set; }

        public string NUMERODOCUMENTO { get; set; }

        public decimal CODEMPLEADO { get; set; }

        public decimal CODTIPOUSUARIOEXTERNO { get; set; }

        public decimal CODMOTIVOACCESO { get; set; }
    }
}
