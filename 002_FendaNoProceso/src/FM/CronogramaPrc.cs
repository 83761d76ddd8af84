/*
 * Manages payment schedules ("cronogramas"): it validates and saves them, builds their text code,
 * reverses them, and loads or marks the items assigned to them. Most operations go to the local
 * database through the single CronogramaBD created in the constructor. The operations that also
 * call the external API first look up, through PrestacionEconomicaPrc, the first entity with
 * USARAPI == "S". Only when such an entity exists do they repeat or extend the work remotely.
 * Filter queries append remote rows after the local ones, and totals add the remote sum to the
 * local one. Local writes happen before the remote call, so a remote failure surfaces as an
 * exception after the local change is already made.
 */
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.Proceso.PE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso.FM
{
    /// <summary>
    /// Proceso para las acciones de los cronogrms
    /// </summary>
    public class CronogramaPrc : BasePrc
    {
        /// <summary>
        /// Data-access object shared by every method here. It is built once from the same Motor
        /// that the base class receives.
        /// </summary>
        private readonly CronogramaBD _cronogramaBD;

        /// <summary>
        /// Pasa el servidor de BD al bd
        /// </summary>
        /// <param name="motor"></param>
        public CronogramaPrc(Motor motor) : base(motor)
        {
            _cronogramaBD = new CronogramaBD(motor);
        }

        public async Task<List<FiltroItem>> CargarFiltro(CronogramaFiltroViewModel filtro)
        {
            return await _cronogramaBD.CargarFiltro(filtro);
        }

        public List<EstadoCronograma_MFM> CargaEstadosCronograma()
        {
            return _cronogramaBD.CargaEstadosCronograma();
        }

        /// <summary>
        /// Looks up a schedule by its text code and raises an ApplicationException carrying that
        /// code when nothing is found, so callers never receive null.
        /// </summary>
        public Cronograma_MFM ObtenerCronograma(string codCronogramaTexto)
        {
            var cronograma = _cronogramaBD.Seleccionar(codCronogramaTexto);
            if (cronograma == null)
                throw new ApplicationException("No se encontró el cronograma con código " + codCronogramaTexto);
            return cronograma;
        }

        /// <summary>
        /// Resolves the numeric key to its stored record and rebuilds the text code from that
        /// record's VIGENCIA, MES and IDENTIFICADOR. A missing record raises an
        /// ApplicationException instead of returning an empty string.
        /// </summary>
        public string ObtenerCodCronogramaTexto(decimal codCronograma)
        {
            var cronograma = _cronogramaBD.Seleccionar(codCronograma);
            if (cronograma == null)
            {
                throw new ApplicationException($"No se encontró el cronograma con código {codCronograma}");
            }

            string cronogramaTexto = ObtenerCodCronogramaTexto(cronograma.VIGENCIA, cronograma.MES, cronograma.IDENTIFICADOR);
            return cronogramaTexto;
        }

        /// <summary>
        /// Builds the text code by concatenating vigencia, a two-digit month and the identifier.
        /// For example, vigencia 123, mes 7 and "AUX03" give "123" + "07" + "AUX03" = "12307AUX03".
        /// A month of 11 is not padded, and the "#0" format prints no decimal places.
        /// </summary>
        public string ObtenerCodCronogramaTexto(decimal vigencia, decimal mes, string identificador)
        {
            string cronogramaTexto = vigencia.ToString("#0");
            cronogramaTexto += mes.ToString("#0").PadLeft(2, '0');
            cronogramaTexto += identificador;
            return cronogramaTexto;
        }

        public Cronograma_MFM Seleccionar(decimal codCronograma)
        {
            return _cronogramaBD.Seleccionar(codCronograma);
        }

        public Cronograma_MFM Seleccionar(decimal vigencia, decimal mes, string identificador)
        {
            return _cronogramaBD.Seleccionar(vigencia, mes, identificador);
        }

        /// <summary>
        /// Maps the stored entity field by field onto the view model. Unlike the string overload,
        /// there is no null check here, so an unknown code ends in a NullReferenceException at the
        /// first property read.
        /// </summary>
        public CronogramaViewModel ObtenerCronograma(decimal codCronograma)
        {
            var cronograma = _cronogramaBD.Seleccionar(codCronograma);
            return new CronogramaViewModel()
            {
                CodCronograma = cronograma.CODCRONOGRAMA,
                CodTipoPrestacion = cronograma.CODTIPOPRESTACION,
                NombreCronograma = cronograma.CRONOGRAMA,
                Vigencia = cronograma.VIGENCIA,
                Mes = cronograma.MES,
                Identificador = cronograma.IDENTIFICADOR,
                FechaInicial = cronograma.FECHAINI,
                FechaFinal = cronograma.FECHAFIN,
                FechaPago = cronograma.FECHAPAGO,
                Estado = cronograma.CODESTADOCRONOGRAMA,
                Observaciones = cronograma.OBSERVACIONES,
                CodTipoCronograma = cronograma.CODTIPOCRONOGRAMA,

                CodBancoDispersion = cronograma.CODBANCODISPERSION,
                CodTipoPagoAuxilio = cronograma.CODTIPOPAGOAUXILIO,
                CodTipoPago = cronograma.CODTIPOPAGO,
                CodCategoriaPago = cronograma.CODCATEGORIAPAGO,
                CodTipoTramite = cronograma.CODTIPOTRAMITE,
            };
        }

        /// <summary>
        /// Validates the dates, checks for duplicates in insert mode, copies the view into an
        /// entity, and then inserts or edits. The date rules allow FechaInicial equal to FechaFinal
        /// and FechaFinal equal to FechaPago, because only strictly greater values are rejected.
        /// FechaPago, however, must be strictly later than the current local time.
        /// </summary>
        public void GuardarCronograma(CronogramaViewModel cronogramaView)
        {
            if (cronogramaView.FechaInicial > cronogramaView.FechaFinal)
            {
                throw new ApplicationException("La fecha final debe ser mayor a la fecha inicial");
            }

            if (cronogramaView.FechaFinal > cronogramaView.FechaPago)
            {
                throw new ApplicationException("La fecha de pago debe ser mayor a la fecha final");
            }

            if (cronogramaView.FechaPago <= DateTime.Now)
            {
                throw new ApplicationException("La fecha de pago debe ser posterior a la fecha actual");
            }

            // The duplicate check runs only when Modo is "I". It uses the identifier exactly as
            // submitted, before any recalculation below.
            if (cronogramaView.Modo == "I")
            {
                var cronogramaExistente = Seleccionar(cronogramaView.Vigencia, cronogramaView.Mes, cronogramaView.Identificador);
                if (cronogramaExistente != null)
                {
                    throw new ApplicationException("Ya existe un cronograma para el periodo seleccionado con el mismo identificador");
                }
            }

            var cronograma = new Cronograma_MFM()
            {
                CODCRONOGRAMA = cronogramaView.CodCronograma,
                CODESTADOCRONOGRAMA = cronogramaView.Estado,
                CODTIPOPRESTACION = cronogramaView.CodTipoPrestacion,
                CRONOGRAMA = cronogramaView.NombreCronograma,
                FECHAINI = cronogramaView.FechaInicial,
                FECHAFIN = cronogramaView.FechaFinal,
                FECHAPAGO = cronogramaView.FechaPago,
                IDENTIFICADOR = cronogramaView.Identificador,
                MES = cronogramaView.Mes,
                VIGENCIA = cronogramaView.Vigencia,
                OBSERVACIONES = cronogramaView.Observaciones,
                CODTIPOCRONOGRAMA = cronogramaView.CodTipoCronograma,

                CODBANCODISPERSION = cronogramaView.CodBancoDispersion,
                CODTIPOPAGOAUXILIO = cronogramaView.CodTipoPagoAuxilio,
                CODTIPOPAGO = cronogramaView.CodTipoPago,
                CODCATEGORIAPAGO = cronogramaView.CodCategoriaPago,
                CODTIPOTRAMITE = cronogramaView.CodTipoTramite,
            };

            // Whether to insert or edit depends on CodCronograma being 0, not on Modo. New records
            // get a generated identifier that replaces the one copied from the view.
            if (cronogramaView.CodCronograma == 0)
            {
                #region calcula el identificador del cronograma

                string tipo;
                // The configuration value selects how the type prefix is derived. "1" uses the
                // switch below, and any other value, including the default "2", uses the lookup
                // table.
                string tipoIdentificacion = Motor.LeerConfiguracion2("CRO_DEF_IDE", "2");
                if (tipoIdentificacion == "1")
                {
                    // In the switch, the prestación code only matters for Prestaciones and
                    // OtrosTramites. The other schedule types get a fixed prefix whatever the
                    // prestación code is. An OtrosTramites schedule with an unlisted code falls
                    // back to "OT", while a Prestaciones schedule with an unlisted code gets an
                    // empty prefix.
                    switch ((EnumTipoCronograma)(int)cronogramaView.CodTipoCronograma)
                    {
                        case EnumTipoCronograma.Prestaciones:
                            switch (cronogramaView.CodTipoPrestacion)
                            {
                                case 5:
                                    tipo = "CD";//ceación definitiva
                                    break;
                                case 6:
                                    tipo = "CP";//ceación parcial
                                    break;
                                case 7:
                                    tipo = "CDB";//ceación beneficiarios
                                    break;
                                default:
                                    tipo = "";
                                    break;
                            }
                            break;
                        case EnumTipoCronograma.InteresesCesantias:
                            tipo = "ICE";//Intereses de cesantias
                            break;
                        case EnumTipoCronograma.Auxilios:
                            tipo = "AUX";//Auxilios y subsidios
                            break;
                        case EnumTipoCronograma.Pensionados:
                            tipo = "PEN";//pensionados
                            break;
                        case EnumTipoCronograma.OtrosTramites:
                            switch (cronogramaView.CodTipoPrestacion)
                            {
                                case 3:
                                    tipo = "OTAUX";//orden trabajo auxilios
                                    break;
                                case 4:
                                    tipo = "OTCD";//orden trabajo cesantias parcial definitiva
                                    break;
                                case 5:
                                    tipo = "OTCP";//orden trabajo cesantias parcial
                                    break;
                                case 6:
                                    tipo = "OTCDB";//orden trabajo cesantias beneficiarios
                                    break;
                                default:
                                    tipo = "OT";//orden trabajo 
                                    break;
                            }
                            break;
                        case EnumTipoCronograma.Bonos:
                            tipo = "BON";//bonos pensionales
                            break;
                        case EnumTipoCronograma.Traslados:
                            tipo = "TRA";//tramite diario
                            break;
                        case EnumTipoCronograma.SancionMora:
                            tipo = "SMF";//smlmv
                            break;
                        default:
                            tipo = "";
                            break;
                    }
                }
                else
                {
                    // The table keys on the pair (schedule type, prestación code). Unlike the
                    // switch, a fixed-prefix type matches only when the prestación code is 0 or
                    // null, and OtrosTramites falls back to "OT" only for 0 or null.
                    Dictionary<(EnumTipoCronograma codTipoCronograma, decimal codTipoPrestacion), string> mapeo = new()
                    {
                        { (EnumTipoCronograma.Prestaciones, 5), "CD" }, //ceación definitiva
                        { (EnumTipoCronograma.Prestaciones, 6), "CP" }, //ceación parcial
                        { (EnumTipoCronograma.Prestaciones, 7), "CDB" }, //ceación beneficiarios
                        { (EnumTipoCronograma.InteresesCesantias, 0), "ICE" }, //Intereses de cesantias
                        { (EnumTipoCronograma.Auxilios, 0), "AUX" }, //Auxilios y subsidios
                        { (EnumTipoCronograma.Pensionados, 0), "PEN" }, //pensionados
                        { (EnumTipoCronograma.OtrosTramites, 3), "OTAUX" }, //orden trabajo auxilios
                        { (EnumTipoCronograma.OtrosTramites, 4), "OTCD" }, //orden trabajo cesantias parcial definitiva
                        { (EnumTipoCronograma.OtrosTramites, 5), "OTCP" }, //orden trabajo cesantias parcial
                        { (EnumTipoCronograma.OtrosTramites, 6), "OTCDB" }, //orden trabajo cesantias beneficiarios
                        { (EnumTipoCronograma.OtrosTramites, 0), "OT" }, //orden trabajo 
                        { (EnumTipoCronograma.Bonos, 0), "BON" }, //bonos pensionales
                        { (EnumTipoCronograma.Traslados, 0), "TRA" }, //tramite diario
                        { (EnumTipoCronograma.SancionMora, 0), "SMF" }, //smlmv
                    };

                    // A null CodTipoPrestacion is treated as 0. A pair missing from the table
                    // yields an empty prefix rather than an exception.
                    var clave = ((EnumTipoCronograma)(int)cronogramaView.CodTipoCronograma, cronogramaView.CodTipoPrestacion ?? 0);
                    tipo = mapeo.TryGetValue(clave, out var resultado) ? resultado : "";
                }

                // The next sequence number is requested per vigencia, month and prefix. It is
                // padded to at least two digits: 3 becomes "CD03", 12 becomes "CD12", and 123
                // stays "CD123" because PadLeft never truncates.
                decimal consecutivo = _cronogramaBD.ObtenerConsecutivoIdentificador(cronogramaView.Vigencia, cronogramaView.Mes, tipo);
                cronograma.IDENTIFICADOR = tipo + consecutivo.ToString().PadLeft(2, '0');
                #endregion
                _cronogramaBD.Insertar(cronograma);
            }
            else
            {
                _cronogramaBD.Editar(cronograma);
            }
        }

        /// <summary>
        /// Deletes by numeric key with no existence or state check at this level.
        /// </summary>
        public void EliminarCronograma(decimal codCronograma)
        {
            _cronogramaBD.Eliminar(codCronograma);
        }

        /// <summary>
        /// Reverses a schedule only when it exists, is in state 1 (in process) and is of type
        /// Prestaciones. Each failed precondition raises an ApplicationException before anything is
        /// written.
        /// </summary>
        public async Task ReversarCronogramaApi(decimal codCronograma)
        {
            Cronograma_MFM cronograma = Seleccionar(codCronograma);
            if (cronograma == null)
            {
                throw new ApplicationException($"No se encontró un cronograma con identificador {codCronograma}");
            }

            if (cronograma.CODESTADOCRONOGRAMA != 1)//en proceso otro estado no se puede reversar
            {
                throw new ApplicationException("Solo se puede reversar un cronograma en proceso");
            }

            if (cronograma.CODTIPOCRONOGRAMA != (decimal)EnumTipoCronograma.Prestaciones)
            {
                throw new ApplicationException("No puede ejecutar esta acción para un cronograma que no sea de cesantías");
            }

            // The text code is computed before the reversal so that it reflects the record as it
            // stands. This call reads the record from the database a second time.
            var codCronogramaTexto = ObtenerCodCronogramaTexto(codCronograma);

            // The local reversal always runs once the checks pass. When no entity is flagged for
            // the API, it is the only step taken.
            _cronogramaBD.Reversar(codCronograma, codCronogramaTexto);

            PrestacionEconomicaPrc _prestacionEconomicaPrc = new(Motor);

            var listaEntidad = await _prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            Entidad_MH entidad = listaEntidad.FirstOrDefault(x => x.USARAPI == "S");
            if (entidad != null)//trabaja con api
            {
                try
                {
                    // Before the remote call, the payment rows for the prestación are processed
                    // with the flag set to false.
                    _cronogramaBD.ReversarPagoPrestacion(codCronograma, false);
                    await ClienteApiDorlenex.ConsumirApiConfigurada<ResponseOk_M, ReversarCronogramaRequest>
                    (
                        method: Comun.Enums.MetodosHttpEnum.Post,
                        solicitud: new ReversarCronogramaRequest { CodCronogramaTexto = codCronogramaTexto },
                        motor: Motor,
                        url: Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,//nombre en appsettings.json Home
                        configuracion: "APICES_REVCRO"//nombre en archivo de configuración para controlar el nombre de los métodos que se llaman en la bd 
                    );
                }
                catch (Exception ex)
                {
                    var mensajeLogPrincipal = Util.ObtenerCadenaMensajeException(ex);
                    string mensajeLog = "";
                    try
                    {
                        // On a remote failure, the same call is repeated with the flag set to
                        // true. Any error from that step is captured, not thrown, so that both
                        // messages can be reported together.
                        _cronogramaBD.ReversarPagoPrestacion(codCronograma, true);
                    }
                    catch (Exception ex1)
                    {
                        mensajeLog = Util.ObtenerCadenaMensajeException(ex1);
                    }
                    // The message joins the original error with the secondary one, when there is
                    // one, separated by ". Error reversando: ". The local Reversar call made
                    // earlier is not repeated or undone here.
                    throw new ApplicationException(mensajeLogPrincipal + (!string.IsNullOrWhiteSpace(mensajeLog) ? ". Error reversando: " + mensajeLog : ""));
                }
            }
        }

        /// <summary>
        /// Pass-through that reverses by text code, with none of the state or type checks that
        /// ReversarCronogramaApi applies.
        /// </summary>
        public void ReversarPrestacionEconomica(string codCronogramaTexto)
        {
            _cronogramaBD.ReversarPrestacionEconomica(codCronogramaTexto);
        }


        /// <summary>
        /// Obtiene los datos según el filtro aplicado
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public async Task<List<AplicarCronogramaItem>> CargarFiltroAsyncAPI(AplicarCronogramaFiltro filtro)
        {
            // Local rows come first and remote rows are appended after them. Nothing is
            // deduplicated, so a row returned by both sources appears twice.
            List<AplicarCronogramaItem> filtroLista = new();

            var lista = await CargarFiltroAsync(filtro);
            if (lista != null && lista.Any())
                filtroLista.AddRange(lista);

            PrestacionEconomicaPrc _prestacionEconomicaPrc = new(Motor);
            var listaEntidad = await _prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            Entidad_MH entidad = listaEntidad.FirstOrDefault(x => x.USARAPI == "S");
            if (entidad != null)//trabaja con api
            {
                // The remote call receives the same filter object. Its endpoint path comes from
                // settings rather than from a configuration key.
                lista = await
                    ClienteApiDorlenex.ConsumirApi<List<AplicarCronogramaItem>, AplicarCronogramaFiltro>
                    (
                        MetodosHttpEnum.Post,
                        filtro,
                        Motor,
                        Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                        Motor.Settings.ClienteHttpConfig.ApiDorlenexUriCargarFiltroAplicarCronograma,//nombre en el archivo settings.json
                        null,
                        string.Empty
                    );

                if (lista != null && lista.Any())
                    filtroLista.AddRange(lista);
            }
            return filtroLista;

        }


        /// <summary>
        /// Obtiene el total del filtro
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public async Task<decimal> CargarTotalFiltroAsyncAPI(AplicarCronogramaFiltro filtro)
        {
            // The result is the local total plus the remote total when an API-enabled entity
            // exists. Otherwise it is the local total alone.
            decimal total = await CargarTotalFiltroAsync(filtro);

            PrestacionEconomicaPrc _prestacionEconomicaPrc = new(Motor);
            var listaEntidad = await _prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            Entidad_MH entidad = listaEntidad.FirstOrDefault(x => x.USARAPI == "S");

            if (entidad != null)//trabaja con api
            {
                total += await
                    ClienteApiDorlenex.ConsumirApi<decimal, AplicarCronogramaFiltro>
                    (
                        MetodosHttpEnum.Post,
                        filtro,
                        Motor,
                        Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                        Motor.Settings.ClienteHttpConfig.ApiDorlenexUriCargarTotalFiltroAplicarCronograma,//nombre en el archivo settings.json
                        null,
                        string.Empty
                    );
            }
                
            return total;
        }

        /// <summary>
        /// Obtiene los datos según el filtro aplicado
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public async Task<List<AplicarCronogramaItem>> CargarFiltroAsync(AplicarCronogramaFiltro filtro)
        {
            return await _cronogramaBD.CargarFiltroAsync(filtro);
        }

        /// <summary>
        /// Obtiene el total del filtro
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public async Task<decimal> CargarTotalFiltroAsync(AplicarCronogramaFiltro filtro)
        {
            return await _cronogramaBD.CargarTotalFiltroAsync(filtro);
        }


        /// <summary>
        /// Retira una lista de intereses de cesantias del cronograma desde el API de Bogotá si proviene de digitalización
        /// </summary>
        /// <param name="lista"></param>
        /// <returns></returns>
        public async Task RemoverCronogramaIntCesantiasAPIAsync(List<IntCesantiasSeleccionado> lista)
        {
            // Items are removed locally first, and that step completes before the entity lookup.
            RemoverCronogramaIntCesantias(lista);

            PrestacionEconomicaPrc _prestacionEconomicaPrc = new(Motor);
            var listaEntidad = await _prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            Entidad_MH entidad = listaEntidad.FirstOrDefault(x => x.USARAPI == "S");
            // Only items whose CodEntidad matches the API-enabled entity are sent remotely. With
            // no such entity, the list stays empty and the remote step is skipped.
            var listaDorlenex = lista.Where(x => x.CodEntidad == entidad?.CODENTIDAD).ToList();

            if (entidad != null && listaDorlenex.Any())//trabaja con el api si esta habilitado y si existe registros de digitalización a retirar
            {
                try
                {
                    await ClienteApiDorlenex.ConsumirApiConfigurada<ResponseOk_M, RequestAsignarCronogramaIntCes>
                    (
                        method: Comun.Enums.MetodosHttpEnum.Post,
                        solicitud: new RequestAsignarCronogramaIntCes
                        {
                            Lista = listaDorlenex,
                            CodEntidad = entidad.CODENTIDAD,
                        },
                        motor: Motor,
                        url: Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,//nombre en appsettings.json Home
                        configuracion: "FMCES_REMOVERCRONOGRAMAINTCES"//nombre en archivo de configuración para controlar el nombre de los métodos que se llaman en la bd 
                    );
                }
                catch (Exception ex)
                {
                    // The remote error is wrapped with its message and inner exception. By this
                    // point the local removal has already been carried out.
                    throw new Exception("Error API Bogotá Removiendo cronograma: " + ex.Message, ex);
                }

            }
        }



        /// <summary>
        /// Retira una lista de intereses de cesantias del cronograma
        /// </summary>
        /// <param name="lista"></param>
        /// <returns></returns>
        public void RemoverCronogramaIntCesantias(List<IntCesantiasSeleccionado> lista)
        {
            // GetResult blocks the calling thread until the asynchronous database call finishes
            // and rethrows its exception directly, not wrapped in an AggregateException.
            _cronogramaBD.RemoverCronogramaIntCesantiasAsync(lista).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Pass-through to the database layer with no remote counterpart.
        /// </summary>
        public async Task MarcarParaLiquidarIntCesantiasAsync(List<IntCesantiasSeleccionado> lista)
        {
            await _cronogramaBD.MarcarParaLiquidarIntCesantiasAsync(lista);
        }

        /// <summary>
        /// Marca una lista de intereses de cesantias para ser liquidados o en calculo en el API externo si proviene de digitalización
        /// </summary>
        /// <param name="codCronogramaTexto"></param>
        /// <param name="lista"></param>
        /// <returns></returns>
        public async Task MarcarParaAsignarIntCesantiasAPIAsync(string codCronogramaTexto, List<IntCesantiasSeleccionado> lista)
        {
            // Same order as the removal method: a synchronous local mark, then a remote call for
            // just the items belonging to the API-enabled entity. This request also carries the
            // schedule text code.
            MarcarParaAsignarIntCesantias(codCronogramaTexto, lista);

            PrestacionEconomicaPrc _prestacionEconomicaPrc = new(Motor);
            var listaEntidades = await _prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            Entidad_MH entidad = listaEntidades.FirstOrDefault(x => x.USARAPI == "S");
            var listaDorlenex = lista.Where(x => x.CodEntidad == entidad?.CODENTIDAD).ToList();

            if (entidad != null && listaDorlenex.Any())//trabaja con el api si esta habilitado y si existe registros de digitalización a retirar
            {
                try
                {
                    await ClienteApiDorlenex.ConsumirApiConfigurada<ResponseOk_M, RequestAsignarCronogramaIntCes>
                    (
                        method: Comun.Enums.MetodosHttpEnum.Post,
                        solicitud: new RequestAsignarCronogramaIntCes
                        {
                            CodCronogramaTexto = codCronogramaTexto,
                            Lista = listaDorlenex,
                            CodEntidad = entidad.CODENTIDAD,
                        },
                        motor: Motor,
                        url: Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,//nombre en appsettings.json Home
                        configuracion: "FMCES_ASIGCRONOGRAMAINTCES"//nombre en archivo de configuración para controlar el nombre de los métodos que se llaman en la bd 
                    );
                }
                catch (Exception ex)
                {
                    // The wrapped exception keeps the original as its inner exception. The local
                    // marking done earlier stays in place.
                    throw new Exception("Error API Bogotá Asignado cronograma: " + ex.Message, ex);
                }

            }
        }

        /// <summary>
        /// Marca una lista de intereses de cesantias para ser liquidados o en calculo
        /// </summary>
        /// <param name="codCronogramaTexto"></param>
        /// <param name="lista"></param>
        /// <returns></returns>
        public void MarcarParaAsignarIntCesantias(string codCronogramaTexto, List<IntCesantiasSeleccionado> lista)
        {
            // Blocks on the asynchronous database call in the same way as
            // RemoverCronogramaIntCesantias.
            _cronogramaBD.MarcarParaAsignarIntCesantiasAsync(codCronogramaTexto, lista).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Inserta pago de prestación según el API 
        /// </summary>
        /// <param name="asignarPagoPrestacion"></param>
        /// <returns></returns>
        public async Task InsertarAsignarPagoPrestacion(PagoPrestacion_MFM asignarPagoPrestacion)
        {
            // Pass-through insert of a payment record for a prestación.
            await _cronogramaBD.InsertarPagoPrestacion(asignarPagoPrestacion);
        }

        /// <summary>
        /// Actualizar pago de prestación  según el API
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <param name="estado"></param>
        /// <returns></returns>
        public async Task ActualizarAsignarPagoPrestacion(decimal codPrestacionEconomica, string estado)
        {
            // Overload without an expected state. The database layer receives only the key and the
            // new state.
            await _cronogramaBD.ActualizarPagoPrestacion(codPrestacionEconomica, estado);
        }

        /// <summary>
        /// Actualizar pago de prestación  según el API, método nuevo validando amarre por transaccion
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <param name="estado"></param>
        /// <returns></returns>
        public async Task ActualizarAsignarPagoPrestacion(decimal codPrestacionEconomica, string estado, string estadoEsperado, string accion = "cambiar")
        {
            // Passes the expected state and action (default "cambiar") through to the database
            // layer, which decides how they are applied.
            await _cronogramaBD.ActualizarPagoPrestacion(codPrestacionEconomica, estado, estadoEsperado, accion);
        }

        /// <summary>
        /// Obtiene la lista de pagos de prestación del cronograma
        /// </summary>
        /// <param name="codCronogramaTexto"></param>
        /// <returns></returns>
        public async Task<List<PagoPrestacion_MFM>> SeleccionarPagoPrestacionLista(string codCronogramaTexto)
        {
            return await _cronogramaBD.SeleccionarPagoPrestacionLista(codCronogramaTexto);
        }

        /// <summary>
        /// Inserta pago de auxilios según el API 
        /// </summary>
        /// <param name="pagoAuxilios"></param>
        /// <returns></returns>
        public async Task InsertarAsignarPagoAuxilios(PagoAuxilios_MFM pagoAuxilios)
        {
            await _cronogramaBD.InsertarPagoAuxilios(pagoAuxilios);
        }

        /// <summary>
        /// Actualizar pago de auxilios según el API
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <param name="estado"></param>
        /// <returns></returns>
        public async Task ActualizarAsignarPagoAuxilios(decimal codPrestacionEconomica, decimal codAuxilioBeneficiario, string estado, string estadoEsperado, string accion = "cambiar")
        {
            // Same shape as the prestación overload, keyed additionally by the beneficiary's
            // auxilio code.
            await _cronogramaBD.ActualizarPagoAuxilios(codPrestacionEconomica, codAuxilioBeneficiario, estado, estadoEsperado, accion);
        }

        /// <summary>
        /// Remover pago de auxilios para gestite del API este proceso
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codAuxilioBeneficiario"></param>
        /// <param name="estado"></param>
        /// <returns></returns>
        public async Task RemoverPagoAuxilios(decimal codPrestacion, decimal codAuxilioBeneficiario, string estado)
        {
            // Pass-through removal keyed by prestación, beneficiary and state.
            await _cronogramaBD.RemoverPagoAuxilios(codPrestacion, codAuxilioBeneficiario, estado);
        }


        /// <summary>
        /// Obtiene los datos para aplicar cronograma en ordenes de trabajo según el filtro aplicado
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public async Task<List<AplicarCronogramaOTItem>> CargarFiltroOTAsync(AplicarCronogramaOTFiltro filtro)
        {
            // The state filter is read from configuration as a comma-separated list and parsed
            // into decimals. Any entry that is not a number makes decimal.Parse throw a
            // FormatException before the query runs.
            var filtroEstado = Motor.LeerConfiguracion2("PREOT_FILTROCR", "23,24,25,27").Split(',').Select(decimal.Parse).ToList();
            return await _cronogramaBD.CargarFiltroOTAsync(filtro, filtroEstado);
        }

        /// <summary>
        /// Obtiene los datos según el filtro aplicado
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public async Task<List<AplicarCronogramaOTItem>> CargarFiltroOTAsyncAPI(AplicarCronogramaOTFiltro filtro)
        {
            List<AplicarCronogramaOTItem> filtroLista = new();

            // Reuses the local OT query, so the configured state filter applies to the local part
            // only. The remote part receives only the filter object.
            var lista = await CargarFiltroOTAsync(filtro);
            if (lista != null && lista.Any())
                filtroLista.AddRange(lista);

            PrestacionEconomicaPrc _prestacionEconomicaPrc = new(Motor);
            var listaEntidad = await _prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            Entidad_MH entidad = listaEntidad.FirstOrDefault(x => x.USARAPI == "S");
            if (entidad != null)//trabaja con api
            {
                // Unlike the non-OT variant, the remote endpoint is resolved from the
                // configuration key "APICRO_CARGARFILOT" instead of a settings property.
                lista = await
                    ClienteApiDorlenex.ConsumirApiConfigurada<List<AplicarCronogramaOTItem>, AplicarCronogramaOTFiltro>
                    (
                        MetodosHttpEnum.Post,
                        filtro,
                        Motor,
                        Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                        "APICRO_CARGARFILOT",
                        null,
                        string.Empty
                    );

                if (lista != null && lista.Any())
                    filtroLista.AddRange(lista);
            }

            return filtroLista;
        }


        /// <summary>
        /// Inserta pagoOT según el API 
        /// </summary>
        /// <param name="pagoPresOT"></param>
        /// <returns></returns>
        public async Task InsertarAsignarPagoOT(PagoPresOT_MFM pagoPresOT)
        {
            // Pass-through insert of an OT payment record.
            await _cronogramaBD.InsertarPagoOT(pagoPresOT);
        }

        /// <summary>
        /// Actualizar pagoOT según el API
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="estado"></param>
        /// <param name="codBeneficiarioOT"></param>
        /// <returns></returns>
        public async Task ActualizarAsignarPagoOT(decimal codPrestacion, string estado, string estadoEsperado, decimal codBeneficiarioOT, string accion = "cambiar")
        {
            // Forwards the key, new state, expected state, OT beneficiary and action (default
            // "cambiar") unchanged to the database layer.
            await _cronogramaBD.ActualizarPagoOT(codPrestacion, estado, estadoEsperado, codBeneficiarioOT, accion);
        }
    }
}
