/*
 * Loads, merges and updates interest-on-cesantías records ("asignados") spread across several
 * entity databases and one remote entity reached through an HTTP API. Each read method first
 * queries the local database, then, when the entity list contains an entry with USARAPI = "S",
 * repeats the same operation remotely through EjecutarApi under a configuration key, appends the
 * remote rows and usually deduplicates them. Writes and per-record reads go to the remote API only
 * when the record's entity code equals that external entity's code, and otherwise to the local
 * database. CargarDetalleIntCesantias drives the heaviest path: it gathers payments, paid
 * benefits, cesantías values, vinculaciones, prescriptions and FNA balances, and recomputes and
 * stores yearly FNA interest. The methods shaped (request, Motor?) match the delegate parameter of
 * EjecutarApi and serve as the local counterparts of the remote operations.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.FM;
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.Proceso.PE;
using System.Linq;
using FendaNo.Modelo.HG;
using FendaNo.Comun.Enums;

namespace FendaNo.Proceso.FM
{
    /// <summary>
    /// Every helper processor is created per call around the same Motor; its user drives the role
    /// checks and its settings supply the remote API base URL.
    /// </summary>
    public class IntCesantiasPrc : BasePrc
    {
        /// <summary>
        /// Created once from the constructor's motor, so Local methods that read through this field
        /// use it whatever motor argument they receive.
        /// </summary>
        private readonly IntCesantiasBD _intCesantiasBD;
        /// <summary>
        /// Used only for role checks against Motor.Usuario.
        /// </summary>
        private readonly UsuarioBD _usuarioBD;

        public IntCesantiasPrc(Motor motor) : base(motor)
        {
            _intCesantiasBD = new IntCesantiasBD(motor);
            _usuarioBD = new UsuarioBD(motor);
        }

        /// <summary>
        /// Both result lists are cleared before the type check, so a failed or switched search
        /// never leaves rows from an earlier call. "PER" fills FiltroLista with record rows and
        /// "ENT" fills EntidadLista with per-entity rows. Both need a Periodo, and any other type
        /// throws with the lists already empty.
        /// </summary>
        public async Task CargarFiltroIntCesantiasAsync(AplicarCronogramaIntCesantiasFiltro filtro)
        {
            filtro.FiltroLista = null;
            filtro.EntidadLista = null;
            if (filtro.TipoBusqueda == "PER")
            {
                if (!filtro.Periodo.HasValue)
                    throw new ApplicationException("Debe elegir un periodo válido");
                filtro.FiltroLista = await CargarFiltroIntCesantiasAPIAsync(filtro);
            }
            else if (filtro.TipoBusqueda == "ENT")
            {
                if (!filtro.Periodo.HasValue)
                    throw new ApplicationException("Debe elegir un periodo válido");
                filtro.EntidadLista = await CargarFiltroIntCesantiasEntidadAPIAsync(filtro);
            }
            else
                throw new ApplicationException("Tipo desconocido. Valor: " + filtro.TipoBusqueda);
        }

        /// <summary>
        /// The result is the local rows followed by the rows of the first entity flagged USARAPI =
        /// "S", with no deduplication, truncated to 500 items.
        /// </summary>
        public async Task<List<AplicarCronogramaIntCesantiasItem>> CargarFiltroIntCesantiasAPIAsync(AplicarCronogramaIntCesantiasFiltro filtro)
        {
            List<AplicarCronogramaIntCesantiasItem> lista = CargarFiltroIntCesantiasLocal(filtro);
            //buscar en otra entidad y juntarlos
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            List<Entidad_MH> entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            // Only the first flagged entity is used. With none, the method returns local rows
            // alone.
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");
            if (entidadExterna != null)
            {
                try
                {
                    var conexionext = await prestacionEconomicaPrc.SeleccionarConexionAsync(entidadExterna.CODCONEXION);
                    // The remote side receives the same filter object under the key
                    // "FMCES_CARGARFILTROINTCES". Its rows are appended after the local ones.
                    var responseApi = EjecutarApi<AplicarCronogramaIntCesantiasFiltro, List<AplicarCronogramaIntCesantiasItem>>(
                        Motor, CargarFiltroIntCesantiasLocal, filtro, MetodosHttpEnum.Post,
                        "FMCES_CARGARFILTROINTCES");
                    lista.AddRange(responseApi);
                }
                catch (Exception ex)
                {
                    // Any failure, including the connection lookup, is rethrown with the original
                    // as inner exception. One failing remote call aborts the whole search instead
                    // of returning only local rows.
                    throw new Exception("Error API Bogotá Cargar Filtro Int Cesantia: " + ex.Message, ex);
                }
            }

            // Local rows come first, so the cap drops remote rows before local ones: 480 local
            // plus 50 remote returns all 480 local and the first 20 remote.
            return lista.Take(500).ToList();
        }

        /// <summary>
        /// The (filter, Motor?) shape matches Func&lt;T2, Motor, T1&gt; in EjecutarApi. It blocks
        /// on the async database call through .Result.
        /// </summary>
        public List<AplicarCronogramaIntCesantiasItem> CargarFiltroIntCesantiasLocal(AplicarCronogramaIntCesantiasFiltro filtro, Motor? motor = null)
        {
            return _intCesantiasBD.CargarFiltroIntCesantiasAsync(filtro).Result;
        }

        /// <summary>
        /// Same merge as CargarFiltroIntCesantiasAPIAsync, but for per-entity rows, with no 500-row
        /// cap and no deduplication.
        /// </summary>
        public async Task<List<AplicarCronogramaIntCesantiasEntidad>> CargarFiltroIntCesantiasEntidadAPIAsync(AplicarCronogramaIntCesantiasFiltro filtro)
        {
            List<AplicarCronogramaIntCesantiasEntidad> lista = CargarFiltroIntCesantiasEntidadLocal(filtro);
            //buscar en otra entidad y juntarlos
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            List<Entidad_MH> entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");
            if (entidadExterna != null)
            {
                try
                {
                    var conexionext = await prestacionEconomicaPrc.SeleccionarConexionAsync(entidadExterna.CODCONEXION);
                    var responseApi = EjecutarApi<AplicarCronogramaIntCesantiasFiltro, List<AplicarCronogramaIntCesantiasEntidad>>(
                        Motor, CargarFiltroIntCesantiasEntidadLocal, filtro, MetodosHttpEnum.Post,
                        "FMCES_CARGARFILTROINTCESENT");
                    lista.AddRange(responseApi);
                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Cargar Filtro Entidad Int Cesantias: " + ex.Message, ex);
                }
            }
            return lista;
        }

        /// <summary>
        /// Blocks on the async query through .Result. Its signature fits the delegate shape of
        /// EjecutarApi.
        /// </summary>
        public List<AplicarCronogramaIntCesantiasEntidad> CargarFiltroIntCesantiasEntidadLocal(AplicarCronogramaIntCesantiasFiltro filtro, Motor? motor = null)
        {
            return _intCesantiasBD.CargarFiltroIntCesantiasEntidad(filtro).Result;
        }

        /// <summary>
        /// Awaitable counterpart that returns only local per-entity rows.
        /// </summary>
        public async Task<List<AplicarCronogramaIntCesantiasEntidad>> CargarFiltroIntCesantiasEntidad(AplicarCronogramaIntCesantiasFiltro filtro)
        {
            return await _intCesantiasBD.CargarFiltroIntCesantiasEntidad(filtro);
        }

        /// <summary>
        /// The total comes from the local database only. Remote rows merged by the API methods are
        /// not counted in it.
        /// </summary>
        public async Task<decimal> CargarTotalFiltroIntCesantiasAsync(AplicarCronogramaIntCesantiasFiltro filtro)
        {
            return await _intCesantiasBD.CargarTotalFiltroIntCesantiasAsync(filtro);
        }

        /// <summary>
        /// Either of the two roles is enough. The record is looked up locally first and remotely if
        /// missing, and its detail is then assembled from many sources.
        /// </summary>
        public async Task<DetalleIntCesantiasViewModel> CargarDetalleIntCesantias(decimal codEntidad, decimal codAsignado)
        {
            var tieneRol = await _usuarioBD.TieneAlgunRol(Motor.Usuario, "SustanciarIntCesan",
                "AsignarCronogramaIntCesan");
            if (!tieneRol)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = SustanciarIntCesan ó AsignarCronogramaIntCesan");

            // The entity and record codes from the caller drive the local lookup and the remote
            // fallback.
            var asignado = await SeleccionarAsignadoIntCesantiasAPI(new RequestConsultarAsignado { CodAsignado = codAsignado, CodEntidad = codEntidad });
            //buscar info
            var modelo = await CargarInfoDetalleIntCesantias(asignado);
            //enviar valor es codEntidad para saber la fuente
            modelo.CodEntidad = codEntidad;
            // Identity fields are set after CargarInfoDetalleIntCesantias returns, because that
            // method builds a fresh model that does not hold them.
            modelo.CodAsignado = codAsignado;
            modelo.CodEmpleado = asignado.CODEMPLEADO;
            modelo.Nombres = asignado.Nombres;
            modelo.Asignado = asignado;
            // The process log is read from the local database only, with the requested entity and
            // record codes.
            modelo.LogProceso = await _intCesantiasBD.SeleccionarLogProcesoIntereses(codEntidad, codAsignado);
            return modelo;
        }

        /// <summary>
        /// The local record wins and is returned without any remote call. Only when the local
        /// lookup yields null is the first USARAPI = "S" entity queried. The result stays null when
        /// neither source finds the record.
        /// </summary>
        public async Task<AsignadoIntCesantias_MFM> SeleccionarAsignadoIntCesantiasAPI(RequestConsultarAsignado request)
        {
            var asignado = SeleccionarAsignadoIntCesantiasLocal(request);

            //buscar en otra entidad y juntarlos
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            List<Entidad_MH> entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();

            if (asignado != null)
                return asignado;
            //Si no se logra consultar con esta entidad se usa la que tiene ApiProxy (Sap) para buscarlo

            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");
            if (entidadExterna != null)
            {
                try
                {
                    var conexionext = await prestacionEconomicaPrc.SeleccionarConexionAsync(entidadExterna.CODCONEXION);
                    // The remote result replaces the null local result.
                    var responseApi = EjecutarApi<RequestConsultarAsignado, AsignadoIntCesantias_MFM>(
                        Motor, SeleccionarAsignadoIntCesantiasLocal, request, MetodosHttpEnum.Post,
                        "FMCES_CONULTASIGNADOINT");
                    asignado = responseApi;
                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Seleccionado Asignado Int Cesantias: " + ex.Message, ex);
                }
            }

            return asignado;
        }

        /// <summary>
        /// Nullable because a record missing locally is the signal for the remote fallback. Blocks
        /// on the async query.
        /// </summary>
        public AsignadoIntCesantias_MFM? SeleccionarAsignadoIntCesantiasLocal(RequestConsultarAsignado request, Motor? motor = null)
        {
            return _intCesantiasBD.SeleccionarAsignadoIntCesantias(request.CodEntidad, request.CodAsignado).Result;
        }

        /// <summary>
        /// The order of steps matters. Payments and paid benefits feed the prescription request.
        /// Prescriptions, vinculaciones, payments and cesantías values together feed
        /// ValoresCesantiasLista. Balances are then copied, the FNA balance and affiliation are
        /// read, and FNA interest is computed and stored.
        /// </summary>
        public async Task<DetalleIntCesantiasViewModel> CargarInfoDetalleIntCesantias(AsignadoIntCesantias_MFM asignado)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            PagoCesantiaPrc pagoCesantiaPrc = new PagoCesantiaPrc(Motor);
            DetalleIntCesantiasViewModel modelo = new DetalleIntCesantiasViewModel();

            // Here the request's CodAsignado carries the employee code (CODEMPLEADO), not the
            // record code. The Local helpers pass that field to employee-based queries.
            var prestacionEconomicaLista = await SeleccionarPrestacionPagadaNormalAPI(new RequestConsultarAsignado() { CodAsignado = asignado.CODEMPLEADO, CodEntidad = asignado.CODENTIDAD });
            // Payment rows are used twice: for the prescription request and for the cesantías
            // value list.
            var pagosCesantias = await SeleccionarPagoCesantiaAPI(
                new RequestConsultarAsignado() { CodAsignado = asignado.CODEMPLEADO, CodEntidad = asignado.CODENTIDAD });

            // Cesantías values come from the first internal entity with rows plus the remote
            // entity.
            var valoresCesantias = await SeleccionarValoresCesantiasAPI(new RequestConsultarAsignado() { CodAsignado = asignado.CODEMPLEADO, CodEntidad = asignado.CODENTIDAD });

            // Vinculaciones from all entities are needed later by
            // SeleccionarValoresCesantiasLista.
            modelo.VinculacionLista = await CargarVinculacionLista(asignado.CODEMPLEADO);
            modelo.FechaDefuncion = asignado.FECHADEFUNCION;

            // Each paid benefit is flattened into one display row. When RespuestaPrestacion is
            // missing, the act number and act date become null.
            if (!prestacionEconomicaLista.EsListaVacia())
            {
                modelo.PrestacionLista = prestacionEconomicaLista
                    .Select(x => new DetalleIntCesPrestacion
                    {
                        TipoPrestacion = x.TipoPrestacion.TIPOPRESTACION,
                        NumeroRadicacion = x.PrestacionEconomica.NUMERONURF,
                        FechaRadicacion = x.PrestacionEconomica.FECHANURF,
                        NumeroActoAdministrativo = x.RespuestaPrestacion?.NUMEROACTOADMINISTRATIVO,
                        FechaActoAdministrativo = x.RespuestaPrestacion?.FECHAACTOADMINISTRATIVO,
                        FechaPago = x.PrestacionEconomica.FECHAPAGO,
                        Valor = x.PrestacionEconomica.VALOR,
                        Entidad = x.Entidad.ENTIDAD
                    })
                    .ToList();
            }

            // The prescription query combines the record's reference date, the merged payments and
            // the raw benefit entities.
            RequestConsultarPrescripcion consultaPrescripcion = new()
            {
                CodEmpleado = asignado.CODEMPLEADO,
                CodEntidad = asignado.CODENTIDAD,
                Fecha = asignado.FECHA,
                PagoCesantia = pagosCesantias,
                PrestacionesEconomicas = prestacionEconomicaLista.Select(x => x.PrestacionEconomica).ToList()
            };
            List<EmpleadoPrescripcion_MPE> prescripciones = ObtenerPrescripcionesEntidades(consultaPrescripcion);

            //Dejar estas líneas y salen las entidades
            modelo.ValoresCesantiasLista = prestacionEconomicaPrc.SeleccionarValoresCesantiasLista(asignado.CODEMPLEADO, asignado.FECHA.Year, prescripciones, modelo.VinculacionLista, pagosCesantias, valoresCesantias);

            // Balances, interest and embargo discount are copied from the record as stored. They
            // are not recomputed here.
            modelo.Saldo = asignado.SALDO;
            modelo.SaldoFinal = asignado.SALDOFINAL;
            modelo.ValorInteres = asignado.VALORINTERES;
            modelo.ValorDescuentoEmbargo = asignado.VALORDESCUENTOEMBARGO;

            // Null when the document number is not numeric, because CargarSaldoFNA returns early
            // in that case.
            modelo.SaldoFNA = await CargarSaldoFNA(asignado.CODTIPODOCUMENTO, asignado.NUMERODOCUMENTO);

            AfiliacionFondo_MFM? afiliacionFondo = await prestacionEconomicaPrc.ObtenerAfiliacionFondo(asignado.CODEMPLEADO);
            // Only the two affiliation dates depend on finding an affiliation. SaldoSumCesantias
            // is the same sum of VALORCESANTIAS in both branches, and it is null when
            // ValoresCesantiasLista is null.
            if (afiliacionFondo != null)
            {
                modelo.FechaAfiliacionGalbedex = afiliacionFondo.FECHAAFILIACION;
                modelo.FechaCortePrestacion = afiliacionFondo.FECHACORTEPRESTACION;

                int fechaCorte = afiliacionFondo.FECHACORTEPRESTACION?.Year ?? afiliacionFondo.FECHAAFILIACION.Year;
                modelo.SaldoSumCesantias = modelo.ValoresCesantiasLista?.Sum(v => v.ValoresCesantias.VALORCESANTIAS);
            }
            else
            {
                modelo.SaldoSumCesantias = modelo.ValoresCesantiasLista?.Sum(v => v.ValoresCesantias.VALORCESANTIAS);
            }

            //calculo de intereses a anticipos: 
            if (Util.ValidarNumero(asignado.NUMERODOCUMENTO))
            {
                // The numeric check guards Convert.ToDecimal. The record's year bounds the
                // interest walk. Besides returning values, this call writes the computed yearly
                // rows through InsertarFNADet, so opening a detail also stores data. With a
                // non-numeric document, all four FNA fields stay unset.
                var InteresesFNA = await ObtenerInteresesFNAAsync(asignado.CODTIPODOCUMENTO, Convert.ToDecimal(asignado.NUMERODOCUMENTO), asignado.FECHA.Year);
                modelo.AnticiposFNA = InteresesFNA.AnticiposFNA;
                modelo.ValoresReportadosFNA = InteresesFNA.ValoresReportadosFNA;
                modelo.SaldoTotalFNA = InteresesFNA.SaldoTotalFNA;
                modelo.ValoresFNA = InteresesFNA.ListaValoresIntereses;
            }

            // Embargos are looked up by the document number string, without the numeric check used
            // above.
            modelo.EmbargosLista = await prestacionEconomicaPrc.ObtenerEmbargosXNumDocumento(asignado.NUMERODOCUMENTO);
            return modelo;
        }

        /// <summary>
        /// Merges local payment rows with rows from the external entity, then keeps one row per
        /// employee, entity and period.
        /// </summary>
        public async Task<List<PagoCesantia_MCL>> SeleccionarPagoCesantiaAPI(RequestConsultarAsignado request)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            // The local query runs with this instance's Motor passed explicitly.
            List<PagoCesantia_MCL>? pagos = SeleccionarPagoCesantiaLocal(request, Motor);

            //buscar en otra entidad y juntarlos
            List<Entidad_MH> entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");

            if (entidadExterna != null)
            {
                try
                {
                    //cambiar el filtro de envio y la entidad en la consulta local
                    var conexionext = await prestacionEconomicaPrc.SeleccionarConexionAsync(entidadExterna.CODCONEXION);
                    // The caller's request object is modified: its CodEntidad becomes the external
                    // entity's code before it is sent. CargarInfoDetalleIntCesantias builds a
                    // fresh request for each call, so it is not affected.
                    request.CodEntidad = entidadExterna.CODENTIDAD;
                    var responseApi = EjecutarApi<RequestConsultarAsignado, List<PagoCesantia_MCL>>(
                        Motor, SeleccionarPagoCesantiaLocal, request, MetodosHttpEnum.Post,
                        "FMCES_CARGARPAGOCESANTIAS");
                    // Remote rows are appended after the local ones.
                    pagos.AddRange(responseApi);
                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Seleccionado Pago Cesantia: " + ex.Message, ex);
                }
            }

            // DistinctBy keeps the first occurrence. When a local and a remote row share employee,
            // entity and period, the local row survives.
            return pagos.DistinctBy(x => new { x.CODEMPLEADO, x.CODENTIDAD, x.PERIODO }).ToList();

        }

        /// <summary>
        /// Uses the motor argument rather than the field-based data access. CodAsignado is passed
        /// as the employee code.
        /// </summary>
        public List<PagoCesantia_MCL> SeleccionarPagoCesantiaLocal(RequestConsultarAsignado request, Motor? motor = null)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
            return prestacionEconomicaPrc.ObtenerPagoCesantia(request.CodAsignado);
        }

        /// <summary>
        /// The local part is not the current database. It comes from SeleccionarValoresCesantias,
        /// which scans the internal entities. The remote rows are then appended.
        /// </summary>
        public async Task<List<ValoresCesantias_MPE>> SeleccionarValoresCesantiasAPI(RequestConsultarAsignado request)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            List<ValoresCesantias_MPE>? valores = await SeleccionarValoresCesantias(request);

            //buscar en otra entidad y juntarlos
            List<Entidad_MH> entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();

            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");

            if (entidadExterna != null)
            {
                try
                {
                    //cambiar el filtro de envio y la entidad en la consulta local
                    var conexionext = await prestacionEconomicaPrc.SeleccionarConexionAsync(entidadExterna.CODCONEXION);
                    // As in SeleccionarPagoCesantiaAPI, this overwrites the caller's CodEntidad
                    // with the external entity's code before sending.
                    request.CodEntidad = entidadExterna.CODENTIDAD;
                    var responseApi = EjecutarApi<RequestConsultarAsignado, List<ValoresCesantias_MPE>>(
                        Motor, SeleccionarValoresCesantiasLocal, request, MetodosHttpEnum.Post,
                        "FMCES_CARGARVALORESCESANT");
                    valores.AddRange(responseApi);
                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Seleccionado Valores Cesantias: " + ex.Message, ex);
                }
            }
            // Deduplication compares all seven fields, so two rows that differ only in one amount,
            // such as VALORINTERESES, both survive.
            return valores.DistinctBy(x => new { x.CODEMPLEADO, x.CODENTIDAD, x.PERIODO, x.VALORCESANTIAS, x.VALORINTERESES, x.VALORPRESTACIONESPAR, x.VALORPRESTACIONESDEF }).ToList();

        }

        /// <summary>
        /// The entity processor is built from the motor argument and request.Conexion, so the
        /// connection carried in the request chooses the database. The settings come from this
        /// instance's Motor.
        /// </summary>
        public List<ValoresCesantias_MPE> SeleccionarValoresCesantiasLocal(RequestConsultarAsignado request, Motor? motor = null)
        {
            PrestacionEconomicaEntidadPrc prestacionEconomicaPrc = new PrestacionEconomicaEntidadPrc(motor,request.Conexion, Motor.Settings);
            return prestacionEconomicaPrc.ObtenerValorCesantias(request.CodAsignado);
        }

        /// <summary>
        /// Scans entities that neither use the API nor carry IGNORARALCONSOLIDAR = "S", and returns
        /// the rows of the first one that has any.
        /// </summary>
        public async Task<List<ValoresCesantias_MPE>> SeleccionarValoresCesantias(RequestConsultarAsignado request)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            List<ValoresCesantias_MPE> respuesta = new List<ValoresCesantias_MPE>();

            List<Entidad_MH> entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();

            //Hacemos el llamado a las otras entidades
            var entidadFiltrada = entidadLista.Where(x => x.USARAPI != "S" && x.IGNORARALCONSOLIDAR !="S").ToList();
            // Entity list order decides the winner. With entities A (no rows), B (rows) and C, B's
            // rows are returned and C is never queried.
            foreach (var item in entidadFiltrada)
            {
                var conexion = await prestacionEconomicaPrc.SeleccionarConexionAsync(item.CODCONEXION);
                // An entity whose connection cannot be found is skipped rather than failing the
                // scan.
                if (conexion == null)
                {
                    continue;
                }
                PrestacionEconomicaEntidadPrc prestacionEconomicaEntidadPrc = new(Motor, conexion, Motor.Settings);
                respuesta = prestacionEconomicaEntidadPrc.ObtenerValorCesantias(request.CodAsignado);

                if (respuesta.Any()) return respuesta;
            }
            // Empty when no qualifying entity returned rows or none qualified.
            return respuesta;

        }

        /// <summary>
        /// Merges local paid benefits with the external entity's, then keeps one row per benefit
        /// code.
        /// </summary>
        public async Task<List<PrestacionEconomica_M>> SeleccionarPrestacionPagadaNormalAPI(RequestConsultarAsignado request)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            List<PrestacionEconomica_M>? prestaciones = SeleccionarPrestacionPagadaLocal(request, Motor);

            //buscar en otra entidad y juntarlos
            List<Entidad_MH> entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");

            if (entidadExterna != null)
            {
                try
                {
                    var conexionext = await prestacionEconomicaPrc.SeleccionarConexionAsync(entidadExterna.CODCONEXION);
                    // Unlike the payment and value lookups, the request is sent unchanged. Its
                    // CodEntidad still holds the record's entity.
                    var responseApi = EjecutarApi<RequestConsultarAsignado, List<PrestacionEconomica_M>>(
                        Motor, SeleccionarPrestacionPagadaLocal, request, MetodosHttpEnum.Post,
                        "FMCES_CARGARPRESPAGADA");
                    prestaciones.AddRange(responseApi);
                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Seleccionado Prestaciones Pagas: " + ex.Message, ex);
                }
            }

            // The key is PrestacionEconomica.CODPRESTACIONECONOMICA. On a clash the local row wins
            // because it comes first.
            return prestaciones.DistinctBy(x => x.PrestacionEconomica.CODPRESTACIONECONOMICA).ToList();
        }

        /// <summary>
        /// Blocks on the async query. CodAsignado is used as the employee code.
        /// </summary>
        public List<PrestacionEconomica_M> SeleccionarPrestacionPagadaLocal(RequestConsultarAsignado request, Motor? motor = null)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
            return prestacionEconomicaPrc.SeleccionarPrestacionPagadaNormalLista(request.CodAsignado).Result;
        }

        /// <summary>
        /// Returns, for each listed employee, all vinculaciones across entities plus the latest
        /// one. Only employees whose latest vinculación belongs to codEntidad are kept.
        /// </summary>
        public List<EmpleadoVinculaciones> ListaVinculacionesXEntidad(List<decimal> listaCodEmpleados, decimal codEntidad)
        {
            List<EmpleadoEntidadActiva> vinculaciones = new();
            OperacionesMultientidadPrc mPrc = new OperacionesMultientidadPrc(Motor);
            // Entities and connections are loaded once and matched in memory, unlike
            // CargarVinculacionLista, which fetches a connection per entity.
            var entidades = mPrc.ObtenerEntidades();
            var conexiones = mPrc.CargarConexiones();

            var entidadExterna = entidades.FirstOrDefault(x => x.USARAPI == "S");

            foreach (var item in entidades)
            {
                // Entity code 99999 is always excluded from the direct queries.
                if (item.CODENTIDAD == 99999)
                    continue;
                // Only active connections are queried. The USARAPI = "S" entity is not excluded
                // here, so with an active connection it is read both directly and through the API
                // below. The deduplication after the loop absorbs the overlap.
                var conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");
                if (conexion == null)
                {
                    continue;
                }
                PrestacionEconomicaEntidadPrc prestacionEconomicaEntidadPrc = new(Motor, conexion, Motor.Settings);
                RequestListaVinculaciones request = new()
                {
                    CodEntidad = item.CODENTIDAD,
                    Entidad = item.ENTIDAD,
                    ListaCodEmpleado = listaCodEmpleados,
                };
                // Each entity contributes its rows for the whole employee list in one call.
                vinculaciones.AddRange(prestacionEconomicaEntidadPrc.ListaUltimaVinculacion(request));
            }

            if (entidadExterna != null)
            {
                try
                {
                    // The processor built here serves as the delegate target handed to
                    // EjecutarApi. The rows themselves come from the remote endpoint
                    // "FMCES_ULTVINCULACION".
                    var conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == entidadExterna.CODCONEXION);
                    PrestacionEconomicaEntidadPrc prestacionEconomicaEntidadPrc = new(Motor, conexion, Motor.Settings);
                    RequestListaVinculaciones request = new()
                    {
                        CodEntidad = entidadExterna.CODENTIDAD,
                        Entidad = entidadExterna.ENTIDAD,
                        ListaCodEmpleado = listaCodEmpleados,
                    };
                    //Este es el método utilizado en una entidad, pero se usa para llamar a la otra
                    var responseApi = EjecutarApi<RequestListaVinculaciones, List<EmpleadoEntidadActiva>>(
                        Motor, prestacionEconomicaEntidadPrc.ListaUltimaVinculacion, request, MetodosHttpEnum.Post, "FMCES_ULTVINCULACION");
                    vinculaciones.AddRange(responseApi);
                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Seleccionado Ultima Vinculación: " + ex.Message, ex);
                }
            }

            // First removes exact key duplicates per entity, vinculación number and employee. Then
            // rows with the same number, entry date, start date, retirement date and entity are
            // collapsed, keeping the first.
            vinculaciones = vinculaciones.DistinctBy(x => new { x.CODENTIDAD, x.NUMVINCULACION, x.CODEMPLEADO }).ToList();
            //Se agrupan y se dejan en un solo registro las vinculaciones iguales.
            vinculaciones = vinculaciones.GroupBy(x => new { x.NUMVINCULACION, x.FECHAINGRESOEMPRESA, x.FECHAINI, x.RETIROFECHA, x.CODENTIDAD })
                         .Select(g => g.First())
                         .ToList();
            // Open vinculaciones (no RETIROFECHA) sort first because true orders above false in a
            // descending sort, then by latest retirement date. Example: an employee retired from
            // entity 1 with an open vinculación in entity 2 has entity 2 as UltimaVinculacion, and
            // is kept only when codEntidad is 2.
            List<EmpleadoVinculaciones> respuesta = vinculaciones.GroupBy(x => x.CODEMPLEADO).Select(x => new EmpleadoVinculaciones
            {
                CodEmpleado = x.Key.Value,
                Vinculaciones = x.OrderByDescending(y => !y.RETIROFECHA.HasValue).ThenByDescending(y => y.RETIROFECHA).ToList(),
                UltimaVinculacion = x.OrderByDescending(y => !y.RETIROFECHA.HasValue).ThenByDescending(y => y.RETIROFECHA).FirstOrDefault(),
            }).Where(x => x.UltimaVinculacion.CODENTIDAD == codEntidad).ToList();


            return respuesta;
        }

        /// <summary>
        /// The employee's prescription base is computed from the record's entity, employee,
        /// reference date and payments. It is then combined with the vinculaciones and paid
        /// benefits of the employees whose latest vinculación is in that entity.
        /// </summary>
        public List<EmpleadoPrescripcion_MPE> ObtenerPrescripcionesEntidades(RequestConsultarPrescripcion request, Motor? motor = null)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            var prescripcion = prestacionEconomicaPrc.ObtenerEmpleadoPrescripcion(request.CodEntidad, request.CodEmpleado, request.Fecha, request.PagoCesantia);
            List<EmpleadoPrescripcion_MPE> prescripciones = new List<EmpleadoPrescripcion_MPE>();
            // Passing the employee codes found in the prescription base restricts the vinculación
            // lookup to those employees.
            var listaVinculaciones = ListaVinculacionesXEntidad(prescripcion.Select(x => x.CodEmpleado).ToList(), request.CodEntidad);

            foreach (var item in listaVinculaciones)
            {
                prescripciones = prestacionEconomicaPrc.ObtenerPrescripcionesXEntidad(item.CodEmpleado, item.Vinculaciones, request.PrestacionesEconomicas);
            }

            // One prescription is kept per cut-off date and vinculación number, the first one
            // listed. The result is empty when no employee passed the entity filter.
            List<EmpleadoPrescripcion_MPE> respuesta = prescripciones
                .GroupBy(x => new { x.FECHACORTE, x.NUMVINCULACION })
                .Select(g => g.First())
                .ToList();
            return respuesta;
        }

        /// <summary>
        /// Computes the FNA balance year by year from the earliest reported period up to anio (or
        /// the current year), adding yearly interest and subtracting approved advances. It stores
        /// every computed row and returns them with the totals.
        /// </summary>
        public async Task<ValoresInteresesFNAVM?> ObtenerInteresesFNAAsync(decimal codTipoDocumento, decimal numeroDocumento, int? anio = null)
        {
            #region IntResNormal
            PrestacionEconomicaPrc prc = new(Motor);
            var respuestaLocal = new ValoresInteresesFNAVM()
            {
                ListaValoresIntereses = new List<ValoresInteresesFNA_M>()
            };

            // A null anio means the current calendar year. Any given value bounds the walk
            // instead.
            var anioActual = anio == null ? DateTime.Now.Year : Convert.ToInt32(anio);
            List<FNADet_MCL> listaFNADet = await prc.SeleccionarRegistrosFNADet(numeroDocumento);

            // busca en FIDUCIARIA los datos base para calcular los intereses
            var listaFNA = await prc.SeleccionarPagosCesantiasFNA(codTipoDocumento, numeroDocumento);
            // The earliest dated row seeds the walk. With a null list or no dated row, no yearly
            // rows are produced and the final balance stays 0.
            var first = listaFNA?.OrderBy(x => x.PERIODO).FirstOrDefault();
            var saldo = 0m;

            if (first?.PERIODO != null)
            {
                var periodo = first.PERIODO.Value;
                // The seed balance is the transferred value minus that period's advance. Example:
                // a transfer of 1000 with an advance of 200 starts at 800.
                saldo = first.VALORTRANSFERIDO.Value;
                if (first.ANTICIPOSFNA != null)
                    saldo = saldo - first.ANTICIPOSFNA.Value;

                // The seed period is recorded with zero interest and its own advance. It is never
                // checked for a negative balance itself, so a negative seed stops the walk on the
                // next period.
                var valoresInteresesFNA_ = new ValoresInteresesFNA_M()
                {
                    ValorFNA = saldo,
                    ValorInteres = 0m,
                    Periodo = periodo,
                    AnticipoPeriodo = first.ANTICIPOSFNA != null ? first.ANTICIPOSFNA.Value : 0,
                    PrestacionAnticipo = 0
                };
                respuestaLocal.ListaValoresIntereses.Add(valoresInteresesFNA_);

                // Walks one year at a time from the earliest period. It stops when periodo reaches
                // anioActual, when saldo is exactly zero, or right after recording a negative
                // saldo.
                while (periodo < anioActual)
                {
                    // Per-year values reset each pass, so a year without its own row adds no
                    // advance and no SALDO amount.
                    periodo++;
                    decimal intResNormal = 0;
                    decimal anticipoPeriodo = 0;
                    decimal? prestacion = 0;
                    //si solo existe el registro actual
                    if (listaFNA?.Count > 1)
                    {
                        // When only one row exists, no per-year lookup happens and the balance
                        // simply compounds each year.
                        var detalleFNA = listaFNA.Where(x => x.PERIODO.Value == periodo).FirstOrDefault();
                        if (detalleFNA != null)
                        {
                            // Only advances in state 2 reduce the balance and are recorded with
                            // their benefit code. Rows in other states still contribute their
                            // SALDO below.
                            if (detalleFNA.ANTICIPOSFNA != null && detalleFNA.CODESTADOFNA == 2)
                            {
                                saldo -= Convert.ToDecimal(detalleFNA.ANTICIPOSFNA);
                                anticipoPeriodo = Convert.ToDecimal(detalleFNA.ANTICIPOSFNA);
                                prestacion = detalleFNA.CODPRESTACIONECONOMICA == null ? null : Convert.ToDecimal(detalleFNA.CODPRESTACIONECONOMICA);
                            }
                            // The row's SALDO is added to the balance after that year's interest
                            // is computed, so it earns no interest in the year it appears.
                            intResNormal = detalleFNA.SALDO != null ? Convert.ToDecimal(detalleFNA.SALDO) : 0;
                        }
                    }

                    //si el saldo es negativo se deja de recorrer la info
                    if (saldo < 0)
                    {
                        // A negative balance is recorded with zero interest and ends the walk, and
                        // SaldoTotalFNA then reports that negative value.
                        var infoInteres = new ValoresInteresesFNA_M()
                        {
                            ValorFNA = saldo,
                            ValorInteres = 0m,
                            Periodo = periodo,
                            AnticipoPeriodo = anticipoPeriodo,
                            PrestacionAnticipo = prestacion
                        };
                        respuestaLocal.ListaValoresIntereses.Add(infoInteres);
                        break;
                    }

                    // A balance of exactly zero ends the walk without recording that year.
                    if (saldo != 0)
                    {
                        //El interes siempre se calcula sobre el saldo
                        var intRes = saldo * 0.12m;
                        //Al antes de agregar el interes se le suma intResNormal
                        saldo += intResNormal;
                        // Worked example: from 800, a year with an approved advance of 100 and
                        // SALDO 50 gives 700. Interest is 700 × 0.12 = 84, the balance becomes
                        // 750, and the row shows 834 with interest 84. The next year without a row
                        // shows 834 × 0.12 = 100.08 and 934.08.
                        var infoInteres = new ValoresInteresesFNA_M()
                        {
                            ValorFNA = saldo + intRes,
                            ValorInteres = intRes,
                            Periodo = periodo,
                            AnticipoPeriodo = anticipoPeriodo,
                            PrestacionAnticipo = prestacion
                        };
                        respuestaLocal.ListaValoresIntereses.Add(infoInteres);
                        // Interest is added to the running balance, so each year's interest
                        // compounds on the previous year's total.
                        saldo += intRes;
                    }
                    //sino sigue recorriendo
                    else
                        break;
                }
            }

            // ValoresReportadosFNA sums every transferred value regardless of year. Sum over
            // nullable decimals skips nulls.
            respuestaLocal.ValoresReportadosFNA = listaFNA?.Sum(x => x.VALORTRANSFERIDO);
            // Advances are counted for rows up to the bounding year plus rows with no period,
            // which the walk itself never visits.
            respuestaLocal.AnticiposFNA = listaFNA?.Where(x => x.PERIODO == null || x.PERIODO <= anioActual).Sum(x => x.ANTICIPOSFNA);
            // The final running balance after the walk, or 0 when no dated row seeded it.
            respuestaLocal.SaldoTotalFNA = saldo;
            // Nothing is written when no rows were computed.
            if (respuestaLocal.ListaValoresIntereses.Any())
            {
                //Se guardan valores calculados en BD
                var listaFNADetResp = respuestaLocal.ListaValoresIntereses.Select(x => new FNADet_MCL()
                {
                    NUMERODOCUMENTO = numeroDocumento,
                    PERIODO = x.Periodo,
                    VALOR = x.ValorFNA,
                    VALORINTERES = x.ValorInteres,
                    ANTICIPOS = x.AnticipoPeriodo,
                    CODPRESTACIONECONOMICA = x.PrestacionAnticipo
                }).ToList();

                // This write runs on every call, including the read-only detail view path.
                await prc.InsertarFNADet(listaFNADetResp, numeroDocumento);
            }

            #endregion IntResNormal
            return respuestaLocal;
        }

        //esta función se utilizo porque hay periodos que se repiten en varias entidades
        public async Task<List<VinculacionIntCesantias>> CargarVinculacionLista(decimal codEmpleado)
        {
            // Collects one employee's vinculaciones from every internal entity with an active
            // connection, then from the external entity through the API, and removes repeats of
            // the same entity, vinculación number and employee.
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            List<VinculacionIntCesantias> vinculacionLista = new();

            List<Entidad_MH> entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();

            foreach (var item in entidadLista)
            {
                // Entity 99999 is skipped here as in ListaVinculacionesXEntidad.
                if (item.CODENTIDAD == 99999)
                    continue;
                var conexion = await prestacionEconomicaPrc.SeleccionarConexionAsync(item.CODCONEXION);
                // A missing or inactive connection skips the entity. The USARAPI = "S" entity is
                // not excluded, so it can also be read directly.
                if (conexion == null || conexion.ACTIVA != "S")
                {
                    continue;
                }
                PrestacionEconomicaEntidadPrc prestacionEconomicaEntidadPrc = new(Motor, conexion, Motor.Settings);
                RequestVinculaciones request = new()
                {
                    CodEntidad = item.CODENTIDAD,
                    Entidad = item.ENTIDAD,
                    CodEmpleado = codEmpleado,
                };
                var lista = prestacionEconomicaEntidadPrc.CargarVinculacionLista(request);
                vinculacionLista.AddRange(lista);
            }

            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");
            if (entidadExterna != null)
            {
                try
                {
                    var conexionext = await prestacionEconomicaPrc.SeleccionarConexionAsync(entidadExterna.CODCONEXION);
                    // The processor built on the external connection serves only as the delegate
                    // target. The rows come from the remote endpoint.
                    PrestacionEconomicaEntidadPrc multientidadPrc = new(Motor, conexionext, Motor.Settings);

                    RequestVinculaciones objeto = new()
                    {
                        CodEntidad = entidadExterna.CODENTIDAD,
                        Entidad = entidadExterna.ENTIDAD,
                        CodEmpleado = codEmpleado,
                    };
                    var responseApi = EjecutarApi<RequestVinculaciones, List<VinculacionIntCesantias>>(
                        Motor, multientidadPrc.CargarVinculacionLista, objeto, MetodosHttpEnum.Post,
                        "FMCES_CARGARVINCULISTA");
                    vinculacionLista.AddRange(responseApi);
                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Cargando Vinculación Lista: " + ex.Message, ex);

                }
            }

            // Sorting before DistinctBy decides which duplicate survives: within the same entity,
            // vinculación number and employee, the row with the earliest FechaIngresoEmpresa is
            // kept, and the output stays ordered by entity and entry date.
            return vinculacionLista.OrderBy(x => x.CodEntidad).ThenBy(x => x.FechaIngresoEmpresa).DistinctBy(x => new { x.CodEntidad, x.NumVinculacion, x.CodEmpleado }).ToList();
        }

        /// <summary>
        /// Returns the summed FNA balance for a document, or null when the document number is not
        /// numeric.
        /// </summary>
        public async Task<decimal?> CargarSaldoFNA(decimal codTipoDocumento, string numeroDocumento)
        {

            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            List<FNA_MCL> fnaLista = new List<FNA_MCL>();

            // The numeric check protects the Convert.ToDecimal below.
            if (!Util.ValidarNumero(numeroDocumento))
                return null;

            fnaLista = await prestacionEconomicaPrc.SeleccionarPagosCesantiasFNA(codTipoDocumento, Convert.ToDecimal(numeroDocumento));

            List<Entidad_MH> entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");

            // Null only when the query yields a null list. An empty list sums to 0, and null SALDO
            // values are skipped.
            return fnaLista?.Sum(x => x.SALDO);
        }

        /// <summary>
        /// When devolver is true, the call returns the record. That requires the SustanciarIntCesan
        /// role and a record in state 5 or 9, checked against the locally or remotely found record.
        /// Plain observations skip both checks.
        /// </summary>
        public async Task InsertarObservacion(decimal codEntidad, decimal codAsignado, string observacion, bool devolver)
        {
            if (devolver)
            {
                var tieneRol =
                     await _usuarioBD.TieneRol(Motor.Usuario, "SustanciarIntCesan");
                if (!tieneRol)
                    throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = SustanciarIntCesan");
                //Validar que se pueda devolver
                AsignadoIntCesantias_MFM asignado = await SeleccionarAsignadoIntCesantiasAPI(new RequestConsultarAsignado { CodAsignado = codAsignado, CodEntidad = codEntidad });
                // Any state other than 5 or 9 is rejected. The message shows the state's enum
                // name.
                if (asignado.CODESTADOASIGNADO != 5m && asignado.CODESTADOASIGNADO != 9m)
                    throw new ApplicationException("Solo puede devolver un registro confirmado. Estado actual: " + ((EnumEstadoAsignado)asignado.CODESTADOASIGNADO).ToString());

            }
            AsignadoObservacion_MFM modelo = new AsignadoObservacion_MFM()
            {
                CODENTIDAD = codEntidad,
                CODASIGNADO = codAsignado,
                OBSERVACION = observacion,

            };
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            var entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");
            // Routing depends only on the record's entity code. Records of the external entity go
            // to the remote API, and everything else, including calls made when no external entity
            // exists, goes to the local database.
            if (entidadExterna != null && entidadExterna.CODENTIDAD == codEntidad)
            {
                try
                {
                    // The Devolver flag travels with the observation, so the remote side receives
                    // the same intent as the local insert.
                    AsignadoObservacionReq modelReq = new AsignadoObservacionReq() { AsignadoObservacion = modelo, Devolver = devolver };
                    await ClienteApiDorlenex.ConsumirApiConfigurada<ResponseOk_M, AsignadoObservacionReq>(
                                       MetodosHttpEnum.Post,
                                        modelReq,
                                        Motor,
                                        Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                                        "FMCES_INSERTOBSERVACION"
                                        );
                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Insertar Observacion Int Cesantias: " + ex.Message, ex);
                }
            }
            else
            {
                // The local insert receives the same devolver flag, which the data layer uses
                // alongside the observation.
                await _intCesantiasBD.InsertarObservacion(modelo,devolver);
            }
        }

        /// <summary>
        /// Synchronous counterpart that takes the observation and flag from one request object,
        /// matching the delegate-shaped signature used elsewhere in this class.
        /// </summary>
        public void InsertarObservacion(AsignadoObservacionReq request, Motor? motor = null)
        {
            _intCesantiasBD.InsertarObservacion(request.AsignadoObservacion,request.Devolver);
        }

        public async Task<List<AsignadoObservacion_MFM>?> ConsultarObservacionLista(decimal codEntidad, decimal codAsignado)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            var entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");

            // AsignadoNovedad_MFM is reused only to carry the entity and record codes to the
            // remote endpoint. VALOR is set to 0.
            AsignadoNovedad_MFM modelo = new AsignadoNovedad_MFM()
            {
                CODENTIDAD = codEntidad,
                CODASIGNADO = codAsignado,
                VALOR = 0,
            };

            // As with the writes, only records of the external entity are read remotely. Other
            // records are read from the local database.
            if (entidadExterna != null && entidadExterna.CODENTIDAD == codEntidad)
            {
                try
                {
                    var responseApi = EjecutarApi<AsignadoNovedad_MFM, List<AsignadoObservacion_MFM>>(
                                         Motor, ConsultarObservacionListaLocal, modelo, MetodosHttpEnum.Post,
                                         "FMCES_CONSULTAROBSERVA"
                                        );
                    return responseApi;
                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Consultar Observaciones Int Cesantias: " + ex.Message, ex);
                }
            }
            else
            {
                return await _intCesantiasBD.ConsultarObservacionLista(codEntidad, codAsignado);
            }


        }

        /// <summary>
        /// Blocks on the async query, taking the codes from the carrier object.
        /// </summary>
        public List<AsignadoObservacion_MFM>? ConsultarObservacionListaLocal(AsignadoNovedad_MFM request, Motor? motor = null)
        {
            return _intCesantiasBD.ConsultarObservacionLista(request.CODENTIDAD, request.CODASIGNADO).Result;
        }
        
        /// <summary>
        /// Builds a new stored name from the entity/record text, the local time as yyyyMMddHHmmss
        /// and the original extension.
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, string entidadAsignado)
        {
            var segmentos = nombreActual.Split('.');
            // The extension is the text after the last dot: "acta.final.pdf" gives "pdf". A name
            // without a dot yields the whole name as its extension, so "informe" ends in
            // ".informe".
            var extension = segmentos[segmentos.Length - 1];
            return
                $"INTCES-{entidadAsignado}FH{DateTime.Now:yyyyMMddHHmmss}.{extension}";
        }

        /// <summary>
        /// Requires the SustanciarIntCesan role and a record in state 5. The document row is then
        /// written remotely or locally depending on the record's entity.
        /// </summary>
        public async Task InsertarDocumento(decimal codEntidad, decimal codAsignado, string nombre, string nombreOriginal, string ruta)
        {
            var tieneRol =
                await _usuarioBD.TieneRol(Motor.Usuario, "SustanciarIntCesan");
            if (!tieneRol)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = SustanciarIntCesan");
            // The record is resolved local-first with a remote fallback before its state is
            // checked.
            AsignadoIntCesantias_MFM asignado = await SeleccionarAsignadoIntCesantiasAPI(new RequestConsultarAsignado { CodAsignado = codAsignado, CodEntidad = codEntidad });
            //Validar que se pueda insertar. Permitir insertar documentos sólo si está Asignado
            if (asignado.CODESTADOASIGNADO != 5)
                throw new ApplicationException("Solo puede agregar documentos a un registro confirmado. Estado actual: " +((EnumEstadoAsignado)asignado.CODESTADOASIGNADO).ToString());

            AsignadoDocumento_MFM modelo = new AsignadoDocumento_MFM()
            {
                CODENTIDAD = codEntidad,
                CODASIGNADO = codAsignado,
                NOMBRE = nombre,
                NOMBREORIGINAL = nombreOriginal,
                RUTA = ruta,
            };
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            var entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");
            // Same routing rule as InsertarObservacion: remote only when the record's entity is
            // the external one.
            if (entidadExterna != null && entidadExterna.CODENTIDAD == codEntidad)
            {
                try
                {
                    await ClienteApiDorlenex.ConsumirApiConfigurada<ResponseOk_M, AsignadoDocumento_MFM>(
                                       MetodosHttpEnum.Post,
                                        modelo,
                                        Motor,
                                        Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                                        "FMCES_INSERTARDOCUMENTO"
                                        );
                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Insertar Documento Int Cesantias: " + ex.Message, ex);
                }
            }
            else
            {
                await _intCesantiasBD.InsertarDocumento(modelo);
            }
        }

        /// <summary>
        /// Synchronous counterpart with the delegate-shaped signature.
        /// </summary>
        public void InsertarDocumentoLocal(AsignadoDocumento_MFM request, Motor? motor = null)
        {
            _intCesantiasBD.InsertarDocumento(request);
        }

        /// <summary>
        /// Lists a record's documents, read remotely for records of the external entity and locally
        /// otherwise.
        /// </summary>
        public async Task<List<AsignadoDocumento_MFM>> ConsultarDocumentoLista(decimal codEntidad, decimal codAsignado)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            var entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");

            AsignadoDocumento_MFM modelo = new AsignadoDocumento_MFM()
            {
                CODENTIDAD = codEntidad,
                CODASIGNADO = codAsignado,
            };
            if (entidadExterna != null && entidadExterna.CODENTIDAD == codEntidad)
            {
                try
                {
                    var responseApi = EjecutarApi<AsignadoDocumento_MFM, List<AsignadoDocumento_MFM>>(
                                        Motor, ConsultarDocumentoListaLocal, modelo, MetodosHttpEnum.Post,
                                        "FMCES_CONSULTARDOCUMENTOS"
                                       );
                    return responseApi;
                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Consultar Documentos Int Cesantias: " + ex.Message, ex);
                }
            }
            else
            {
                return await _intCesantiasBD.ConsultarDocumentoLista(codEntidad, codAsignado);
            }


        }

        /// <summary>
        /// Blocks on the async query, taking the codes from the request object.
        /// </summary>
        public List<AsignadoDocumento_MFM>? ConsultarDocumentoListaLocal(AsignadoDocumento_MFM request, Motor? motor = null)
        {
            return _intCesantiasBD.ConsultarDocumentoLista(request.CODENTIDAD, request.CODASIGNADO).Result;
        }

        /// <summary>
        /// Looks a document up by its own code, locally first. The external entity is asked only
        /// when the local lookup finds nothing.
        /// </summary>
        public async Task<AsignadoDocumento_MFM?> SeleccionarDocumento(decimal codAsignadoDocumento)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            var entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");

            AsignadoDocumento_MFM? documento = await _intCesantiasBD.SeleccionarDocumento(codAsignadoDocumento);

            // The remote lookup sends only CODASIGNADODOCUMENTO. The entity and record codes are
            // sent as 0.
            if (entidadExterna != null && documento == null)
            {
                try
                {
                    AsignadoDocumento_MFM modelo = new AsignadoDocumento_MFM()
                    {
                        CODENTIDAD = 0,
                        CODASIGNADO = 0,
                        CODASIGNADODOCUMENTO = codAsignadoDocumento,
                    };

                    var responseApi = EjecutarApi<AsignadoDocumento_MFM, AsignadoDocumento_MFM>(
                                        Motor, SeleccionarDocumentoLocal, modelo, MetodosHttpEnum.Post,
                                        "FMCES_CONSULTARDOC"
                                        );
                    return responseApi;
                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Consultar Documento Int Cesantias: " + ex.Message, ex);

                }
            }
            else
            {
                // Null when the document is missing locally and no external entity exists.
                return documento;
            }
        }

        /// <summary>
        /// Blocks on the async query, using only the document code from the request.
        /// </summary>
        public AsignadoDocumento_MFM? SeleccionarDocumentoLocal(AsignadoDocumento_MFM request, Motor? motor = null)
        {
            return _intCesantiasBD.SeleccionarDocumento(request.CODASIGNADODOCUMENTO).Result;
        }

        /// <summary>
        /// Validates the role, the value and the record state, then writes the novedad remotely or
        /// locally depending on the record's entity.
        /// </summary>
        public async Task InsertarNovedad(decimal codEntidad, decimal codAsignado, string tipoNovedad,
            string novedad, string tipoValor, string valor)
        {
            //Validar rol
            var tieneRol =
                await _usuarioBD.TieneRol(Motor.Usuario, "SustanciarIntCesan");
            if (!tieneRol)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = SustanciarIntCesan");

            // A value containing "." is parsed with the invariant culture, so "12.5" becomes 12.5.
            // Values without a dot go through Convert.ToDecimal with the current culture.
            decimal valorDecimal = valor.Contains(".") ? decimal.Parse(valor, System.Globalization.CultureInfo.InvariantCulture) : Convert.ToDecimal(valor);
            //Validaciones tipo Valor
            if (!Util.ValidarNumero(valor))
                throw new ApplicationException("El campo valor no es válido");
            // Zero and negative values are rejected for both value types.
            if (valorDecimal <= 0)
                throw new ApplicationException("El valor no puede ser menor o igual a cero");
            // For percentage values ("P"), 100 is allowed and 100.5 is rejected.
            if (tipoValor == "P" && valorDecimal > 100)
                throw new ApplicationException("Un valor de tipo porcentaje no puede ser mayor a 100");

            //Sólo si se puede insertar Novedad: 3 por reconfigurar, 4,5 AR, 9
            AsignadoIntCesantias_MFM asignado = await SeleccionarAsignadoIntCesantiasAPI(new RequestConsultarAsignado { CodAsignado = codAsignado, CodEntidad = codEntidad });
            // Of the states, only 3 blocks new novedades.
            if (asignado.CODESTADOASIGNADO == 3)
                throw new ApplicationException("No se pueden agregar novedades en el estado actual del registro. Estado actual: " + ((EnumEstadoAsignado)asignado.CODESTADOASIGNADO).ToString());

            AsignadoNovedad_MFM modelo = new AsignadoNovedad_MFM()
            {
                CODENTIDAD = codEntidad,
                CODASIGNADO = codAsignado,
                TIPONOVEDAD = tipoNovedad,
                NOVEDAD = novedad,
                TIPOVALOR = tipoValor,
                VALOR = valorDecimal,
            };
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            var entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");

            // Same routing rule as the other writes: remote only for records of the external
            // entity.
            if (entidadExterna != null && entidadExterna.CODENTIDAD == codEntidad)
            {
                try
                {
                    await ClienteApiDorlenex.ConsumirApiConfigurada<ResponseOk_M, AsignadoNovedad_MFM>(
                                            MetodosHttpEnum.Post,
                                            modelo,
                                            Motor,
                                            Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                                            "FMCES_INSERTNOVEDAD"
                                            );
                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Insertar Novedad Int Cesantias: " + ex.Message, ex);

                }
            }
            else
            {
                await _intCesantiasBD.InsertarNovedad(modelo);
            }
        }

        /// <summary>
        /// Synchronous counterpart that returns "Ok" after calling the data layer.
        /// </summary>
        public string InsertarNovedad(AsignadoNovedad_MFM request, Motor? motor = null)
        {
            _intCesantiasBD.InsertarNovedad(request);
            return "Ok";
        }

        /// <summary>
        /// Lists a record's novedades, read remotely for records of the external entity and locally
        /// otherwise.
        /// </summary>
        public async Task<List<AsignadoNovedad_MFM>?> ConsultarNovedadLista(decimal codEntidad, decimal codAsignado)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            var entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");

            AsignadoNovedad_MFM modelo = new AsignadoNovedad_MFM()
            {
                CODENTIDAD = codEntidad,
                CODASIGNADO = codAsignado,
                VALOR = 0,
            };

            if (entidadExterna != null && entidadExterna.CODENTIDAD == codEntidad)
            {
                try
                {
                    var conexionext = await prestacionEconomicaPrc.SeleccionarConexionAsync(entidadExterna.CODCONEXION);
                    // The delegate passed here is the synchronous ConsultarNovedadLista overload
                    // below. The rows themselves come from the remote endpoint.
                    var responseApi = EjecutarApi<AsignadoNovedad_MFM, List<AsignadoNovedad_MFM>>(
                        Motor, ConsultarNovedadLista, modelo, MetodosHttpEnum.Post,
                        "FMCES_CONSULTARNOVEDAD");
                   return responseApi;

                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Consultar Novedad Int Cesantias: " + ex.Message, ex);
                }
            }
            else
            {
                return await _intCesantiasBD.ConsultarNovedadLista(codEntidad, codAsignado);
            }


        }

        /// <summary>
        /// Synchronous overload selected by its (AsignadoNovedad_MFM, Motor?) parameters. It blocks
        /// on the async query.
        /// </summary>
        public  List<AsignadoNovedad_MFM>? ConsultarNovedadLista(AsignadoNovedad_MFM request, Motor? motor = null)
        {
            return _intCesantiasBD.ConsultarNovedadLista(request.CODENTIDAD, request.CODASIGNADO).Result;
        }

        /// <summary>
        /// Local database only, with no remote fallback. EliminarNovedad adds the fallback itself.
        /// </summary>
        public async Task<AsignadoNovedad_MFM?> SeleccionarNovedad(decimal codAsignadoNovedad)
        {
            return await _intCesantiasBD.SeleccionarNovedad(codAsignadoNovedad);
        }

        /// <summary>
        /// Blocks on the async query, using only the novedad code from the request.
        /// </summary>
        public AsignadoNovedad_MFM? SeleccionarNovedadLocal(AsignadoNovedad_MFM request, Motor? motor = null)
        {
            return _intCesantiasBD.SeleccionarNovedad(request.CODASIGNADONOVEDAD).Result;
        }

        /// <summary>
        /// Finds the novedad locally or remotely, checks the owning record's state and then deletes
        /// it in the same place it was found.
        /// </summary>
        public async Task EliminarNovedad(decimal codAsignadoNovedad)
        {
            var tieneRol =
                await _usuarioBD.TieneRol(Motor.Usuario, "SustanciarIntCesan");

            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            var entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");
            // Marks that the novedad was not found locally. That choice later decides between
            // remote and local deletion.
            bool externaEnt = false;

            //Validar rol
            if (!tieneRol)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = SustanciarIntCesan");

            AsignadoNovedad_MFM? novedad = await SeleccionarNovedad(codAsignadoNovedad);
            // A novedad missing locally is looked up remotely by its code alone. The entity and
            // record codes are sent as 0.
            if (novedad == null)
            {
                externaEnt = true;
                AsignadoNovedad_MFM modelo = new AsignadoNovedad_MFM()
                {
                    CODENTIDAD = 0,
                    CODASIGNADO = 0,
                    VALOR = 0,
                    CODASIGNADONOVEDAD = codAsignadoNovedad,
                };
                if (entidadExterna != null)
                {
                    try
                    {
                        var conexionext = await prestacionEconomicaPrc.SeleccionarConexionAsync(entidadExterna.CODCONEXION);
                        var responseApi = EjecutarApi<AsignadoNovedad_MFM, AsignadoNovedad_MFM>(
                            Motor, SeleccionarNovedadLocal, modelo, MetodosHttpEnum.Post,
                            "FMCES_SELECCIONARNOVEDAD");
                        novedad = responseApi;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error API Bogotá Seleccionar Novedad Int Cesantias: " + ex.Message, ex);

                    }
                }
            }

            //Validar que se pueda eliminar Novedad
            AsignadoIntCesantias_MFM asignado = await SeleccionarAsignadoIntCesantiasAPI(
                new RequestConsultarAsignado { CodAsignado = novedad.CODASIGNADO, CodEntidad = novedad.CODENTIDAD });
            // As with insertion, only state 3 blocks deletion.
            if (asignado.CODESTADOASIGNADO == 3)
                throw new ApplicationException("Solo puede eliminar novedades de un registro confirmado. Estado actual: " + ((EnumEstadoAsignado)asignado.CODESTADOASIGNADO).ToString());

            //eliminar
            if (externaEnt)
            {
                // The remote delete identifies the novedad by CODASIGNADONOVEDAD alone.
                AsignadoNovedad_MFM modelo = new AsignadoNovedad_MFM()
                {
                    CODENTIDAD = 0,
                    CODASIGNADO = 0,
                    VALOR = 0,
                    CODASIGNADONOVEDAD = codAsignadoNovedad,
                };
                if (entidadExterna != null)
                {
                    try
                    {
                        await ClienteApiDorlenex.ConsumirApiConfigurada<ResponseOk_M, AsignadoNovedad_MFM>(
                                                MetodosHttpEnum.Post,
                                                modelo,
                                                Motor,
                                                Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                                                "FMCES_ELIMINARNOVEDAD"
                                                );
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error API Bogotá Eliminar Novedad Int Cesantias: " + ex.Message, ex);

                    }
                }
            }
            else
            {
                // Reached only when the novedad was found in the local database.
                await _intCesantiasBD.EliminarNovedad(codAsignadoNovedad);
            }
        }

        /// <summary>
        /// Synchronous counterpart that returns "Ok" after the data-layer call.
        /// </summary>
        public string EliminarNovedadLocal(AsignadoNovedad_MFM request, Motor? motor = null)
        {
            _intCesantiasBD.EliminarNovedad(request.CODASIGNADONOVEDAD);
            return "Ok";
        }

        /// <summary>
        /// Either of the two roles is enough. The list is cleared before the period check, so a
        /// missing period leaves it null.
        /// </summary>
        public async Task FiltroConsultaEntidadInt(FiltroConsultaEntidadInt filtro)
        {

            var tieneRol = await _usuarioBD.TieneAlgunRol(Motor.Usuario,
                "SustanciarIntCesan",
                "AsignarCronogramaIntCesan");
            if (!tieneRol)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = SustanciarIntCesan ó AsignarCronogramaIntCesan");

            filtro.FiltroLista = null;
            if (!filtro.Periodo.HasValue)
                throw new ApplicationException("Debe elegir un periodo válido");

            filtro.FiltroLista = await FiltroConsultaEntidadesAPIAsync(filtro);
        }

        /// <summary>
        /// Merges local and remote per-entity summaries, then keeps one row per entity and period.
        /// </summary>
        public async Task<List<ConsultaEntidadInt>> FiltroConsultaEntidadesAPIAsync(FiltroConsultaEntidadInt filtro)
        {
            List<ConsultaEntidadInt> lista = FiltroConsultaEntidadesLocal(filtro);

            //buscar en otra entidad y juntarlos
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            List<Entidad_MH> entidadLista = await prestacionEconomicaPrc.SeleccionarEntidadListaAsync();
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");
            if (entidadExterna != null)
            {
                try
                {
                    var conexionext = await prestacionEconomicaPrc.SeleccionarConexionAsync(entidadExterna.CODCONEXION);
                    var responseApi = EjecutarApi<FiltroConsultaEntidadInt, List<ConsultaEntidadInt>>(
                        Motor, FiltroConsultaEntidadesLocal, filtro, MetodosHttpEnum.Post,
                        "FMCES_CARGARFILTROINTENTIDAD");
                    lista.AddRange(responseApi);
                }
                catch (Exception ex)
                {
                    throw new Exception("Error API Bogotá Filtro Consulta Entidades: " + ex.Message, ex);
                }
            }
            // The most advanced summary wins: rows are ranked by Asignados, then Confirmados,
            // Liquidados and EnCronograma. Example: a local row (10 assigned, 2 confirmed) and a
            // remote row (10, 5) for the same entity and period keep the remote one.
            return lista.GroupBy(x => new { x.CodEntidad, x.Periodo })
                        .Select(g => g.OrderByDescending(x => x.Asignados).ThenByDescending(x => x.Confirmados).ThenByDescending(x => x.Liquidados).ThenByDescending(x => x.EnCronograma).First()).ToList();
        }

        /// <summary>
        /// Blocks on the async query. Its signature fits the delegate shape of EjecutarApi.
        /// </summary>
        public List<ConsultaEntidadInt> FiltroConsultaEntidadesLocal(FiltroConsultaEntidadInt filtro, Motor? motor = null)
        {
            return _intCesantiasBD.FiltroConsultaEntidades(filtro).Result;
        }

        /// <summary>
        /// Posts modeloIn to the endpoint named by configuracionUri under the configured base URL
        /// and returns the deserialized reply. The result comes only from that remote call.
        /// </summary>
        public T1 EjecutarApi<T2, T1>(Motor motor, Func<T2, Motor, T1> accion, T2 modeloIn, MetodosHttpEnum metodoHttp, string configuracionUri) 
        {
            var respuesta = default(T1);
            // The async call runs on a thread-pool thread while the caller blocks, so synchronous
            // callers get a plain value. GetAwaiter().GetResult() rethrows the original exception
            // rather than an AggregateException, and the callers' catch blocks then wrap it.
            Task.Run(async () =>
            {
                respuesta = await ClienteApiDorlenex.ConsumirApiConfigurada<T1, T2>(
                    metodoHttp,
                    modeloIn,
                    motor,
                    Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                    configuracionUri
                );
            }).GetAwaiter().GetResult();
            // Holds whatever the remote call returned, possibly null.
            return respuesta;
        }
    }
}
