/*
 * Reads and writes schedule records (Cronograma_MFM) and the payment-tracking rows tied to them,
 * through two EF Core contexts taken from a Motor. A schedule is found either by its numeric
 * CODCRONOGRAMA or by a text code split into year, month and identifier; numeric codes and
 * identifier consecutives are computed here as the current maximum plus one. Insertar depends on
 * ObtenerConsecutivoCronograma, SeleccionarPagoPrestacionLista depends on the text overload of
 * Seleccionar, and CargarFiltroAsync and CargarTotalFiltroAsync share one query from
 * CargarFiltroQuery. The payment, aid and OT update methods that take an expected state throw
 * ApplicationException when the stored state differs, and leave the row unchanged in that case.
 * Most writes save right away, and only Reversar wraps its steps in a transaction.
 */
namespace FendaNo.BD.FM
{
    using Contexto;
    using FendaNo.Modelo.FM;
    using FendaNo.Modelo.PE;
    using Microsoft.EntityFrameworkCore;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public partial class CronogramaBD : BaseBD
    {

        /// <summary>
        /// Context behind every read and write in the class except the prestaciones query in
        /// CargarFiltroQuery, including the PrestacionEconomica_MPE updates.
        /// </summary>
        private readonly FMContexto _FMContexto;
        /// <summary>
        /// Used only by CargarFiltroQuery, which reads PrestacionEconomica_MFM from it without
        /// tracking.
        /// </summary>
        private readonly PEContexto _PEContexto;

        /// <summary>
        /// Keeps the two contexts of the given motor, so every instance shares their change
        /// tracking and connection with other code using that motor.
        /// </summary>
        public CronogramaBD(Motor motor)
            : base(motor)
        {
            this._FMContexto = motor.FMContexto;
            this._PEContexto = motor.PEContexto;
        }

        /// <summary>
        /// Carga de cronogramas
        /// </summary>
        /// <returns></returns>
        public List<EstadoCronograma_MFM> CargaEstadosCronograma()
        {

            // Loads every row of the state table, with no filter and no ordering.
            List<EstadoCronograma_MFM> lista = _FMContexto.EstadoCronograma_MFM.ToList();

            return lista;
        }

        /// <summary>
        /// Retorna el objeto del cronograma por su codigo (Texto)
        /// </summary>
        /// <param name="codCronogramaTexto"></param>
        /// <returns></returns>
        public Cronograma_MFM Seleccionar(string codCronogramaTexto)
        {
            // The text code has a fixed layout: four digits of year, two digits of month, then the
            // identifier. For example, "202403X2" gives vigencia 2024, mes 3 and identificador
            // "X2". Convert.ToDecimal throws FormatException on non-numeric parts, and Substring
            // throws when the text is shorter than six characters.
            var vigencia = Convert.ToDecimal(codCronogramaTexto.Substring(0, 4));
            var mes = Convert.ToDecimal(codCronogramaTexto.Substring(4, 2));
            // Everything after position six is the identifier, so it may be empty when the code
            // has exactly six characters.
            var identificador = codCronogramaTexto.Substring(6);

            // Returns null when no schedule matches that year, month and identifier.
            return _FMContexto.Cronograma_MFM.FirstOrDefault(x => x.VIGENCIA == vigencia && x.MES == mes && x.IDENTIFICADOR == identificador);
        }

        /// <summary>
        /// Retorna el objeto del cronograma por su codigo 
        /// </summary>
        /// <param name="codCronograma"></param>
        /// <returns></returns>
        public Cronograma_MFM Seleccionar(decimal codCronograma)
        {
            return _FMContexto.Cronograma_MFM.FirstOrDefault(x => x.CODCRONOGRAMA == codCronograma);
        }

        /// <summary>
        /// Retorna el cronograma segun los parametros dados.
        /// </summary>
        /// <param name="vigencia"></param>
        /// <param name="mes"></param>
        /// <param name="identificador"></param>
        /// <returns></returns>
        public Cronograma_MFM Seleccionar(decimal vigencia, decimal mes, string identificador)
        {
            // Same lookup as the text overload, for callers that already hold the three parts;
            // null when nothing matches.
            return _FMContexto.Cronograma_MFM.FirstOrDefault(x => x.VIGENCIA == vigencia && x.MES == mes && x.IDENTIFICADOR == identificador);
        }

        /// <summary>
        /// Carga el filtro de cronogramas.
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public async Task<List<FiltroItem>> CargarFiltro(CronogramaFiltroViewModel filtro)
        {
            // Type 5 (otrosTramites) lives in a separate view, CronogramaFiltroOT_MFM, while all
            // other types come from CronogramaFiltro_MFM; the branches below pick the source from
            // this value.
            decimal otrosTramites = 5;

            IQueryable<FiltroItem> consulta;

            // A specific type other than 5 reads only the general view. The type filter added
            // further down then narrows it to exactly that type.
            if (filtro.CodTipoCronograma.HasValue && filtro.CodTipoCronograma.Value != otrosTramites)
            {
                consulta = _FMContexto.CronogramaFiltro_MFM.Where(x => x.CODTIPOCRONOGRAMA != otrosTramites).Select(x => new FiltroItem
                {
                    CODCRONOGRAMA = x.CODCRONOGRAMA,
                    CRONOGRAMA = x.CRONOGRAMA,
                    CODTIPOCRONOGRAMA = x.CODTIPOCRONOGRAMA,
                    TIPOCRONOGRAMA = x.TIPOCRONOGRAMA,
                    CODTIPOPRESTACION = x.CODTIPOPRESTACION,
                    TIPOPRESTACION = x.TIPOPRESTACION,
                    FECHAINI = x.FECHAINI,
                    FECHAFIN = x.FECHAFIN,
                    FECHAPAGO = x.FECHAPAGO,
                    ESTADOCRONOGRAMA = x.ESTADOCRONOGRAMA,
                    CODESTADOCRONOGRAMA = x.CODESTADOCRONOGRAMA,
                    CODCRONOGRAMATEXTO = x.CODCRONOGRAMATEXTO,
                    CODTIPOTRAMITE = x.CODTIPOTRAMITE
                });
            }
            else if (!filtro.CodTipoCronograma.HasValue)
            {
                // No type given: both views are read and merged, so the result covers every type.
                IQueryable<FiltroItem> consulta1 = _FMContexto.CronogramaFiltro_MFM.Where(x => x.CODTIPOCRONOGRAMA != otrosTramites).Select(x => new FiltroItem
                {
                    CODCRONOGRAMA = x.CODCRONOGRAMA,
                    CRONOGRAMA = x.CRONOGRAMA,
                    CODTIPOCRONOGRAMA = x.CODTIPOCRONOGRAMA,
                    TIPOCRONOGRAMA = x.TIPOCRONOGRAMA,
                    CODTIPOPRESTACION = x.CODTIPOPRESTACION,
                    TIPOPRESTACION = x.TIPOPRESTACION,
                    FECHAINI = x.FECHAINI,
                    FECHAFIN = x.FECHAFIN,
                    FECHAPAGO = x.FECHAPAGO,
                    ESTADOCRONOGRAMA = x.ESTADOCRONOGRAMA,
                    CODESTADOCRONOGRAMA = x.CODESTADOCRONOGRAMA,
                    CODCRONOGRAMATEXTO = x.CODCRONOGRAMATEXTO,
                    CODTIPOTRAMITE = x.CODTIPOTRAMITE
                });

                // Same projection as above, so the two query shapes match and Union can combine
                // them.
                IQueryable<FiltroItem> consulta2 = _FMContexto.CronogramaFiltroOT_MFM.Where(x => x.CODTIPOCRONOGRAMA == otrosTramites).Select(x => new FiltroItem
                {
                    CODCRONOGRAMA = x.CODCRONOGRAMA,
                    CRONOGRAMA = x.CRONOGRAMA,
                    CODTIPOCRONOGRAMA = x.CODTIPOCRONOGRAMA,
                    TIPOCRONOGRAMA = x.TIPOCRONOGRAMA,
                    CODTIPOPRESTACION = x.CODTIPOPRESTACION,
                    TIPOPRESTACION = x.TIPOPRESTACION,
                    FECHAINI = x.FECHAINI,
                    FECHAFIN = x.FECHAFIN,
                    FECHAPAGO = x.FECHAPAGO,
                    ESTADOCRONOGRAMA = x.ESTADOCRONOGRAMA,
                    CODESTADOCRONOGRAMA = x.CODESTADOCRONOGRAMA,
                    CODCRONOGRAMATEXTO = x.CODCRONOGRAMATEXTO,
                    CODTIPOTRAMITE = x.CODTIPOTRAMITE
                });

                // Union, unlike Concat, also drops rows that are identical across the two sources.
                consulta = consulta1.Union(consulta2);
                consulta1 = null;
                consulta2 = null;

            }
            else
            {
                // Type 5 given: only the OT view is read.
                consulta = _FMContexto.CronogramaFiltroOT_MFM.Where(x => x.CODTIPOCRONOGRAMA == otrosTramites).Select(x => new FiltroItem
                {
                    CODCRONOGRAMA = x.CODCRONOGRAMA,
                    CRONOGRAMA = x.CRONOGRAMA,
                    CODTIPOCRONOGRAMA = x.CODTIPOCRONOGRAMA,
                    TIPOCRONOGRAMA = x.TIPOCRONOGRAMA,
                    CODTIPOPRESTACION = x.CODTIPOPRESTACION,
                    TIPOPRESTACION = x.TIPOPRESTACION,
                    FECHAINI = x.FECHAINI,
                    FECHAFIN = x.FECHAFIN,
                    FECHAPAGO = x.FECHAPAGO,
                    ESTADOCRONOGRAMA = x.ESTADOCRONOGRAMA,
                    CODESTADOCRONOGRAMA = x.CODESTADOCRONOGRAMA,
                    CODCRONOGRAMATEXTO = x.CODCRONOGRAMATEXTO,
                    CODTIPOTRAMITE = x.CODTIPOTRAMITE
                });
            }

            // Each filter below is optional and adds an AND condition; a filter with no value
            // leaves the query unchanged.
            if (!string.IsNullOrWhiteSpace(filtro.CodCronogramaTexto))
            {
                consulta = consulta.Where(x => x.CODCRONOGRAMATEXTO == filtro.CodCronogramaTexto);
            }

            // After the branch choice this is redundant for the general view, since that view
            // already excludes type 5, but it narrows it to the one requested type.
            if (filtro.CodTipoCronograma.HasValue)
            {
                consulta = consulta.Where(x => x.CODTIPOCRONOGRAMA == filtro.CodTipoCronograma);
            }

            if (filtro.CodTipoPrestacion.HasValue)
            {
                consulta = consulta.Where(x => x.CODTIPOPRESTACION == filtro.CodTipoPrestacion);
            }

            if (filtro.CodEstadoCronograma.HasValue)
            {
                consulta = consulta.Where(x => x.CODESTADOCRONOGRAMA == filtro.CodEstadoCronograma);
            }

            if (filtro.CodTipoTramite.HasValue)
            {
                consulta = consulta.Where(x => x.CODTIPOTRAMITE == filtro.CodTipoTramite);
            }

            // Sorts by the text code, as a string, newest first, and caps the result at 200 rows;
            // more matching schedules are silently left out.
            return await consulta.OrderByDescending(x => x.CODCRONOGRAMATEXTO).Take(200).ToListAsync();
        }

        /// <summary>
        /// Registra el cronograma principal.
        /// </summary>
        /// <param name="cronograma"></param>
        public void Insertar(Cronograma_MFM cronograma)
        {
            // The caller's CODCRONOGRAMA is overwritten with max+1 from the table, so any value
            // set beforehand is ignored.
            cronograma.CODCRONOGRAMA = ObtenerConsecutivoCronograma();

            _FMContexto.Cronograma_MFM.Add(cronograma);

            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Modifica el cronograma principal.
        /// </summary>
        /// <param name="cronograma"></param>
        public void Editar(Cronograma_MFM cronograma)
        {
            // Only the fields assigned below are copied onto the stored row; others such as
            // VIGENCIA, MES and IDENTIFICADOR keep their stored values.
            var obj = _FMContexto.Cronograma_MFM.FirstOrDefault(x => x.CODCRONOGRAMA == cronograma.CODCRONOGRAMA);

            obj.CODESTADOCRONOGRAMA = cronograma.CODESTADOCRONOGRAMA;
            obj.CODTIPOPRESTACION = cronograma.CODTIPOPRESTACION;
            obj.CRONOGRAMA = cronograma.CRONOGRAMA;
            obj.FECHAINI = cronograma.FECHAINI;
            obj.FECHAFIN = cronograma.FECHAFIN;
            obj.FECHAPAGO = cronograma.FECHAPAGO;
            obj.OBSERVACIONES = cronograma.OBSERVACIONES;
            obj.CODTIPOCRONOGRAMA = cronograma.CODTIPOCRONOGRAMA;
            obj.CODBANCODISPERSION = cronograma.CODBANCODISPERSION;
            obj.CODTIPOPAGOAUXILIO = cronograma.CODTIPOPAGOAUXILIO;
            obj.CODTIPOPAGO = cronograma.CODTIPOPAGO;
            obj.CODCATEGORIAPAGO = cronograma.CODCATEGORIAPAGO;
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Remueve la información del cronograma elegido.
        /// </summary>
        /// <param name="codCronograma"></param>
        public void Eliminar(decimal codCronograma)
        {
            // Looks up the tracked entity by code so it can be removed and deleted on SaveChanges.
            var cronograma = _FMContexto.Cronograma_MFM.FirstOrDefault(x => x.CODCRONOGRAMA == codCronograma);

            _FMContexto.Cronograma_MFM.Remove(cronograma);

            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Anula un cronograma y revierte el estado de sus pagos y prestaciones.
        /// </summary>
        /// <param name="codCronograma"></param>
        /// <param name="codCronogramaTexto"></param>
        public void Reversar(decimal codCronograma, string codCronogramaTexto)
        {
            // Both saves below run inside one transaction. If anything throws before Commit,
            // disposing the uncommitted transaction rolls back the first save as well.
            using (var transaccion = _FMContexto.Database.BeginTransaction())
            {
                // Payment rows are matched by the numeric schedule code, while the prestaciones
                // further down are matched by the text code. The caller must pass both codes of
                // the same schedule; the method does not check that they agree.
                var listaPrestacionPadre = _FMContexto.PagoPrestacion_MFM.Where(x => x.CODCRONOGRAMA == codCronograma);

                foreach (var prestacionPadre in listaPrestacionPadre)
                {
                    // Every payment row of the schedule is set to "P", whatever its current state.
                    // ReversarPagoPrestacion, by contrast, only changes rows that are in "C".
                    prestacionPadre.ESTADO = "P";
                }

                _FMContexto.SaveChanges();

                // PrestacionEconomica_MPE stores the schedule as text, hence the text code here.
                var listaPrestacionRelacionada = _FMContexto.PrestacionEconomica_MPE.Where(x => x.CODCRONOGRAMA == codCronogramaTexto);

                foreach (var prestacionRelacionada in listaPrestacionRelacionada)
                {
                    // Each related prestación gets state 40 and the current local time as its
                    // state date.
                    prestacionRelacionada.CODESTADOPRESTACION = 40;
                    prestacionRelacionada.FECHAESTADO = DateTime.Now;
                }

                _FMContexto.SaveChanges();
                // Commit only after both saves have succeeded.
                transaccion.Commit();
            }
        }

        /// <summary>
        /// Reversa el pago de prestación.
        /// </summary>
        /// <param name="codCronograma"></param>
        /// <param name="esRollback"></param>
        public void ReversarPagoPrestacion(decimal codCronograma, bool esRollback = false)
        {
            // Switches between two directions: by default "C" rows go to "P", and with esRollback
            // set "P" rows go back to "C". Rows in any other state are untouched in both cases.
            if (!esRollback)
            {
                var listaPrestacionPadre = _FMContexto.PagoPrestacion_MFM.Where(x => x.CODCRONOGRAMA == codCronograma && x.ESTADO == "C");

                foreach (var prestacionPadre in listaPrestacionPadre)
                {
                    prestacionPadre.ESTADO = "P";
                }

                _FMContexto.SaveChanges();
            }
            else
            {
                // Rollback direction, restoring "C" on rows that a previous call moved to "P".
                var listaPrestacionPadre = _FMContexto.PagoPrestacion_MFM.Where(x => x.CODCRONOGRAMA == codCronograma && x.ESTADO == "P");

                foreach (var prestacionPadre in listaPrestacionPadre)
                {
                    prestacionPadre.ESTADO = "C";
                }

                _FMContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Reversa la/s prestación/es económica/s relacionada/s
        /// </summary>
        /// <param name="codCronogramaTexto"></param>
        public void ReversarPrestacionEconomica(string codCronogramaTexto)
        {
            // Same update as the second half of Reversar, but saved on its own without a
            // transaction.
            var listaPrestacionRelacionada = _FMContexto.PrestacionEconomica_MPE.Where(x => x.CODCRONOGRAMA == codCronogramaTexto);

            foreach (var prestacionRelacionada in listaPrestacionRelacionada)
            {
                prestacionRelacionada.CODESTADOPRESTACION = 40;
                prestacionRelacionada.FECHAESTADO = DateTime.Now;
            }

            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Consulta el campo consecutivo de la tabla Cronograma
        /// </summary>
        /// <returns></returns>
        public decimal ObtenerConsecutivoCronograma()
        {
            // Starts at 0 so that an empty table yields 1.
            decimal maxConsecutivo;
            maxConsecutivo = 0;

            // Skips Max on an empty table, so the result falls back to the starting value.
            if (_FMContexto.Cronograma_MFM.Any())
            {
                maxConsecutivo = _FMContexto.Cronograma_MFM.Max(x => x.CODCRONOGRAMA);
            }

            // Example: existing codes 7 and 12 give 13. Two callers reading the same maximum
            // before either inserts would get the same value.
            return maxConsecutivo + 1;
        }

        /// <summary>
        /// Carga la lista de datos en el control del cronograma para aplicar factor.
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public async Task<List<AplicarCronogramaItem>> CargarFiltroAsync(AplicarCronogramaFiltro filtro)
        {
            // Builds the shared query; the branch below only decides whether its rows are capped.
            var consulta = CargarFiltroQuery(filtro);

            // With prestación state 46 or 40, or with a schedule code filter, all matching rows
            // are returned; otherwise only the first 100 in the query's order.
            if (filtro.CodEstadoPrestacion == 46 || filtro.CodEstadoPrestacion == 40 || !string.IsNullOrWhiteSpace(filtro.CodCronogramaFiltro))
            {
                return await consulta.ToListAsync();
            }
            else
            {
                // Takes the first 100 after the ORDENFOMAG, FECHAORDEN ordering applied in
                // CargarFiltroQuery.
                return await consulta.Take(100).ToListAsync();
            }
        }

        /// <summary>
        /// Consulta de las prestaciones para aplicar cronograma, sobre la vista de prestaciones
        /// (PRESTACIONECONOMICA_VFM), con los mismos filtros que el expediente.
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        private IQueryable<AplicarCronogramaItem> CargarFiltroQuery(AplicarCronogramaFiltro filtro)
        {
            // AsNoTracking means the returned rows are not tracked, so later changes to them are
            // not picked up by SaveChanges on _PEContexto.
            IQueryable<PrestacionEconomica_MFM> query = _PEContexto.PrestacionEconomica_MFM.AsNoTracking();
            // Every filter below is optional and adds an AND condition. With no filter set, the
            // query covers the whole source.
            if (filtro.CodEntidad.HasValue)
                query = query.Where(x => x.CODENTIDAD == filtro.CodEntidad.Value);
            if (filtro.FechaIniSolicitud.HasValue)
                query = query.Where(x => x.FECHASOLICITUD >= filtro.FechaIniSolicitud.Value);
            if (filtro.FechaFinSolicitud.HasValue)
                query = query.Where(x => x.FECHASOLICITUD <= filtro.FechaFinSolicitud.Value);
            if (filtro.FechaNURF.HasValue)
                query = query.Where(x => x.FECHANURF == filtro.FechaNURF.Value);
            if (!string.IsNullOrWhiteSpace(filtro.NumeroNURF))
                query = query.Where(x => x.NUMERONURF == filtro.NumeroNURF);
            if (filtro.CodTipoPrestacionPadre.HasValue)
                query = query.Where(x => x.CODTIPOPRESTACIONPADRE == filtro.CodTipoPrestacionPadre.Value);
            if (filtro.CodTipoPrestacion.HasValue)
                query = query.Where(x => x.CODTIPOPRESTACION == filtro.CodTipoPrestacion.Value);
            if (filtro.CodEstadoPrestacion.HasValue)
                query = query.Where(x => x.CODESTADOPRESTACION == filtro.CodEstadoPrestacion.Value);
            if (filtro.CodEmpleado.HasValue)
                query = query.Where(x => x.CODEMPLEADO == filtro.CodEmpleado.Value);
            if (filtro.CodTipoTramite.HasValue)
                query = query.Where(x => x.CODTIPOTRAMITE == filtro.CodTipoTramite.Value);
            if (!string.IsNullOrWhiteSpace(filtro.CodCronogramaFiltro))
                query = query.Where(x => x.CODCRONOGRAMA == filtro.CodCronogramaFiltro);

            // Ordering comes before the projection, so callers that apply Take get the first rows
            // by ORDENFOMAG and then by FECHAORDEN.
            return from x in query
                   orderby x.ORDENFOMAG, x.FECHAORDEN
                   select new AplicarCronogramaItem
                   {
                       CodPrestacionEconomica = x.CODPRESTACIONECONOMICA,
                       NumeroRadicado = x.NUMERONURF,
                       FechaRadicado = x.FECHANURF,
                       Identificacion = x.CODEMPLEADO,
                       Docente = x.EMPLEADO,
                       TipoTramite = x.TIPOTRAMITE,
                       CodTipoPrestacion = x.CODTIPOPRESTACION,
                       GenericoPrestacion = x.TIPOPRESTACIONPADRE,
                       PrestacionPrincipal = x.TIPOPRESTACION,
                       CodEstadoPrestacion = x.CODESTADOPRESTACION,
                       EstadoTramite = x.ESTADOPRESTACION,
                       AplicoCronograma = x.APLICOCRONOGRAMA,
                       CodCronograma = x.CODCRONOGRAMA,
                       RespuestaPago = x.RESPUESTAPAGO,
                       CodEntidad = x.CODENTIDAD,
                       CodTipoDocumento = x.CODTIPODOCUMENTO,
                       Valor = x.VALOR
                   };
        }

        /// <summary>
        /// Carga la la cantidad de registros a procesar junto con los filtros dados.
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public async Task<decimal> CargarTotalFiltroAsync(AplicarCronogramaFiltro filtro)
        {
            // Uses the same filters as CargarFiltroAsync but without its 100-row cap, so this
            // count can exceed the number of rows that method returns.
            var consulta = CargarFiltroQuery(filtro);

            // Runs as a COUNT in the database, so no rows are loaded.
            return await consulta.CountAsync();
        }

        /// <summary>
        /// Remueve la vinculación del cronograma en el asignado de cesantias enviado.
        /// </summary>
        /// <param name="lista"></param>
        public async Task RemoverCronogramaIntCesantiasAsync(List<IntCesantiasSeleccionado> lista)
        {
            // Each item is looked up by entity and assigned code; items with no match are skipped
            // without an error.
            foreach (var item in lista)
            {
                AsignadoIntCesantias_MFM asignado = _FMContexto.AsignadoIntCesantias_MFM.FirstOrDefault(x => x.CODENTIDAD == item.CodEntidad && x.CODASIGNADO == item.CodAsignado);

                if (asignado != null)
                {
                    // Unlinks the assignment from its schedule and sets CODESTADOASIGNADO to 2.
                    asignado.CODCRONOGRAMA = null;
                    asignado.CODESTADOASIGNADO = 2;
                    // Saves once per item, so if a later item fails, the earlier ones are already
                    // stored.
                    await _FMContexto.SaveChangesAsync();
                }
            }
        }

        /// <summary>
        /// Marca en la vinculación del cronograma, el asignado de cesantias enviado para ser liquidado.
        /// </summary>
        /// <param name="lista"></param>
        public async Task MarcarParaLiquidarIntCesantiasAsync(List<IntCesantiasSeleccionado> lista)
        {
            foreach (var item in lista)
            {
                AsignadoIntCesantias_MFM asignado = _FMContexto.AsignadoIntCesantias_MFM.FirstOrDefault(x => x.CODENTIDAD == item.CodEntidad && x.CODASIGNADO == item.CodAsignado);

                if (asignado != null)
                {
                    // A CODCUENTATIPO of "0" only records a message here; the row is still marked
                    // for liquidation below, unlike in MarcarParaAsignarIntCesantiasAsync.
                    if (asignado.CODCUENTATIPO == "0")
                    {
                        asignado.RESPUESTAASIGNACION = "No se encontro información bancaria del docente.";
                    }

                    // Set for every matched row, whatever the account type.
                    asignado.LIQUIDAR = "S";
                    await _FMContexto.SaveChangesAsync();
                }
            }
        }

        /// <summary>
        /// Marca en la vinculación del cronograma, el asignado de cesantias enviado para ser preparado.
        /// </summary>
        /// <param name="codCronogramaTexto"></param>
        /// <param name="lista"></param>
        public async Task MarcarParaAsignarIntCesantiasAsync(string codCronogramaTexto, List<IntCesantiasSeleccionado> lista)
        {
            foreach (var item in lista)
            {
                AsignadoIntCesantias_MFM asignado = _FMContexto.AsignadoIntCesantias_MFM.FirstOrDefault(x => x.CODENTIDAD == item.CodEntidad && x.CODASIGNADO == item.CodAsignado);

                if (asignado != null)
                {
                    // Here a CODCUENTATIPO of "0" blocks the assignment: the row gets only the
                    // message and keeps its current schedule and ASIGNAR value.
                    if (asignado.CODCUENTATIPO == "0")
                    {
                        asignado.RESPUESTAASIGNACION = "No se encontro información bancaria del docente.";
                    }
                    else
                    {
                        // Links the row to the schedule by its text code and flags it with ASIGNAR
                        // "S".
                        asignado.CODCRONOGRAMA = codCronogramaTexto;
                        asignado.ASIGNAR = "S";
                    }

                    await _FMContexto.SaveChangesAsync();
                }
            }
        }

        /// <summary>
        /// Inserta o reemplaza la información de gestión de pago de prestaciones.
        /// </summary>
        /// <param name="pagoPrestacion"></param>
        public async Task InsertarPagoPrestacion(PagoPrestacion_MFM pagoPrestacion)
        {
            // At most one existing row per CODPRESTACIONECONOMICA is looked for and replaced.
            var obj = _FMContexto.PagoPrestacion_MFM.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == pagoPrestacion.CODPRESTACIONECONOMICA);

            // The removal is saved on its own before the new entity is added, so the delete
            // reaches the database first. That first save is not undone if the later add fails.
            if (obj != null)
            {
                _FMContexto.PagoPrestacion_MFM.Remove(obj);
                await _FMContexto.SaveChangesAsync();
            }

            // The incoming entity is inserted as given, with no fields carried over from the
            // removed row.
            _FMContexto.PagoPrestacion_MFM.Add(pagoPrestacion);

            await _FMContexto.SaveChangesAsync();
        }

        /// <summary>
        /// Actualiza el estado de la gestión de pago de prestaciones.
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <param name="estado"></param>
        public async Task ActualizarPagoPrestacion(decimal codPrestacionEconomica, string estado)
        {
            // Sets the state unconditionally. When no row exists, nothing happens and no error is
            // raised.
            var obj = _FMContexto.PagoPrestacion_MFM.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

            if (obj != null)
            {
                obj.ESTADO = estado;
                await _FMContexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Actualiza el estado de la gestión de pago de prestaciones.
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <param name="estado"></param>
        /// <param name="estadoEsperado"></param>
        /// <param name="accion"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException"></exception>
        public async Task ActualizarPagoPrestacion(decimal codPrestacionEconomica, string estado, string estadoEsperado, string accion = "cambiar")
        {
            // Guarded variant: changes the state only when the stored state is estadoEsperado. A
            // missing row is still a silent no-op.
            var obj = _FMContexto.PagoPrestacion_MFM.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

            if (obj != null)
            {
                // accion only fills the message text, for example "No se puede cambiar un registro
                // que se encuentra en estado P".
                if (obj.ESTADO != estadoEsperado)
                    throw new ApplicationException($"Error al procesar el registro del empleado {obj.NUMERODOCUMENTO} (codprestacion: {obj.CODPRESTACIONECONOMICA}): No se puede {accion} un registro que se encuentra en estado {obj.ESTADO}");

                obj.ESTADO = estado;
                await _FMContexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Carga la gestión de pago de prestacíones del cronograma.
        /// </summary>
        /// <param name="codCronogramaTexto"></param>
        /// <returns></returns>
        public async Task<List<PagoPrestacion_MFM>> SeleccionarPagoPrestacionLista(string codCronogramaTexto)
        {
            // Resolves the text code through Seleccionar, so the same layout rules and parsing
            // exceptions apply.
            var cronograma = Seleccionar(codCronogramaTexto);

            // Returns null, not an empty list, when the schedule does not exist; an existing
            // schedule with no payment rows gives an empty list.
            return cronograma != null ? await _FMContexto.PagoPrestacion_MFM.Where(x => x.CODCRONOGRAMA == cronograma.CODCRONOGRAMA).ToListAsync() : null;
        }

        /// <summary>
        /// Devuelve el consecutivo del identificador que consulta segun la vigencia, el mes y el tipo.
        /// </summary>
        /// <param name="vigencia"></param>
        /// <param name="mes"></param>
        /// <param name="tipo"></param>
        /// <returns></returns>
        public decimal ObtenerConsecutivoIdentificador(decimal vigencia, decimal mes, string tipo)
        {
            decimal cont;
            cont = 0;

            // The consecutive is the highest number that follows tipo in the identifiers of that
            // year and month, plus one. For example, identifiers ending in 1 and 3 give 4.
            // Identifiers whose remainder after tipo is not a number are ignored.
            if (_FMContexto.Cronograma_MFM.Any(x => x.VIGENCIA == vigencia && x.MES == mes && x.IDENTIFICADOR.StartsWith(tipo)))
            {
                var identificadores = _FMContexto.Cronograma_MFM.Where(x => x.VIGENCIA == vigencia && x.MES == mes && x.IDENTIFICADOR.StartsWith(tipo)).Select(x => x.IDENTIFICADOR).ToList();

                foreach (var identificador in identificadores)
                {
                    decimal numero;
                    // An identifier equal to tipo leaves an empty remainder, which fails TryParse
                    // and is skipped.
                    if (identificador.Length >= tipo.Length && decimal.TryParse(identificador.Substring(tipo.Length), out numero) && numero > cont)
                    {
                        cont = numero;
                    }
                }
            }

            // With no matching identifier, cont stays 0 and the result is 1.
            return ++cont;
        }

        /// <summary>
        /// Inserta el pago general de auxilios si no existe.
        /// </summary>
        /// <param name="pagoAuxilios"></param>
        public async Task InsertarPagoAuxilios(PagoAuxilios_MFM pagoAuxilios)
        {
            // Insert-only: a pair of CODPRESTACION and CODAUXILIOBENEFICIARIO that already exists
            // keeps its stored row and state, and the incoming values are discarded.
            var obj = _FMContexto.PagoAuxilios_MFM.FirstOrDefault(x => x.CODPRESTACION == pagoAuxilios.CODPRESTACION && x.CODAUXILIOBENEFICIARIO == pagoAuxilios.CODAUXILIOBENEFICIARIO);

            // No save is issued when the row already exists.
            if (obj == null)
            {
                _FMContexto.PagoAuxilios_MFM.Add(pagoAuxilios);

                await _FMContexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Actualiza el estado del pago general de auxilios.
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codAuxilioBeneficiario"></param>
        /// <param name="estado"></param>
        /// <param name="estadoEsperado"></param>
        /// <param name="accion"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException"></exception>
        public async Task ActualizarPagoAuxilios(decimal codPrestacion, decimal codAuxilioBeneficiario, string estado, string estadoEsperado, string accion = "cambiar")
        {
            // Missing rows are ignored; an existing row must be in estadoEsperado or an
            // ApplicationException is thrown before anything changes.
            var obj = _FMContexto.PagoAuxilios_MFM.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);

            if (obj != null)
            {
                // The message is built from the stored row, so it shows the state that blocked the
                // change.
                if (obj.ESTADO != estadoEsperado)
                    throw new ApplicationException($"Error al procesar el registro del empleado con prestación {obj.CODPRESTACION}): No se puede {accion} un registro que se encuentra en estado {obj.ESTADO}");

                obj.ESTADO = estado;
                // Records the motor's user and the local time on each successful state change.
                obj.USUARIOMODIFICACION = Motor.Usuario;
                obj.FECHAMODIFICACION = DateTime.Now;
                await _FMContexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Remueve el pago general de auxilios.
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codAuxilioBeneficiario"></param>
        /// <param name="estado"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException"></exception>
        public async Task RemoverPagoAuxilios(decimal codPrestacion, decimal codAuxilioBeneficiario, string estado)
        {
            // The row is not deleted. It is moved to the given estado, the same way
            // ActualizarPagoAuxilios does, but with a fixed set of allowed prior states.
            var obj = _FMContexto.PagoAuxilios_MFM.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);

            if (obj != null)
            {
                // Only rows in "A" or "P" may be changed; any other state, including null, throws.
                var listaEstados = new List<string>() { "A", "P" };

                if (!listaEstados.Contains(obj.ESTADO))
                    throw new ApplicationException($"Error al procesar el registro del empleado con prestación {obj.CODPRESTACION}: No se puede reversar un registro que se encuentra en estado {obj.ESTADO}");

                // The target state comes from the caller and is not checked against any list.
                obj.ESTADO = estado;
                obj.USUARIOMODIFICACION = Motor.Usuario;
                obj.FECHAMODIFICACION = DateTime.Now;
                await _FMContexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Carga la gestión de OT beneficiarios.
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="estadosValidos"></param>
        /// <returns></returns>
        public async Task<List<AplicarCronogramaOTItem>> CargarFiltroOTAsync(AplicarCronogramaOTFiltro filtro, List<decimal> estadosValidos)
        {
            // The view is used twice: first to find rows that still need a payment record, then,
            // after those are saved, for the filtered result.
            var consulta = _FMContexto.AplicarCronogramaOT_MFM;

            // An empty estadosValidos list skips the inserts entirely and only runs the filtered
            // query.
            if (estadosValidos.Count > 0)
            {
                // Selects rows whose validated state is in the list, that have a positive OT
                // request code, and whose payment state is blank or Pendiente. The Contains call
                // becomes an IN clause in SQL.
                var listaPrestacionPadre = await consulta.Where(x => estadosValidos.Contains(x.CODESTADOVALIDADOPAGO) && x.CODSOLICITUDTRAMITEOT > 0 && (string.IsNullOrWhiteSpace(x.ESTADOPAGOPRESTACION) || x.ESTADOPAGOPRESTACION == PagoPrestacionOTEstado.Pendiente)).ToListAsync();

                if (listaPrestacionPadre.Count > 0)
                {
                    // One Pendiente payment record is added per selected row, copying the parent
                    // prestación, OT beneficiary and schedule code.
                    _FMContexto.PagoPresOT_MFM.AddRange(listaPrestacionPadre.Select(x =>
                    {
                        return new PagoPresOT_MFM()
                        {
                            CODPRESTACION = x.CODPRESTACIONPADRE,
                            CODBENEFICIARIOOT = x.CODBENEFICIARIOOT,
                            CODCRONOGRAMA = x.CODCRONOGRAMA,
                            ESTADO = PagoPrestacionOTEstado.Pendiente
                        };
                    }));

                    // A single save inserts all new records at once.
                    await _FMContexto.SaveChangesAsync();
                }
            }

            // This query runs again after the save; the filter narrows only the rows returned,
            // not the inserts above.
            IQueryable<AplicarCronogramaOTItem> query = consulta;
            if (filtro.CodEntidad.HasValue)
                query = query.Where(x => x.CodEntidad == filtro.CodEntidad.Value);
            if (filtro.FechaIniSolicitud.HasValue)
                query = query.Where(x => x.FechaSolicitud >= filtro.FechaIniSolicitud.Value);
            if (filtro.FechaFinSolicitud.HasValue)
                query = query.Where(x => x.FechaSolicitud <= filtro.FechaFinSolicitud.Value);
            if (filtro.FechaNURF.HasValue)
                query = query.Where(x => x.FechaRadicado == filtro.FechaNURF.Value);
            if (!string.IsNullOrWhiteSpace(filtro.NumeroNURF))
                query = query.Where(x => x.NumeroRadicado == filtro.NumeroNURF);
            if (filtro.CodTipoPrestacionPadre.HasValue)
                query = query.Where(x => x.CodTipoPrestacionPadre == filtro.CodTipoPrestacionPadre.Value);
            if (filtro.CodTipoPrestacion.HasValue)
                query = query.Where(x => x.CodTipoPrestacion == filtro.CodTipoPrestacion.Value);
            if (filtro.CodEstadoPrestacion.HasValue)
                query = query.Where(x => x.CodEstadoPrestacion == filtro.CodEstadoPrestacion.Value);
            if (filtro.CodEmpleado.HasValue)
                query = query.Where(x => x.CodEmpleado == filtro.CodEmpleado.Value);
            if (filtro.CodTipoTramite.HasValue)
                query = query.Where(x => x.CodTipoTramite == filtro.CodTipoTramite.Value);
            if (filtro.CodTipoSolicitante.HasValue)
                query = query.Where(x => x.CodTipoSolicitante == filtro.CodTipoSolicitante.Value);
            if (!string.IsNullOrWhiteSpace(filtro.CodCronogramaFiltro))
                query = query.Where(x => x.CodCronograma == filtro.CodCronogramaFiltro);

            return await query.ToListAsync();
        }

        /// <summary>
        /// Inserta o actualiza el estado de pago de OT beneficiario.
        /// </summary>
        /// <param name="pagoOT"></param>
        public async Task InsertarPagoOT(PagoPresOT_MFM pagoOT)
        {
            // Upsert keyed by prestación and OT beneficiary.
            var obj = _FMContexto.PagoPresOT_MFM.FirstOrDefault(x => x.CODPRESTACION == pagoOT.CODPRESTACION && x.CODBENEFICIARIOOT == pagoOT.CODBENEFICIARIOOT);

            // New pair: the incoming entity is added as given.
            if (obj == null)
            {
                _FMContexto.PagoPresOT_MFM.Add(pagoOT);
            }
            else
            {
                // Existing pair: only the schedule and the state are copied; the other fields keep
                // their stored values.
                obj.CODCRONOGRAMA = pagoOT.CODCRONOGRAMA;
                obj.ESTADO = pagoOT.ESTADO;
            }

            await _FMContexto.SaveChangesAsync();
        }

        /// <summary>
        /// Actualiza el estado de pago de OT beneficiario.
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="estado"></param>
        /// <param name="estadoEsperado"></param>
        /// <param name="codBeneficairioOT"></param>
        /// <param name="accion"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException"></exception>
        public async Task ActualizarPagoOT(decimal codPrestacion, string estado, string estadoEsperado, decimal codBeneficairioOT, string accion = "cambiar")
        {
            // Same guard as ActualizarPagoAuxilios, with the OT beneficiary code as the second
            // key.
            var obj = _FMContexto.PagoPresOT_MFM.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODBENEFICIARIOOT == codBeneficairioOT);

            if (obj != null)
            {
                // The stored state must equal estadoEsperado; otherwise this throws, and the row
                // and its audit fields stay unchanged.
                if (obj.ESTADO != estadoEsperado)
                    throw new ApplicationException($"Error al procesar el registro del empleado con prestación {obj.CODPRESTACION}): No se puede {accion} un registro que se encuentra en estado {obj.ESTADO}");

                obj.ESTADO = estado;
                obj.USUARIOMODIFICACION = Motor.Usuario;
                obj.FECHAMODIFICACION = DateTime.Now;
                await _FMContexto.SaveChangesAsync();
            }
        }
    }
}
