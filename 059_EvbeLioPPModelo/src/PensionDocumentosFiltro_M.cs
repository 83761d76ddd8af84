using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Filtro de la gestión de documentos de pensionados (PensionDocumentoPrc.CargarFiltro y
    /// CargarDocumentoListaExportar): criterios nulos no filtran; FiltroLista trae una fila por
    /// vinculación.
    /// </summary>
    public class PensionDocumentosFiltro_M
    {
        public decimal? CodEmpleado { get; set; }
        public decimal? CodPensionadoTipo { get; set; }
        public decimal? CodPensionTipo { get; set; }
        public decimal? CodTipoDocumento { get; set; }
        public decimal? CodEstado { get; set; }
        public List<PensionDocumentosFiltroItem_M> FiltroLista { get; set; }
    }

    public class PensionDocumentosFiltroItem_M
    {
        public decimal NumVinculacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string NumDocumento { get; set; }
        public string Empleado { get; set; }
        public decimal CodPensionadoTipo { get; set; }
        public decimal CodPensionTipo { get; set; }
        public int DocumentosPendientes { get; set; }
    }
}
