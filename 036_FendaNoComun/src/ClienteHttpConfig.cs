/*
 * Groups the settings for outbound HTTP calls: a retry configuration, client credentials, and, per
 * remote API, base addresses plus the relative paths of its operations. The class has only
 * settable properties and no logic. Nothing here checks that a value is present or joins a base
 * address to a path, and each property stays null until something assigns it.
 */
namespace FendaNo.Comun
{
    public class ClienteHttpConfig
    {
        /// <summary>
        /// Nested PollyConfig with retry count, wait seconds and a policy slot;
        /// PollyConfig.ObtenerPoliticaReintentos can build such a policy from the two numbers.
        /// </summary>
        public PollyConfig PollyConfig { get; set; }
        /// <summary>
        /// AppId and SecretId pair, kept as plain strings in CredencialesHosvital.
        /// </summary>
        public CredencialesHosvital HosvitalCredenciales { get; set; }

        public string HosvitalUrlLogin { get; set; }
        public string HosvitalUrl { get; set; }
        public string HosvitalUriLogin { get; set; }
        public string HosvitalUriAfiliacionMasiva { get; set; }
        public string HosvitalUriBeneficiarioNovedad { get; set; }
        public string HosvitalUriRetiroReintegro { get; set; }
        public string HosvitalUriTrasladoIPS { get; set; }
        public string HosvitalUriCambioBeneficiario { get; set; }
        public string HosvitalUriCambioTipoAfiliacion { get; set; }

        /// <summary>
        /// ApiDorlenexUrl is the only Dorlenex base address in this class. The ApiGALBEDEX and
        /// UriConsultaPrestacion members have no base-address property of their own here.
        /// </summary>
        public string ApiDorlenexUrl { get; set; }
        public string ApiDorlenexUriCargarFiltroExpediente { get; set; }
        public string ApiDorlenexUriCargarTotalFiltroExpediente { get; set; }
        public string ApiDorlenexUriCargarExpediente { get; set; }
        public string ApiDorlenexUriSeleccionar { get; set; }
        public string ApiDorlenexUriEditarRespuesta { get; set; }
        public string ApiDorlenexUriLogin { get; set; }
        public string ApiDorlenexUriBuscarLista { get; set; }
        public string ApiDorlenexUriBuscarDescripcion { get; set; }

        public string ApiDorlenexUriSeleccionarEncabezado { get; set; }
        public string ApiDorlenexUriCargarDocumento { get; set; }
        public string ApiDorlenexUriCargarDocumentoActo { get; set; }

        public string ApiDorlenexUriCargarFiltroAplicarCronograma { get; set; }
        public string ApiDorlenexUriCargarTotalFiltroAplicarCronograma { get; set; }
        public string ApiDorlenexUriResultadoPagoPrestacion { get; set; }

        public string ApiGALBEDEXUriSeleccionarProcesoNovedad { get; set; }
        public string ApiGALBEDEXUriSeleccionarProcesoAccion { get; set; }
        public string ApiGALBEDEXUriInsertarProcesoNovedad { get; set; }
        public string ApiGALBEDEXUriActualizarProcesoNovedad { get; set; }

        public string UriConsultaPrestacionCargarFiltro { get; set; }
        public string UriConsultaPrestacionCargarProceso { get; set; }

        public string ApiDorlenexUriSeleccionarPrestacion { get; set; }

        public string ApiDorlenexUriFiltroAuxilio { get; set; }
        public string ApiDorlenexUriFiltroAuxilioReparto { get; set; }
        public string ApiDorlenexUriExpedienteAuxilio { get; set; }
        public string ApiDorlenexUriFiltroAuxilioRespuesta { get; set; }
        public string ApiDorlenexUriEditarAuxilioRespuesta { get; set; }

        public string ApiDorlenexUriFiltroPension { get; set; }
        public string ApiDorlenexUriExpedientePension { get; set; }
        public string ApiDorlenexUriPrestacionPension { get; set; }

        public string ApiDorlenexUriCertificacion { get; set; }

        public string ApiDorlenexUriFiltroOTRespuesta { get; set; }
        public string ApiDorlenexUriDetalleOTRespuesta { get; set; }
        public string ApiDorlenexUriEditarOTRespuesta { get; set; }
         
        /// <summary>
        /// ApiRegistraduria is a single value with no separate path members, unlike the grouped
        /// APIs above.
        /// </summary>
        public string ApiRegistraduria { get; set; }

        public string ApiDorlenexUriFiltroEscalamiento { get; set; } 
        public string ApiDorlenexUriEditarEscalamiento { get; set; }

        /// <summary>
        /// Settings_M also has UrlBaseHumanoEL; the two are independent properties and nothing
        /// keeps them equal.
        /// </summary>
        public string HumanoELUrl { get; set; }
        
    }
}
