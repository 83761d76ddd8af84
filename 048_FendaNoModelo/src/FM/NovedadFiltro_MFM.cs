/*
 * Flat row for a novedad search result that carries codes next to their display text (ENTIDAD,
 * PARENTESCO, ESTADONOVEDAD, TIPONOVEDAD, TIPOSOLICITANTE, ESTADOTRAMITE), so a list can show both
 * from one record.
 */
namespace FendaNo.Modelo.FM
{
    public class NovedadFiltro_MFM
    {
        public decimal CODNOVEDAD { get; set; }
        public decimal CODTIPONOVEDAD { get; set; }
        /// <summary>
        /// CODTIPODOCUMENTO is nullable while CODTIPODOCUMENTOREF is not, so a missing referenced
        /// type reads as 0 but a missing own type reads as null.
        /// </summary>
        public decimal? CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public decimal CODTIPODOCUMENTOREF { get; set; }
        public string NUMERODOCUMENTOREF { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal? CODEMPLEADO { get; set; }
        public string ENTIDAD { get; set; }
        public System.DateTime? FECHANACIMIENTO { get; set; }
        public decimal? CODPARENTESCO { get; set; }
        public string PARENTESCO { get; set; }
        public string TELEFONO { get; set; }
        public string CELULAR { get; set; }
        public string DIRECCION { get; set; }
        public string EMAIL { get; set; }
        public string NOMBREPERSONA { get; set; }
        public decimal CODESTADONOVEDAD { get; set; }
        public string SOLICITANTE { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string ESTADONOVEDAD { get; set; }
        public string TIPONOVEDAD { get; set; }
        /// <summary>
        /// FECHASOLICITUD is non-nullable, unlike FECHARESPUESTA, so every row has a request date,
        /// DateTime.MinValue if unset.
        /// </summary>
        public System.DateTime FECHASOLICITUD { get; set; }
        public decimal CODESTADOTRAMITE { get; set; }
        public string ESTADOTRAMITE { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public string TIPOSOLICITANTE { get; set; }
        public string FALLOJUDICIAL { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string NUEVONUMERODOCUMENTO { get; set; }
        public System.DateTime? FECHARESPUESTA { get; set; }
        public decimal? CODTIPOAFILIADO { get; set; }
        /// <summary>
        /// ORDENPRIORIDAD is a plain number, and no ordering by it happens in this class.
        /// </summary>
        public decimal ORDENPRIORIDAD { get; set; }
        public decimal? NUEVOCODTIPOAFILIADO { get; set; }
    }
}
