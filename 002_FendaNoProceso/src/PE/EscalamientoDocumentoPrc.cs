/*
 * Manages escalation document records either directly through EscalamientoBD or by posting to an
 * external HTTP API when the caller marks the entity as API-backed. The *Api methods build a
 * request model. On the local branch they delegate to the plain methods, which forward to the
 * database layer. On the remote branch they load the entity list, take the first entity with
 * USARAPI "S", and post to a base URL from the settings plus a relative route read from
 * configuration with a default. ObtenerNuevoNombreArchivo builds the stored file name from the
 * escalation code and the document type.
 */
using FendaNo.BD.PE;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.BD;

namespace FendaNo.Proceso.PE
{
    public class EscalamientoDocumentoPrc : BasePrc
    {
        /// <summary>
        /// Created once in the constructor from the same Motor, and every database call in this
        /// class goes through it.
        /// </summary>
        private EscalamientoBD _procesoDocumentoBD;

        public EscalamientoDocumentoPrc(FendaNo.BD.Motor MotorBD) : base(MotorBD)
        {
            _procesoDocumentoBD = new EscalamientoBD(Motor);
        }

        #region METODOS API 
        public async Task<Modelo.PE.EscalamientoDocumento_MTH> CargarDocumentoApi(decimal codEscalamiento, decimal codTipoDocumento, bool esEntidadApi = false)
        {
            var modelo = new EscalamientoDocConsulta_M()
            {
                CodEscalamiento = codEscalamiento,
                CodTipoDocumento = codTipoDocumento
            };
            // With the default false, the document comes from the local database through
            // CargarDocumento.
            if (!esEntidadApi)
            {
                return await CargarDocumento(modelo);
            }
            else
            {
                List<Entidad_MH> entidades = await SeleccionarEntidadListaAsync();
                // The first entity flagged "S" is used. The load then fails unless both the
                // configuration value reads "S" (default "N") and such an entity exists.
                var entidadApi = entidades.FirstOrDefault(x => x.USARAPI == "S");
                bool usarApiExterna = Motor.LeerConfiguracion2("ESCBOGCONF", "N") == "S";

                if (!usarApiExterna || entidadApi == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
                else return await ClienteApiDorlenex.ConsumirApi<Modelo.PE.EscalamientoDocumento_MTH, Modelo.PE.EscalamientoDocConsulta_M>(MetodosHttpEnum.Post,
                     modelo, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, Motor.LeerConfiguracion2("ESC_API_DOCGET", "api/Escalamiento/V1/CargarDocumento"));
            }
        }
        #endregion


        /// <summary>
        /// Carga documento para consumo de api
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns></returns>
        public async Task<Modelo.PE.EscalamientoDocumento_MTH> CargarDocumento(EscalamientoDocConsulta_M modelo)
        {
            // The API branch of CargarDocumentoApi posts this same model shape, so local and
            // remote lookups take the same inputs.
            return await _procesoDocumentoBD.SeleccionarDocumento(modelo.CodEscalamiento, modelo.CodTipoDocumento);
        }

        /// <summary>
        /// The local branch returns the synchronous database result wrapped in the task. The remote
        /// branch posts the bare escalation code as the request body.
        /// </summary>
        public async Task<List<Modelo.PE.EscalamientonDocumento>> CargarDocumentosApi(decimal codEscalamiento, bool esApi = false)
        {
            if (!esApi)
            {
                return _procesoDocumentoBD.CargarDocumentos(codEscalamiento);
            }
            else
            {
                // Same two checks as CargarDocumentoApi, but the configuration is read before the
                // entity list is loaded.
                bool usarApiExterna = Motor.LeerConfiguracion2("ESCBOGCONF", "N") == "S";
                var entidadApi = (await SeleccionarEntidadListaAsync()).FirstOrDefault(x => x.USARAPI == "S");

                if (!usarApiExterna || entidadApi == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
                else return await ClienteApiDorlenex.ConsumirApi<List<Modelo.PE.EscalamientonDocumento>, decimal>(MetodosHttpEnum.Post,
                     codEscalamiento, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, Motor.LeerConfiguracion2("ESC_API_CARGARDOCS", "api/Escalamiento/V1/CargarDocumentos"));
            }
        }


        /// <summary>
        /// Cargar documentos
        /// </summary>
        /// <param name="codEscalamiento"></param>
        /// <returns></returns>
        public List<Modelo.PE.EscalamientonDocumento> CargarDocumentos(decimal codEscalamiento)
        {
            return _procesoDocumentoBD.CargarDocumentos(codEscalamiento);
        }

        /// <summary>
        /// Carga documento generacion de respuesta
        /// </summary>
        /// <param name="codEscalamiento"></param>
        /// <returns></returns>
        public Modelo.PE.EscalamientonDocumento CargarDocumentoRespuesta(decimal codEscalamiento)
        {
            // Local only, with no API branch.
            return _procesoDocumentoBD.CargarDocumentoRespuesta(codEscalamiento);
        }

        /// <summary>
        /// Insertar documento con consumo de api
        /// </summary>
        /// <param name="codEscalamiento"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="nombreActual"></param>
        /// <param name="nuevoNombre"></param>
        /// <param name="ruta"></param>
        /// <param name="esEntidadApi"></param>
        /// <returns></returns>
        public async Task InsertarApi(decimal codEscalamiento, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta, bool esEntidadApi = false)
        {
            // The new name is stored as NOMBRE and the caller's current name as NOMBREORIGINAL.
            var modelo = new Modelo.PE.EscalamientoDocumento_MTH()
            {
                CODESCALAMIENTO = codEscalamiento,
                CODTIPODOCUMENTO = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            // The local insert is synchronous, so this branch completes before the method returns.
            if (!esEntidadApi)
                Insertar(modelo);
            else
            {
                // The decimal the API returns is discarded, and no entity or configuration check
                // is made before posting.
                await ClienteApiDorlenex.ConsumirApi<decimal, Modelo.PE.EscalamientoDocumento_MTH>(MetodosHttpEnum.Post,
                    modelo, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, Motor.LeerConfiguracion2("ESC_API_DOCPOST", "api/Escalamiento/V1/InsertarDocumento"));
            }
        }

        /// <summary>
        /// Synchronous database insert, also used by the local branch of InsertarApi.
        /// </summary>
        public void Insertar(Modelo.PE.EscalamientoDocumento_MTH modelo)
        {
            _procesoDocumentoBD.InsertarDocumento(modelo);
        }

        /// <summary>
        /// Obtiene un nombre del archivo (Cadena de texto)
        /// </summary>
        /// <param name="nombreActual"></param>
        /// <param name="codEscalamiento"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codEscalamiento, decimal codTipoDocumento)
        {
            // The extension is the text after the last dot. For "acta.final.pdf" with code 15 and
            // type 3, the result is "ESC-15-TD3.pdf". A name with no dot uses the whole name:
            // "acta" gives "ESC-15-TD3.acta". A null name throws.
            string[] nombreSplit = nombreActual.Split('.');
            string extension = nombreSplit[nombreSplit.Length - 1];

            // Decimals keep their scale in the text, so 15.0m appears as "15.0".
            return $"ESC-{codEscalamiento}-TD{codTipoDocumento}.{extension}";
        }

        /// <summary>
        /// Eliminar documento (con API)
        /// </summary>
        /// <param name="codEscalamiento"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public async Task EliminarApi(decimal codEscalamiento, decimal codTipoDocumento, bool esEntidadApi = false)
        {
            var modelo = new EscalamientoDocEliminar_M()
            {
                CodEscalamiento = codEscalamiento,
                CodTipoDocumento = codTipoDocumento
            };
            if (!esEntidadApi)
            {
                await Eliminar(modelo);
            }
            else
            {
                // The remote branch checks only for an entity with USARAPI "S". It does not read
                // the configuration flag the load methods check.
                List<Entidad_MH> entidades = await SeleccionarEntidadListaAsync();

                var entidadApi = entidades.FirstOrDefault(x => x.USARAPI == "S");
                if (entidadApi == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
                else
                    await ClienteApiDorlenex.ConsumirApi<decimal, EscalamientoDocEliminar_M>(MetodosHttpEnum.Post,
                        modelo, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, Motor.LeerConfiguracion2("ESC_API_DOCDEL", "api/Escalamiento/V1/EliminarDocumento"));
            }
        }

        /// <summary>
        /// Only the database record is removed. Nothing in this class touches the file on the
        /// share.
        /// </summary>
        public async Task Eliminar(EscalamientoDocEliminar_M modelo)
        {
            await _procesoDocumentoBD.EliminarDocumento(modelo.CodEscalamiento, modelo.CodTipoDocumento);
        }

        /// <summary>
        /// The value is passed to the database unchanged, and there is no API branch for this
        /// update.
        /// </summary>
        public async Task ActualizarEsValido(decimal codEscalamiento, decimal codTipoDocumento, string esValido)
        {
            await _procesoDocumentoBD.ActualizarEsValido(codEscalamiento, codTipoDocumento, esValido);
        }
    }
}
