using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Documentos de una vinculación (PensionDocumentoPrc.CargarDocumentoLista): uno por tipo de
    /// documento configurado, exista o no.
    /// </summary>
    public class PensionDocumentosEditar_M
    {
        public decimal NumVinculacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string Usuario { get; set; }
        public bool PuedeGestionar { get; set; }
        public List<PensionDocumento_M> PensionDocumentoLista { get; set; }
    }
}
