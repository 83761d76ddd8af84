/*
 * Edits a benefit's response and returns a benefit to its approved administrative act. Each has an
 * API entry method and a local method. The entry method loads the benefit and its entity. If the
 * entity's USARAPI flag is "S", it posts the request to the external Dorlenex API; otherwise it
 * runs the local version. Local work combines the response database layer, the shared
 * PrestacionEconomicaPrc and a per-benefit PrestacionEconomicaPPrc built from the benefit code.
 */
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.Proceso.PE;
using System;
using System.Threading.Tasks;

namespace FendaNo.Proceso.FM
{
    /// <summary>
    /// Clase para realizar transacciones del proceso de respuesta
    /// </summary>
    public class RespuestaPrc : BasePrc
    {
        /// <summary>
        /// Database access for responses, built on the same motor as this process.
        /// </summary>
        private readonly RespuestaBD _respuestaBD;
        /// <summary>
        /// Shared benefit process, used to look up benefits, entities and result catalogs, and to
        /// update benefit state.
        /// </summary>
        private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;

        /// <summary>
        /// Constructor de la transacción
        /// </summary>
        /// <param name="motor"></param>
        public RespuestaPrc(Motor motor) : base(motor)
        {
            _respuestaBD = new RespuestaBD(motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
        }

        /// <summary>
        /// Método para editar la respuesta
        /// </summary>
        /// <param name="respuesta"></param>
        /// <returns></returns>
        public async Task EditarRespuestaAPI(RespuestaEditar respuesta)
        {
            var prestacionEconomica = await _prestacionEconomicaPrc.SeleccionarAsyncAPI(respuesta.CodPrestacionEconomica);
            // The benefit is needed to find its entity, so a missing benefit stops the call here.
            if (prestacionEconomica == null) throw new ApplicationException("No fue posible encontrar la prestación. Consulte con su proveedor");

            var entidad = await _prestacionEconomicaPrc.SeleccionarEntidadAsync(prestacionEconomica.CODENTIDAD);
            // Only the exact value "S" sends the request to the external API; any other value,
            // including null, runs the local edit.
            if (entidad.USARAPI == "S")
            {
                // The API response is discarded, so success is judged only by the call completing.
                _ = await ClienteApiDorlenex.ConsumirApi<RespuestaEditarResponse, RespuestaEditar>(MetodosHttpEnum.Post, respuesta,
                                    Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                                    Motor.Settings.ClienteHttpConfig.ApiDorlenexUriEditarRespuesta);
            }
            else
                await EditarRespuesta(respuesta);
        }

        /// <summary>
        /// Método para regresar la prestación al acto administrativo aprobado
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <returns></returns>
        public async Task RegresarAAPAPI(decimal codPrestacionEconomica)
        {
            var prestacionEconomica = await _prestacionEconomicaPrc.SeleccionarAsyncAPI(codPrestacionEconomica);
            if (prestacionEconomica == null) throw new ApplicationException("No fue posible encontrar la prestación. Consulte con su proveedor");

            var entidad = await _prestacionEconomicaPrc.SeleccionarEntidadAsync(prestacionEconomica.CODENTIDAD);
            if (entidad.USARAPI == "S")
            {
                // The endpoint comes from the configuration key "APIRES_REGAAP" rather than a
                // settings property, and the body carries only the benefit code.
                _ = await ClienteApiDorlenex.ConsumirApiConfigurada<ResponseOk_M, RequestGeneric_M>(MetodosHttpEnum.Post,
                                                    new RequestGeneric_M { Numero = codPrestacionEconomica },
                                                    Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                                                    "APIRES_REGAAP");
            }
            else
                await RegresarAAP(codPrestacionEconomica);
        }

        /// <summary>
        /// Método para regresar la prestación al acto administrativo aprobado
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <returns></returns>
        public async Task RegresarAAP(decimal codPrestacionEconomica)
        {
            // The revert runs through the shared process first and then through the per-benefit
            // process, which is given the state code 4.
            await _prestacionEconomicaPrc.RegresarActoAdministrativoAprobado(codPrestacionEconomica);

            var prestacionEconomicaPPrc = new Proceso.Particular.PE.PrestacionEconomicaPPrc(Motor, codPrestacionEconomica);
            await prestacionEconomicaPPrc.RegresarActoAdministrativoAprobado(codPrestacionEconomica, 4);
        }

        /// <summary>
        /// Método para editar la respuesta
        /// </summary>
        /// <param name="respuesta"></param>
        /// <returns></returns>
        public async Task EditarRespuesta(RespuestaEditar respuesta)
        {
            // The per-benefit process is created from the benefit code before any data changes.
            var prestacionEconomicaPPrc = new Proceso.Particular.PE.PrestacionEconomicaPPrc(Motor, respuesta.CodPrestacionEconomica);
            // The response is saved first, so the FNA record update and the step transition act on
            // the edited data.
            await _respuestaBD.EditarRespuesta(respuesta);

            //Actualizar estado registros FNA
            await _prestacionEconomicaPrc.ActualizarEsatdoRegistrosFNA(respuesta.CodPrestacionEconomica);

            var resultadoPrestacion = await _prestacionEconomicaPrc.SeleccionarResultadoPrestacionAsync(respuesta.ResultadoGalbedex);

            // A result whose ESACEPTACION is null, blank or "N" gives state 4; "S" or any other
            // text gives 2.
            decimal codEstadoPaso = (string.IsNullOrWhiteSpace(resultadoPrestacion.ESACEPTACION)
                    || resultadoPrestacion.ESACEPTACION == "N") ? 4 : 2;

            // Advances the benefit to its next step with the state code chosen above.
            await prestacionEconomicaPPrc.TransaccionSiguientePaso(respuesta.CodPrestacionEconomica, codEstadoPaso);
        }
    }
}
