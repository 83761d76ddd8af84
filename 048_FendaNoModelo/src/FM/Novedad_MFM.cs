namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Data-layer row for a change request. Unlike the view model, FECHASOLICITUD, CODESTADONOVEDAD
    /// and CODSOLICITANTE are non-nullable here, so a null coming from the screen must be given a
    /// value before it is stored.
    /// </summary>
    public class Novedad_MFM
    {
        public decimal? CODAFILIADO_BENEFICIARIO { get; set; }
        public System.DateTime? FECHARETIRO { get; set; }
        public decimal? ESTADO { get; set; }
        public System.DateTime? FECHAINGRESO { get; set; }
        public decimal? CODMOTRETIROESTADO { get; set; }
        public string DESMOTRETIROESTADO { get; set; }
        public string CODEMPLEADOSUSTANCIADOR { get; set; }
        public string TIPODOC { get; set; }
        public string NUMEROID { get; set; }
        public string PRIMERNOMBRE { get; set; }
        public string SEGUNDONOMBRE { get; set; }
        public string PRIMERAPELLIDO { get; set; }
        public string SEGUNDOAPELLIDO { get; set; }
        public char? SEXO { get; set; }
        public decimal? CODPLANTAPJ { get; set; }
        public decimal? CODENTIDADPLANTA { get; set; }
        public string TIPO_COTIZANTE { get; set; }
        public string CLASEAPORTANTE { get; set; }
        public decimal? COD_PAIS { get; set; }
        public decimal? COD_DEPA { get; set; }
        public decimal? COD_CIUDAD { get; set; }
        public decimal? COD_ZONA { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey(nameof(DetalleNovedad_MFM.CODNOVEDAD))]
        public ICollection<DetalleNovedad_MFM> DETALLENOVEDAD_MFM { get; set; }
        public decimal? COD_BARRIO { get; set; }
        public string CADENAUBICACIONES { get; set; }
        public string ZONA { get; set; }
        public string BARRIO { get; set; }
        public string TELEFONO1 { get; set; }
        public string TELEFONO2 { get; set; }
        public decimal? CODETNIA { get; set; }
        public decimal? CODSUBTIPONOVEDAD { get; set; }
        public string DESTIPONOVEDAD { get; set; }
        public string DESESTADONOVEDAD { get; set; }
        public System.DateTime? FECHANOVEDAD { get; set; }
        public string USUARIO { get; set; }
        public string WEBSERVICE { get; set; }
        public decimal? WSCONFIRMACION { get; set; }
        public decimal? CODREGIONAL { get; set; }
        public string EXPEDIENTE { get; set; }
        public string OBSERVACIONES { get; set; }
        public decimal? VIGENCIA { get; set; }
        public string OBSERVACION_FECHA_OBLIGATORIA { get; set; }
        public string RESPUESTAPROCESO { get; set; }
        public string ORIGENMARCAOAFILIACION { get; set; }
        public string VEROPROVENIENTE { get; set; }
        public string VERROESPEJO { get; set; }
        public string TIPOMODALIDAD { get; set; }
        public decimal? CODINSTITUCION { get; set; }
        public decimal? CODNIT { get; set; }
        public decimal? CODOCUPACION { get; set; }
        public decimal? CODPAISNACIMIENTO { get; set; }
        public decimal? CODPAISUBICACION { get; set; }
        public decimal? CODDEPARTAMENTOUBICACION { get; set; }
        public decimal? CODMUNICIPIOUBICACION { get; set; }
        public decimal? CODMUNICIPIONACIMIENTO { get; set; }
        public decimal? CODPAISCORRESPONDENCIA { get; set; }
        public decimal? CODDEPCORRESPONDENCIA { get; set; }
        public decimal? CODMUNICIPIOCORRESPONDENCIA { get; set; }
        public decimal? CODNIVELEDUCATIVO { get; set; }
        public string ESVIVIENTE { get; set; }
        public System.DateTime? FECHABASEARCHIVO { get; set; }
        public decimal? CODLOGRO { get; set; }
        public decimal? CODTIPOIRREGULARIDAD { get; set; }
        public decimal? CODEPS { get; set; }
        public decimal? CODACTIVIDADECONOMICA { get; set; }
        public decimal? CONSECUTIVOCARGUE { get; set; }
        public string ORIGEN { get; set; }
        public string IDENTIFICACIONCOTIZANTE { get; set; }
        public decimal? CODENTIDADPLANTAOLD { get; set; }
        public decimal? CODTIPODOCREFERENCIA { get; set; }
        public string NUMERODOCREFERENCIA { get; set; }
        public decimal? CODPERFILCAJA { get; set; }
        public string PERFILCAJA { get; set; }
        public decimal? CODNIVELEDUCCAJA { get; set; }
        public string NIVELEDUCCAJA { get; set; }
        public decimal? CODTIPOCREDIVIVIENDA { get; set; }
        public string TIPOCREDIVIVIENDA { get; set; }
        public decimal? CODESTRATO { get; set; }
        public string ROLVIVIENDA { get; set; }
        public decimal? CODTIPOVIVIENDA { get; set; }
        public string TIPOVIVIENDA { get; set; }
        public decimal? MOSTRARNOTIFICACION { get; set; }
        public decimal? CODNIVELDOCUMENTO { get; set; }

        public decimal CODNOVEDAD { get; set; }
        public decimal CODTIPONOVEDAD { get; set; }
        public string CAMBIODOCUMENTO { get; set; }
        public decimal? NUEVOCODTIPODOCUMENTO { get; set; }
        public string NUEVONUMERODOCUMENTO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal? CODEMPLEADO { get; set; }
        public decimal? CODTIPODOCUMENTOREF { get; set; }
        public string NUMERODOCUMENTOREF { get; set; }
        public System.DateTime? FECHANACIMIENTO { get; set; }
        public decimal? CODCIUDADNACIMIENTO { get; set; }
        public decimal? CODPARENTESCO { get; set; }
        public string TELEFONO { get; set; }
        public string CELULAR { get; set; }
        public string DIRECCION { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public decimal? CODCIUDADRESIDENCIA { get; set; }
        public string EMAIL { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public decimal? CODESTADOCIVIL { get; set; }
        public string CODSEXO { get; set; }
        public decimal? CODTIPODISCAPACIDAD { get; set; }
        public decimal? CODGRADODISCAPACIDAD { get; set; }
        public decimal CODESTADONOVEDAD { get; set; }
        public System.DateTime FECHASOLICITUD { get; set; }
        public decimal CODESTADOTRAMITE { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public string FALLOJUDICIAL { get; set; }
        public System.DateTime? FECHAESTADO { get; set; }
        public string RESPUESTAHOSVITAL { get; set; }
        public string SOLICITANTE { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public string NUMEROFALLO { get; set; }
        public System.DateTime? FECHAFALLO { get; set; }
        public decimal? CODTERCERO { get; set; }
        /// <summary>
        /// Decimal code here, while the view model's CODTIPOAFILIACION is a string, so the two need
        /// a conversion.
        /// </summary>
        public decimal? CODTIPOAFILIADO { get; set; }
        public decimal? CODMOTIVO { get; set; }
        public string MOTIVODESCRIPCION { get; set; }
        public System.DateTime? FECHARESPUESTA { get; set; }
        public System.DateTime? FECHAINICIAL { get; set; }
        public System.DateTime? FECHAFINAL { get; set; }
        public decimal? CODTIPOFALLO { get; set; }
        /// <summary>
        /// Text here but bool in NovedadBeneficiarioViewModel.
        /// </summary>
        public string ESCERTIFICADODISCAPACIDAD { get; set; }
        public System.DateTime? FECHAEFECTIVARETIRO { get; set; }
        public decimal? CODMOTIVORETIROBENEFICIARIO { get; set; }
        public decimal? CODMOTIVODEVOLUCION { get; set; }
        public string MOTIVODEVOLUCIONDESCRIPCION { get; set; }
        public System.DateTime? FECHAINIPROTECCIONLAB { get; set; }
        public System.DateTime? FECHAFINPROTECCIONLAB { get; set; }
        /// <summary>
        /// Non-nullable, so an unset requester reads as 0 rather than null.
        /// </summary>
        public decimal CODSOLICITANTE { get; set; }
        public decimal ORDENPRIORIDAD { get; set; }
        public decimal? NUEVOCODTIPOAFILIADO { get; set; }
        public decimal? NUMVINCULACION { get; set; }
        public decimal? VINCULACIONDET { get; set; }
        public System.DateTime? FECHAAFILIACION { get; set; }
        public System.DateTime? FECHADESAFILIACION { get; set; }
    }
}
