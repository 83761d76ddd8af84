/*
 * Row shape for a document attached to a novedad, keyed by CODNOVEDAD and CODTIPODOCUMENTO;
 * NovedadDocumentoPC extends it with a type name, ESEDITABLE, FASE and an optional entity.
 */
namespace FendaNo.Modelo.FM
{
    public class NovedadDocumento_MFM
    {
        public decimal CODNOVEDAD { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        public string ESVALIDO { get; set; }
    }

    public class NovedadDocumentoPC : NovedadDocumento_MFM
    {
        public string TIPODOCUMENTO { get; set; }
        public string ESEDITABLE { get; set; }
        public decimal FASE { get; set; }
        public decimal? CODENTIDAD { get; set; }
    }
}
