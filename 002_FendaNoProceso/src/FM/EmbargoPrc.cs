/*
 * Handles embargo records on top of EmbargoBD, adding validation, file storage and liquidation
 * lookups to plain data access. Creation and editing both run ValidarEdicionEmbargo before
 * anything is persisted. Documents are uploaded to the NAS repository under a name built from the
 * embargo code and a consecutive number, and only then recorded in the database.
 * CargarEmbargoDetalle combines each embargo's stored periodic novelties with liquidated amounts
 * collected from each entity's own database and, when an entity is flagged for it, from the
 * Dorlenex API.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.BD.FM;
using FendaNo.BD.PE;
using FendaNo.Comun.Enums;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.ClienteHttp;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.Proceso.Particular;
using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;

namespace FendaNo.Proceso.FM
{
    public class EmbargoPrc : BasePrc
    {
        private readonly EmbargoBD _embargoBD;

        public EmbargoPrc(Motor motor)
            : base(motor)
        {
            // The data layer is built from the same Motor given to the base class, so its calls
            // use the same settings and user that this class reads through Motor.
            _embargoBD = new EmbargoBD(motor);
        }

        public async Task<Embargo_MFM> SeleccionarAsync(decimal codEmbargo)
        {
            return await _embargoBD.SeleccionarAsync(codEmbargo);
        }

		public async Task<List<EmbargoFiltroItem>> CargarFiltro(EmbargoFiltro filtro)
		{
			return await _embargoBD.CargarFiltro(filtro);
		}

		/// <summary>
		/// Resolves the afiliado from the prestación económica and writes it into the caller's
		/// filtro object before querying. When no afiliado is found it returns null rather than an
		/// empty list, and the filtro is left unchanged.
		/// </summary>
		public async Task<List<EmbargoFiltroItem>> CargarFiltro(EmbargoFiltro filtro, decimal codPrestacionEconomica)
		{
			decimal? codAfiliado = await _embargoBD.BuscarAfiliado(codPrestacionEconomica);
			if (codAfiliado == null)
				return null;
			filtro.CodAfiliado = codAfiliado;

			return await _embargoBD.CargarFiltro(filtro);
		}

		public async Task<decimal> CrearEmbargo(Embargo_MFM embargo, EmbargoEditar embargoEditar)
        {
            ValidarEdicionEmbargo(embargo);
            return await _embargoBD.CrearEmbargo(embargo, embargoEditar);
        }


        /// <summary>
        /// Builds the editing model in mode "U" from the embargo, its novelty list and its apply
        /// flags.
        /// </summary>
        public async Task<EmbargoEditar> CargarEmbargo(decimal codEmbargo)
        {
            NovPeriodicaPrc novPeriodicaPrc = new NovPeriodicaPrc(Motor);
            EmbargoEditar embargoEditar = new EmbargoEditar();
            embargoEditar.Embargo = await _embargoBD.SeleccionarAsync(codEmbargo);
            embargoEditar.NovedadLista = await novPeriodicaPrc.SeleccionarNovedadLista(codEmbargo, 2);
            embargoEditar.Modo = "U";
            EmbargoAplica_MFM embargoAplica = await _embargoBD.SeleccionarEmbargoAplica(codEmbargo);
            // When no EmbargoAplica row exists, the null-conditional yields null, and null == "S"
            // is false, so all three flags default to false.
            embargoEditar.CesantiasAplica = embargoAplica?.APLICACESANTIAS == "S";
            embargoEditar.PensionesAplica = embargoAplica?.APLICAPENSIONES == "S";
            embargoEditar.IntCesantiasAplica = embargoAplica?.APLICAINTCESANTIAS == "S";

            return embargoEditar;
        }

        public async Task EditarEmbargo(Embargo_MFM embargo, EmbargoEditar embargoEditar)
        {
            ValidarEdicionEmbargo(embargo);
            await _embargoBD.EditarEmbargo(embargo, embargoEditar);
        }

        /// <summary>
        /// Checks run in order and the first failure throws. A null date skips its check. Dates are
        /// compared with the local clock including time of day, so an embargo dated later today is
        /// rejected.
        /// </summary>
        private void ValidarEdicionEmbargo(Embargo_MFM embargo)
        {
            if (embargo.FECHAEMBARGO != null && embargo.FECHAEMBARGO.Value > DateTime.Now)
                throw new ApplicationException("La fecha del embargo no puede ser posterior a la fecha actual");
            if (embargo.FECHAOFICIO != null && embargo.FECHAOFICIO.Value > DateTime.Now)
                throw new ApplicationException("La fecha del oficio no puede ser posterior a la fecha actual");
            if (embargo.ESTADO == "H")
                throw new ApplicationException("No se puede editar un embargo historico");
        }

        /// <summary>
        /// Deletes only embargos whose CODCONEXION equals the configured FMCodConexion;
        /// EliminarEmbargo below performs the same deletion without this check.
        /// </summary>
        public async Task EliminarEmbargoAsync(decimal codEmbargo)
        {
            Embargo_MFM embargo = await SeleccionarAsync(codEmbargo);
            if (embargo.CODCONEXION != Motor.Settings.FMCodConexion)
                throw new ApplicationException("No se puede eliminar un embargo que no se creo en este sistema");

            await _embargoBD.EliminarEmbargoAsync(codEmbargo);
        }

        public async Task EliminarEmbargo(decimal codEmbargo)
        {
            await _embargoBD.EliminarEmbargoAsync(codEmbargo);
        }

        /// <summary>
        /// The consecutive number, stored name and path, and the upload all happen before the
        /// database row is written. If any of these steps fails, no row is inserted.
        /// </summary>
        public async Task InsertarDocumentoEmbargo(decimal codEmbargo,
            decimal codTipoDocumento,
            string nombreOriginal,
            Stream archivo)
        {
            string nombre;
            string ruta;
            decimal consecutivo;
            try
            {
                consecutivo = await ObtenerConsecutivoDocumentoEmbargo(codEmbargo);
                (nombre, ruta) = DefinirNombreYRutaDocumentoEmbargo(nombreOriginal, codEmbargo, consecutivo);
                RepositorioNAS repositorioNASPrc = new RepositorioNAS(Motor);
                repositorioNASPrc.CargarDocumento(ruta, archivo, nombre);
            }
            catch (Exception ex)
            {
                // Only the message of the caught exception is carried into the new
                // ApplicationException.
                throw new ApplicationException("Error guardando el documento en el repositorio: " + ex.Message);
            }

            // The row keeps both the generated NOMBRE/RUTA, which CargarDocumentoEmbargoLista uses
            // to download the file, and the NOMBREORIGINAL shown to users.
            DocumentoEmbargo_MFM modelo = new DocumentoEmbargo_MFM
            {
                CODEMBARGO = codEmbargo,
                CONSECUTIVO = consecutivo,
                CODTIPODOCUMENTOEMBARGO = codTipoDocumento,
                NOMBREORIGINAL = nombreOriginal,
                NOMBRE = nombre,
                RUTA = ruta,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };

            await _embargoBD.InsertarDocumentoEmbargo(modelo);
        }

        public async Task InsertarDocumentoEmbargo(DocumentoEmbargo_MFM modelo)
        {
            await _embargoBD.InsertarDocumentoEmbargo(modelo);
        }

        public async Task<decimal> ObtenerConsecutivoDocumentoEmbargo(decimal codEmbargo)
        {
            return await _embargoBD.ObtenerConsecutivoDocumentoEmbargo(codEmbargo);
        }

        /// <summary>
        /// The model is built only to carry the two keys into the data-layer call.
        /// </summary>
        public async Task EliminarDocumentoEmbargo(decimal codEmbargo, decimal consecutivo)
        {
            DocumentoEmbargo_MFM modelo = new DocumentoEmbargo_MFM
            {
                CODEMBARGO = codEmbargo,
                CONSECUTIVO = consecutivo
            };
            await _embargoBD.EliminarDocumentoEmbargo(modelo.CODEMBARGO, modelo.CONSECUTIVO);
        }

        /// <summary>
        /// For each stored row, downloads the file and copies it wholly into memory as ARCHIVOBYTE.
        /// A null list from the data layer is returned as null.
        /// </summary>
        public async Task<List<DocumentoEmbargoItem_M>> CargarDocumentoEmbargoLista(decimal codEmbargo)
        {
            List<DocumentoEmbargoItem_M> lista = await _embargoBD.CargarDocumentoEmbargoLista(codEmbargo);
            RepositorioNAS repositorioNASPrc = new RepositorioNAS(Motor);
            foreach (DocumentoEmbargoItem_M item in lista ?? new List<DocumentoEmbargoItem_M>())
            {
                Stream archivo = repositorioNASPrc.DescargarDocumento(item.DocumentoEmbargo.RUTA, item.DocumentoEmbargo.NOMBRE);
                // PETICION is the text before the first dot and FORMATO the text after the last
                // one. For example, "acta.final.pdf" gives "acta" and "pdf", while a name with no
                // dot, such as "acta", gives "acta" for both.
                item.PeticionArchivo = new PeticionArchivo_M
                {
                    CODPETICION = 0,
                    PETICION = item.DocumentoEmbargo.NOMBREORIGINAL.Split('.')[0],
                    FORMATO = item.DocumentoEmbargo.NOMBREORIGINAL.Split('.')[item.DocumentoEmbargo.NOMBREORIGINAL.Split('.').Length - 1],
                    ESTADO = "T"
                };
                using (MemoryStream ms = new MemoryStream())
                {
                    archivo.CopyTo(ms);
                    item.PeticionArchivo.ARCHIVOBYTE = ms.ToArray();
                }
            }

            return lista;
        }


        /// <summary>
        /// Returns the same rows as CargarDocumentoEmbargoLista without downloading any file
        /// contents.
        /// </summary>
        public async Task<List<DocumentoEmbargoItem_M>> CargarDocumentoEmbargoListaDatos(decimal codEmbargo)
        {
            List<DocumentoEmbargoItem_M> lista = await _embargoBD.CargarDocumentoEmbargoLista(codEmbargo);

            return lista;
        }



        public async Task<EmbargoDetalle_M> CargarEmbargoDetalle(decimal codTipoDocumento, string numeroDocumento)
        {
            EmbargoDetalle_M modelo = new EmbargoDetalle_M
            {
                CodTipoDocumento = codTipoDocumento,
                NumeroDocumento = numeroDocumento
            };

            IEnumerable<EmbargoNovedad_M> embargoNovedadLista = await _embargoBD.CargarEmbargoDetalle(codTipoDocumento, numeroDocumento);
            // With no embargos, only the message is set: EmbargoDetalleLista and TipoDocumento
            // stay unset, and no liquidation lookup is made.
            if (embargoNovedadLista == null || !embargoNovedadLista.Any())
            {
                modelo.Mensaje = $"El docente con número de identificación {numeroDocumento} no tiene embargos asociados";
                return modelo;
            }

            List<NovEmbargo_M> novEmbargoLiquidadoLista = await CargarEmbargoLiquidadoApi(codTipoDocumento, numeroDocumento);
            // TipoDocumento is taken from the first embargo, since all rows come from the same
            // document type and number.
            modelo.TipoDocumento = embargoNovedadLista.FirstOrDefault().TipoDocumento;
            modelo.EmbargoDetalleLista = new List<EmbargoDetalleItem_M>();
            foreach (EmbargoNovedad_M item in embargoNovedadLista)
            {
                EmbargoDetalleItem_M embargoItem = new EmbargoDetalleItem_M
                {
                    CodEmbargo = item.Embargo.CODEMBARGO,
                    NumeroEmbargo = item.Embargo.PROCESO,
                    TotalDescuento = item.Embargo.VALORTOTAL ?? 0,
                    NovedadDetalleLista = new List<NovedadDetalleItem_M>(),
                    ValorPagado = 0
                };
                foreach (NovPeriodica_MFM novedad in item.NovPeriodicaLista)
                {
                    // A blank TIPOVALOR is inferred from the amount: a VALOR above 100 becomes
                    // "F", otherwise "P". For example, 250000 gives "F", while 50 or exactly 100
                    // gives "P", and a null VALOR counts as 0, giving "P".
                    string tipoValor = string.IsNullOrWhiteSpace(novedad.TIPOVALOR)
                        ? (novedad.VALOR ?? 0) > 100 ? "F" : "P"
                        : novedad.TIPOVALOR;
                    // Adds up every liquidated value whose CODNOVPERIODICA matches this novelty,
                    // from both local and API sources; a novelty with no match gets 0.
                    decimal valorLiquidado = novEmbargoLiquidadoLista?.Where(x => x.NovPeriodica.CODNOVPERIODICA == novedad.CODNOVPERIODICA)?.Sum(x => x.NovedadLiquidada.Valor) ?? 0;

                    // When FactorLista is null or has no matching CODFACTOR, the description is an
                    // empty string.
                    string factor = item.FactorLista?.FirstOrDefault(x => x.CODFACTOR == novedad.CODFACTOR)?.FACTOR ?? "";
                    embargoItem.NovedadDetalleLista.Add(new NovedadDetalleItem_M
                    {
                        CodNovedad = novedad.CODNOVPERIODICA,
                        ValorAprobadoSED = tipoValor == "F" ? novedad.VALOR ?? 0 : 0,
                        PorcentajeDescuento = tipoValor == "P" ? novedad.VALOR ?? 0 : 0,
                        ValorDescontado = valorLiquidado,
                        DescripcionDescuento = factor
                    });

                    // ValorPagado accumulates across the embargo's novelties. For example,
                    // liquidations of 120 and 80 give 200.
                    embargoItem.ValorPagado += valorLiquidado;
                }
                modelo.EmbargoDetalleLista.Add(embargoItem);
            }

            return modelo;
        }

        /// <summary>
        /// Local entity databases are read first; API results are then appended. The API is called
        /// only if some entity has USARAPI "S", and that entity is used just as this switch, since
        /// the URL comes from settings. "#0" drops the decimals of the document type, so 1.00 is
        /// sent as "1".
        /// </summary>
        public async Task<List<NovEmbargo_M>> CargarEmbargoLiquidadoApi(decimal codTipoDocumento, string numeroDocumento)
        {
            List<NovEmbargo_M> novEmbargoLiquidadoLista = await CargarEmbargoLiquidado(codTipoDocumento, numeroDocumento);
            Entidad_MH entidad = (await SeleccionarEntidadListaAsync()).FirstOrDefault(x => x.USARAPI == "S");
            if (entidad != null)
            {
                List<NovEmbargo_M> lista = await ClienteApiDorlenex.ConsumirApiConfigurada<List<NovEmbargo_M>, string>(MetodosHttpEnum.Get, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APIEMB_CAREMBLIQ", null, $"codTipoDocumento={codTipoDocumento:#0}&numeroDocumento={numeroDocumento}");
                if (lista != null && lista.Any())
                    novEmbargoLiquidadoLista.AddRange(lista);
            }

            return novEmbargoLiquidadoLista;
        }

        /// <summary>
        /// Each prestación económica is read from its own entity's database through a connection
        /// string resolved from CODENTIDAD, with a new context per item. A null list from the data
        /// layer yields an empty result.
        /// </summary>
        public async Task<List<NovEmbargo_M>> CargarEmbargoLiquidado(decimal codTipoDocumento, string numeroDocumento)
        {
            List<NovEmbargo_M> novEmbargoLiquidadoLista = new List<NovEmbargo_M>();
            IEnumerable<PrestacionEconomica_MPE> prestacionEconomicaLista = await _embargoBD.CargarPrestacionEconomicaLista(codTipoDocumento, numeroDocumento);
            foreach (PrestacionEconomica_MPE item in prestacionEconomicaLista ?? new List<PrestacionEconomica_MPE>())
            {
                string cadenaConexion = Conexion.ObtenerCadenaConexionXEntidad(Motor, item.CODENTIDAD);
                PEParticularContexto contextoEntidad = new PEParticularContexto(cadenaConexion, Motor.Settings);
                PrestacionEconomicaEntidadBD prestacionEconomicaEntidadBD = new PrestacionEconomicaEntidadBD(Motor, contextoEntidad);
                IEnumerable<NovEmbargo_M> lista = await prestacionEconomicaEntidadBD.CargarNovEmbargoLiquidadoLista(item.CODPRESTACIONECONOMICA);
                if (lista != null && lista.Any())
                    novEmbargoLiquidadoLista.AddRange(lista);
            }

            return novEmbargoLiquidadoLista;
        }


        /// <summary>
        /// Wraps the observation list together with the two keys it was queried by.
        /// </summary>
        public async Task<DocumentoEmbargoObs_M> SeleccionarDocumentoEmbargoObs(decimal codEmbargo, decimal consecutivo)
        {
            DocumentoEmbargoObs_M modelo = new DocumentoEmbargoObs_M
            {
                CodEmbargo = codEmbargo, 
                Consecutivo = consecutivo
            };
            modelo.DocumentoEmbargoObsLista = await _embargoBD.SeleccionarDocumentoEmbargoObsLista(codEmbargo, consecutivo);

            return modelo;
        }

        public async Task<List<DocumentoEmbargoObs_MFM>> SeleccionarDocumentoEmbargoObsLista(decimal codEmbargo, decimal consecutivo)
        {
            return await _embargoBD.SeleccionarDocumentoEmbargoObsLista(codEmbargo, consecutivo);
        }

        public async Task InsertarDocumentoEmbargoObs(decimal codEmbargo, decimal consecutivo, string observacion)
        {
            await _embargoBD.InsertarDocumentoEmbargoObs(codEmbargo, consecutivo, observacion);
        }

        /// <summary>
        /// The extension is the text after the last dot. For example, codEmbargo 15, consecutivo 3
        /// and "oficio.pdf" give "DOCEMB-15-3.pdf" stored under Embargo/15, with the separator
        /// chosen by Path.Combine. A name with no dot, such as "oficio", yields
        /// "DOCEMB-15-3.oficio".
        /// </summary>
        private static (string nombre, string ruta) DefinirNombreYRutaDocumentoEmbargo(string nombreOriginal, decimal codEmbargo, decimal consecutivo)
        {
            string[] partes = nombreOriginal.Split('.');
            string extension = partes[partes.Length - 1];
            string nombre = $"DOCEMB-{codEmbargo:#0}-{consecutivo:#0}.{extension}";
            string ruta = Path.Combine("Embargo", codEmbargo.ToString("#0"));

            return (nombre, ruta);
        }
    }
}
