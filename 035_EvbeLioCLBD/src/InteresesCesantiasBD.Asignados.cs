/*
 * Reads and writes the data behind the severance-interest assignment process: catalogues, employee
 * links, assignees, their observations and documents, process steps, garnishment discounts,
 * benefits, severance payments and the temporary interest liquidation. Most members query or
 * change the entity context `_contexto` with LINQ and save at once. The few columns that context
 * does not map are read with raw SQL through `Motor`, with values always bound as parameters. An
 * assignee moves through the states of `EnumEstadoAsignado` by the update methods here: created as
 * Asignado, then Liquidado, Reportado (reversible back to Liquidado) or Confirmado. New rows get
 * their key as the table's current maximum plus one, and the user stamped on rows comes from
 * `Motor.Certificado.Usuario`.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using Anticipo = FendaNo.Modelo.PE.Anticipo;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Embargo_MFM = FendaNo.Modelo.FM.Embargo_MFM;
using NovPeriodica_MFM = FendaNo.Modelo.FM.NovPeriodica_MFM;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;
using PrestacionOTCes_MPE = FendaNo.Modelo.PE.PrestacionOTCes_MPE;
using ProcesoInteresesCes_MFM = FendaNo.Modelo.FM.ProcesoInteresesCes_MFM;
using ProcesoPasoIntCes_MFM = FendaNo.Modelo.FM.ProcesoPasoIntCes_MFM;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// The reads and writes that InteresesCesantiasPrc calls: assignees, their steps,
    /// observations, documents and novelties, garnishments, severance payments and the temporary
    /// interest liquidation, all over BDContextoIntCesantias (liquidation values through Motor).
    /// </summary>
    public partial class InteresesCesantiasBD : BaseBD
    {
        #region Entidades, conexiones y catálogos

        public List<Entidad_MH> SeleccionarEntidadLista()
        {
            // Sorted by code so the list keeps a stable order.
            return _contexto.Entidad_MH.OrderBy(x => x.CODENTIDAD).ToList();
        }

        /// <summary>
        /// Entities whose severance payments are paid (ENTIDAD_TH.PAGARCESANTIAS = 'S'; the column is not
        /// mapped in Entidad_MH, which other contexts read too).
        /// </summary>
        public List<decimal> SeleccionarEntidadPagarCesantiasLista()
        {
            // Stays empty when no entity has the flag set.
            List<decimal> lista = new List<decimal>();
            using (IDbConnection connection = Motor.CrearConnection())
            using (IDbCommand command = Motor.CrearCommand(connection))
            {
                // `CrearParam` returns the placeholder text that is spliced into the SQL; the
                // value itself is bound by `ValorParam` on the next line, so the flag never
                // becomes part of the command text.
                command.CommandText = "Select CodEntidad From Entidad_TH WHERE PagarCesantias=" + Motor.CrearParam(command, "PagarCesantias");
                Motor.ValorParam(command, "PagarCesantias", "S");
                // Each row gives one entity code, converted from whatever numeric type the
                // provider returns.
                foreach (DataRow fila in Motor.CargarDatos(command).Rows)
                    lista.Add(Convert.ToDecimal(fila["CodEntidad"]));
            }
            return lista;
        }

        public List<Conexion_MH> SeleccionarConexionLista()
        {
            // Loads every connection row with no filter or order.
            return _contexto.Conexion_MH.ToList();
        }

        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            // Null when no connection has that code.
            return _contexto.Conexion_MH.FirstOrDefault(x => x.CODCONEXION == codConexion);
        }

        public List<Esquema_MCL> CargarEsquemaLista()
        {
            // Ordered by the scheme's name rather than its code.
            return _contexto.Esquema_MCL.OrderBy(x => x.ESQUEMA).ToList();
        }

        public List<EstadoAsignado_MFM> SeleccionarEstadoAsignadoLista()
        {
            // Ordered by state code, which follows the `EnumEstadoAsignado` values stored in the
            // assignee rows.
            return _contexto.EstadoAsignado_MFM.OrderBy(x => x.CODESTADOASIGNADO).ToList();
        }

        public List<Banco_MPE> SeleccionarBancoLista()
        {
            // Whole bank catalogue, unordered; callers look banks up by code in memory.
            return _contexto.Banco_MPE.ToList();
        }

        #endregion

        #region Empleados y vinculaciones

        public FendaNo.Modelo.PE.TO.Empleado_MIPP_TO SeleccionarEmpleado(decimal codEmpleado)
        {
            // Null when the employee does not exist.
            return _contexto.Empleado_MIPP.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
        }

        public List<Vinculacion_MPP> SeleccionarVinculacionLista(decimal codEmpleado)
        {
            // Oldest link first, by the date the employee joined the company.
            return _contexto.Vinculacion_MPP.Where(x => x.CODEMPLEADO == codEmpleado).OrderBy(x => x.FECHAINGRESOEMPRESA).ToList();
        }

        public Vinculacion_MPP SeleccionarVinculacion(decimal numVinculacion)
        {
            // Null when no link has that number.
            return _contexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
        }

        /// <summary>
        /// The employee's links in this entity's database, with their state, for the severance view.
        /// </summary>
        public List<VinculacionIntCesantias> CargarVinculacionLista(decimal codEmpleado, decimal codEntidad, string entidad)
        {
            // Left join on the state, so a link with no matching state row is still listed with a
            // null state name; the query is materialized first and mapped to the view type in
            // memory.
            var lista = (from v in _contexto.Vinculacion_MPP
                         join e in _contexto.VinculacionEstado_MPP on v.CODVINCULACIONESTADO equals e.CODVINCULACIONESTADO into estados
                         from e in estados.DefaultIfEmpty()
                         where v.CODEMPLEADO == codEmpleado
                         select new { v.NUMVINCULACION, v.CODEMPLEADO, v.FECHAINGRESOEMPRESA, v.POSESIONFECHA, v.RETIROFECHA, v.CODVINCULACIONESTADO, e.VINCULACIONESTADO }).ToList();
            // The entity code and name come from the caller, not from the database, because the
            // context already points at that entity's database; the list is re-sorted by entry
            // date.
            return lista.Select(x => new VinculacionIntCesantias
            {
                NumVinculacion = x.NUMVINCULACION,
                CodEmpleado = x.CODEMPLEADO,
                CodEntidad = codEntidad,
                Entidad = entidad,
                FechaIngresoEmpresa = x.FECHAINGRESOEMPRESA,
                FechaPosesion = x.POSESIONFECHA,
                FechaRetiro = x.RETIROFECHA,
                CodEstadoVinculacion = x.CODVINCULACIONESTADO,
                EstadoVinculacion = x.VINCULACIONESTADO
            }).OrderBy(x => x.FechaIngresoEmpresa).ToList();
        }

        /// <summary>
        /// Employees with a link in force at the period's date (one employee when codEmpleado is given), each
        /// with the entities where it has severance payments (this entity when it has none).
        /// </summary>
        public List<InfoEmpleadosMultiEntidad> ObtenerEmpleados(decimal codEntidad, DateTime periodo, decimal? codEmpleado)
        {
            // A link counts only when it has at least one detail row and is in force on the date:
            // joined on or before it and not retired or retired on or after it. For a date of 30
            // June, a link retired on 30 June qualifies, one retired on 29 June does not; Distinct
            // leaves each employee once.
            var codEmpleados = (from v in _contexto.Vinculacion_MPP
                                join vd in _contexto.VinculacionDet_MPP on v.NUMVINCULACION equals vd.NUMVINCULACION
                                where (codEmpleado == null || v.CODEMPLEADO == codEmpleado)
                                && v.FECHAINGRESOEMPRESA <= periodo && (v.RETIROFECHA == null || v.RETIROFECHA >= periodo)
                                select v.CODEMPLEADO).Distinct().ToList();
            // The employee rows are loaded for the codes found above; an empty code list yields an
            // empty result.
            var empleados = _contexto.Empleado_MPP.Where(x => codEmpleados.Contains(x.CODEMPLEADO)).ToList();
            // Distinct employee and entity pairs from the severance payments, so an entity appears
            // once per employee however many payments it holds.
            var entidades = _contexto.PagoCesantia_MCL.Where(x => codEmpleados.Contains(x.CODEMPLEADO))
                .Select(x => new { x.CODEMPLEADO, x.CODENTIDAD }).Distinct().ToList();
            // `DefaultIfEmpty(codEntidad)` puts the current entity in the list when the employee
            // has no payments: an employee with payments in entities 3 and 7 gets [3, 7], one with
            // none gets [codEntidad].
            return empleados.Select(e => new InfoEmpleadosMultiEntidad
            {
                Empleado = e,
                Entidades = entidades.Where(x => x.CODEMPLEADO == e.CODEMPLEADO).Select(x => x.CODENTIDAD).DefaultIfEmpty(codEntidad).ToList()
            }).ToList();
        }

        /// <summary>
        /// Severance regime (FG) of the assignee's link, from the teacher row; null when none.
        /// </summary>
        public string ObtenerRegimenAsignado(decimal codEntidad, decimal codAsignado)
        {
            // The assignee row gives the link number to look the teacher row up by.
            var asignado = SeleccionarAsignado(codEntidad, codAsignado);
            // No assignee means no regime.
            if (asignado == null) return null;
            // The regime code on the teacher row is nullable, so the catalogue key is cast to
            // match; the first regime found is returned, or null when the teacher row has none.
            return (from d in _contexto.Docente_MPP
                    join r in _contexto.RegimenCesantiasFG_MPP on d.CODREGIMENCESANTIASFG equals (decimal?)r.CODREGIMENCESANTIASFG
                    where d.NUMVINCULACION == asignado.NUMVINCULACION
                    select r.REGIMENCESANTIASFG).FirstOrDefault();
        }

        #endregion

        #region Asignados

        /// <summary>
        /// Assignees of the entity for the date's year, filtered by the screen's employee, scheme, state and
        /// balance/report/deceased checks.
        /// </summary>
        public List<ConsultarItem> CargarFiltro(decimal codEntidad, ConsultarViewModel modelo)
        {
            // `Fecha` must have a value; only its year is used, so every assignee dated in that
            // year is considered.
            int anio = modelo.Fecha.Value.Year;
            // All joins are left joins, so an assignee without state, link detail, scheme or link
            // still appears with those fields null. Each optional filter is skipped when the
            // screen value is null or empty; the scheme and cost-centre filters compare against
            // the detail row, so when set they drop assignees without one.
            var lista = (from a in _contexto.AsignadoIntCesantias_MFM
                         join ea in _contexto.EstadoAsignado_MFM on a.CODESTADOASIGNADO equals ea.CODESTADOASIGNADO into estados
                         from ea in estados.DefaultIfEmpty()
                         join vd in _contexto.VinculacionDet_MPP on a.NUMVINCULACION equals vd.NUMVINCULACION into detalles
                         from vd in detalles.DefaultIfEmpty()
                         join es in _contexto.Esquema_MCL on vd.CODESQUEMA equals es.CODESQUEMA into esquemas
                         from es in esquemas.DefaultIfEmpty()
                         join v in _contexto.Vinculacion_MPP on a.NUMVINCULACION equals v.NUMVINCULACION into vinculaciones
                         from v in vinculaciones.DefaultIfEmpty()
                         join ve in _contexto.VinculacionEstado_MPP on v.CODVINCULACIONESTADO equals ve.CODVINCULACIONESTADO into vinculacionEstados
                         from ve in vinculacionEstados.DefaultIfEmpty()
                         where a.CODENTIDAD == codEntidad && a.FECHA.Year == anio
                         && (modelo.CodEmpleado == null || a.CODEMPLEADO == modelo.CodEmpleado)
                         && (modelo.CodEstado == null || a.CODESTADOASIGNADO == modelo.CodEstado)
                         && (modelo.CodEsquema == null || vd.CODESQUEMA == modelo.CodEsquema)
                         && (modelo.CodCentroCosto == null || modelo.CodCentroCosto == "" || vd.CODCENTROCOSTO == modelo.CodCentroCosto)
                         && (modelo.ValidarSaldo == null || modelo.ValidarSaldo == "" || a.VALIDARSALDO == modelo.ValidarSaldo)
                         && (modelo.CodEstadoFallecido == null || modelo.CodEstadoFallecido == "" || a.FALLECIDO == modelo.CodEstadoFallecido)
                         select new { a, ea.ESTADOASIGNADO, vd.CODCENTROCOSTO, es.ESQUEMA, v.POSESIONFECHA, CODVINCULACIONESTADO = (decimal?)v.CODVINCULACIONESTADO, ve.VINCULACIONESTADO }).ToList();
            // Mapping runs in memory after the query.
            return lista.Select(x => new ConsultarItem
            {
                CodEntidad = x.a.CODENTIDAD,
                CodAsignado = x.a.CODASIGNADO,
                NumVinculacion = x.a.NUMVINCULACION,
                VinculacionDet = x.a.VINCULACIONDET,
                CodEmpleado = x.a.CODEMPLEADO,
                Empleado = string.Join(" ", new[] { x.a.APELLIDO1, x.a.APELLIDO2, x.a.NOMBRE1, x.a.NOMBRE2 }.Where(n => !string.IsNullOrWhiteSpace(n))),
                FechaNombramiento = x.a.FECHAINGRESOEMPRESA,
                FechaPosesion = x.POSESIONFECHA,
                FechaRetiro = x.a.FECHARETIRO,
                Fecha = x.a.FECHA,
                CentroCosto = x.CODCENTROCOSTO,
                Esquema = x.ESQUEMA,
                Saldo = x.a.SALDO,
                CodEstadoVinculacion = x.CODVINCULACIONESTADO ?? 0,
                EstadoVinculacion = x.VINCULACIONESTADO,
                CodEstadoAsignado = x.a.CODESTADOASIGNADO,
                EstadoAsignado = x.ESTADOASIGNADO,
                ValidarSaldo = x.a.VALIDARSALDO,
                SaldoFinal = x.a.SALDOFINAL,
                ValorInteres = x.a.VALORINTERES,
                Fallecido = x.a.FALLECIDO,
                RespuestaAsignacion = x.a.RESPUESTAASIGNACION,
                ValidarReporteCesantias = modelo.ValidarReporte == "S"
            }).OrderBy(x => x.Empleado).ToList();
        }

        /// <summary>
        /// Candidates of this entity for the request's date: employees with a severance payment of the
        /// period, a link in force and no assignee yet for that date (when Validar), with their balance.
        /// </summary>
        public List<AsignadoIntCesantias_MFM> CargarCandidatos(RequestCandidatosAsigIntereses request, Motor motor = null)
        {
            // The period is the year of the request date: a date in 2023 selects payments of
            // period 2023.
            decimal periodo = request.Fecha.Year;
            // Only payments of the period with value type 1, and of the one employee when
            // `CodEmpleado` is given; a null payment list gives no candidates.
            var pagos = (request.ListaPagoCesantia ?? new List<PagoCesantia_MCL>())
                .Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == 1 && (request.CodEmpleado == null || x.CODEMPLEADO == request.CodEmpleado)).ToList();
            // Each employee with at least one such payment is a candidate once.
            var codEmpleados = pagos.Select(x => x.CODEMPLEADO).Distinct().ToList();
            // Employees with a prescription are excluded further down.
            var prescritos = (request.listaPrescripciones ?? new List<EmpleadoPrescripcion_MPE>()).Select(x => x.CODEMPLEADO).ToList();
            // With `Validar`, employees that already have an assignee with exactly this date are
            // skipped, so running twice for the same date does not duplicate them; without it
            // nothing is skipped.
            var asignados = request.Validar
                ? _contexto.AsignadoIntCesantias_MFM.Where(x => codEmpleados.Contains(x.CODEMPLEADO) && x.FECHA == request.Fecha).Select(x => x.CODEMPLEADO).ToList()
                : new List<decimal>();

            // Every link and detail row of the candidates is loaded once, joined to the employee
            // data, instead of one query per employee.
            var vinculaciones = (from v in _contexto.Vinculacion_MPP
                                 join vd in _contexto.VinculacionDet_MPP on v.NUMVINCULACION equals vd.NUMVINCULACION
                                 join e in _contexto.Empleado_MIPP on v.CODEMPLEADO equals e.CODEMPLEADO
                                 where codEmpleados.Contains(v.CODEMPLEADO)
                                 select new { v, vd, e }).ToList();
            // Only accounts still open (no end date).
            var cuentas = _contexto.InformacionBancaria_MPP.Where(x => codEmpleados.Contains(x.CODEMPLEADO) && x.FECHAFIN == null).ToList();
            // The bank catalogue turns the account's bank into its supervisory code below.
            var bancos = _contexto.Banco_MPE.ToList();

            var lista = new List<AsignadoIntCesantias_MFM>();
            // Prescribed and already assigned employees are filtered out before building rows.
            foreach (var codEmpleado in codEmpleados.Where(x => !prescritos.Contains(x) && !asignados.Contains(x)))
            {
                // The link with the latest company entry date is used; an employee whose payments
                // have no link is skipped.
                var vinculacion = vinculaciones.Where(x => x.v.CODEMPLEADO == codEmpleado).OrderByDescending(x => x.v.FECHAINGRESOEMPRESA).FirstOrDefault();
                if (vinculacion == null) continue;
                // Severance values of all periods up to and including the year feed the FNA
                // balance.
                var valores = (request.ValoresCesantias ?? new List<ValoresCesantias_MPE>()).Where(x => x.CODEMPLEADO == codEmpleado && x.PERIODO <= periodo).ToList();
                // The first open account found for the employee, if any.
                var cuenta = cuentas.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
                lista.Add(new AsignadoIntCesantias_MFM
                {
                    CODENTIDAD = request.CodEntidad,
                    CODEMPLEADO = codEmpleado,
                    FECHA = request.Fecha,
                    CODESTADOASIGNADO = (decimal)EnumEstadoAsignado.Asignado,
                    CODTIPODOCUMENTO = vinculacion.e.CODTIPODOCUMENTO,
                    NUMERODOCUMENTO = vinculacion.e.NUMDOCUMENTO,
                    NOMBRE1 = vinculacion.e.NOMBRE1,
                    NOMBRE2 = vinculacion.e.NOMBRE2,
                    APELLIDO1 = vinculacion.e.APELLIDO1,
                    APELLIDO2 = vinculacion.e.APELLIDO2,
                    SALDO = pagos.Where(x => x.CODEMPLEADO == codEmpleado).Sum(x => x.VALOR),
                    SALDOFNA = valores.Sum(x => x.VALORCESANTIASFNA.GetValueOrDefault()),
                    FECHACREACION = DateTime.Now,
                    NUMVINCULACION = vinculacion.v.NUMVINCULACION,
                    VINCULACIONDET = vinculacion.vd.VINCULACIONDET,
                    FECHAINGRESOEMPRESA = vinculacion.v.FECHAINGRESOEMPRESA,
                    FECHARETIRO = vinculacion.v.RETIROFECHA,
                    FECHAINI = vinculacion.vd.FECHAINI ?? vinculacion.v.FECHAINGRESOEMPRESA,
                    CODSUPERBANCARIA = cuenta == null ? null : bancos.FirstOrDefault(b => b.CODBANCO == cuenta.CODBANCO)?.CODSUPERBANCARIA,
                    CODCUENTATIPO = cuenta?.CODCUENTATIPO,
                    NUMCUENTA = cuenta?.NUMCUENTA
                });
            }
            // Empty when no employee qualifies.
            return lista;
        }

        /// <summary>
        /// Assignees of the entity and date still in state Asignado, which a reversal deletes.
        /// </summary>
        public List<AsignadoIntCesantias_MFM> SeleccionarParaRevertirLista(decimal codEntidad, DateTime fecha)
        {
            // The date must match exactly, and assignees already past Asignado are left out so
            // they are not deleted.
            return _contexto.AsignadoIntCesantias_MFM.Where(x => x.CODENTIDAD == codEntidad && x.FECHA == fecha
                && x.CODESTADOASIGNADO == (decimal)EnumEstadoAsignado.Asignado).ToList();
        }

        /// <summary>
        /// Assignees of the entity and date in state Asignado, which a confirmation confirms.
        /// </summary>
        public List<AsignadoIntCesantias_MFM> SeleccionarParaConfirmarLista(decimal codEntidad, DateTime fecha)
        {
            // Same date and state rule as the reversal list; liquidated or reported assignees are
            // not returned.
            return _contexto.AsignadoIntCesantias_MFM.Where(x => x.CODENTIDAD == codEntidad && x.FECHA == fecha
                && x.CODESTADOASIGNADO == (decimal)EnumEstadoAsignado.Asignado).ToList();
        }

        public void EliminarAsignado(decimal codEntidad, decimal codAsignado)
        {
            // Deleting a missing assignee does nothing and saves nothing.
            var asignado = _contexto.AsignadoIntCesantias_MFM.FirstOrDefault(x => x.CODENTIDAD == codEntidad && x.CODASIGNADO == codAsignado);
            if (asignado != null)
            {
                _contexto.AsignadoIntCesantias_MFM.Remove(asignado);
                _contexto.SaveChanges();
            }
        }

        public AsignadoIntCesantias_MFM SeleccionarDatosGenerales(decimal codEntidad, decimal codAsignado, decimal codEmpleado)
        {
            // The employee code must match too, so an assignee code paired with another employee
            // returns null.
            return _contexto.AsignadoIntCesantias_MFM.FirstOrDefault(x => x.CODENTIDAD == codEntidad && x.CODASIGNADO == codAsignado && x.CODEMPLEADO == codEmpleado);
        }

        /// <summary>
        /// A zero balance leaves nothing to liquidate: the assignee is marked processed with no interest.
        /// </summary>
        public void ActualizarValoresSaldoCero(decimal codAsignado, decimal codEntidad)
        {
            // Nothing changes when the assignee does not exist.
            var asignado = SeleccionarAsignado(codEntidad, codAsignado);
            if (asignado != null)
            {
                // Balance, interest and garnishment discount all go to zero and the liquidation
                // date is cleared, so the row carries no trace of an earlier liquidation;
                // `LIQUIDAR` "N" marks it as not to liquidate.
                asignado.SALDOFINAL = 0;
                asignado.VALORINTERES = 0;
                asignado.VALORDESCUENTOEMBARGO = 0;
                asignado.FECHALIQUIDACION = null;
                asignado.LIQUIDAR = "N";
                _contexto.SaveChangesNoAudit();
            }
        }

        public void ActualizarAsignadoLiquidado(AsignadoIntCesantias_MFM asignado, bool esError)
        {
            // The stored row is reloaded and only chosen fields are copied from the caller's
            // object, so other fields it carries are ignored.
            var modelo = SeleccionarAsignado(asignado.CODENTIDAD, asignado.CODASIGNADO);
            if (modelo == null) return;
            // The response and date are written even on error, so the last attempt's message is
            // kept.
            modelo.RESPUESTALIQUIDACION = asignado.RESPUESTALIQUIDACION;
            modelo.FECHALIQUIDACION = DateTime.Now;
            // On error the values and state stay as they were, so a failed assignee keeps its
            // previous state and can be liquidated again.
            if (!esError)
            {
                modelo.SALDOFINAL = asignado.SALDOFINAL;
                modelo.VALORINTERES = asignado.VALORINTERES;
                modelo.VALORDESCUENTOEMBARGO = asignado.VALORDESCUENTOEMBARGO;
                modelo.DTF = asignado.DTF;
                modelo.CODESTADOASIGNADO = (decimal)EnumEstadoAsignado.Liquidado;
            }
            _contexto.SaveChangesNoAudit();
        }

        public void ActualizarAsignadoReportado(AsignadoIntCesantias_MFM asignado, bool esReverso)
        {
            var modelo = SeleccionarAsignado(asignado.CODENTIDAD, asignado.CODASIGNADO);
            if (modelo == null) return;
            // A reversal takes a reported assignee back to Liquidado and clears the report date
            // and data; otherwise it becomes Reportado with the current time and the caller's
            // reported data.
            modelo.CODESTADOASIGNADO = (decimal)(esReverso ? EnumEstadoAsignado.Liquidado : EnumEstadoAsignado.Reportado);
            modelo.FECHAREPORTE = esReverso ? (DateTime?)null : DateTime.Now;
            modelo.DATOREPORTADO = esReverso ? null : asignado.DATOREPORTADO;
            _contexto.SaveChangesNoAudit();
        }

        public void ActualizarAsignadoConsulta(AsignadoIntCesantias_MFM asignado, decimal? estado, string respuesta, DateTime? fechaPago)
        {
            // Missing assignees are ignored.
            var modelo = SeleccionarAsignado(asignado.CODENTIDAD, asignado.CODASIGNADO);
            if (modelo == null) return;
            // A null state leaves the current state untouched.
            if (estado.HasValue) modelo.CODESTADOASIGNADO = estado.Value;
            // The response is always overwritten, also with null, and the query date always set to
            // now.
            modelo.RESPUESTACONSULTA = respuesta;
            modelo.FECHACONSULTA = DateTime.Now;
            // A null payment date keeps any payment date already stored.
            if (fechaPago.HasValue) modelo.FECHAPAGO = fechaPago;
            _contexto.SaveChangesNoAudit();
        }

        public void ActualizarAsignadoFallecido(AsignadoIntCesantias_MFM asignado)
        {
            // Marks the person deceased; only the death date is taken from the caller's object.
            var modelo = SeleccionarAsignado(asignado.CODENTIDAD, asignado.CODASIGNADO);
            if (modelo == null) return;
            modelo.FALLECIDO = "S";
            modelo.FECHADEFUNCION = asignado.FECHADEFUNCION;
            _contexto.SaveChangesNoAudit();
        }

        #endregion

        #region Observaciones, documentos y novedades

        public void InsertarObservacion(AsignadoObservacion_MFM modelo, bool confirmar)
        {
            // The next code is the table's maximum plus one: with a maximum of 41 the observation
            // gets 42, and an empty table starts at 1.
            decimal codigo = default(decimal);
            if (_contexto.AsignadoObservacion_MFM.Any()) codigo = _contexto.AsignadoObservacion_MFM.Max(x => x.CODASIGNADOOBSERVACION);
            modelo.CODASIGNADOOBSERVACION = ++codigo;
            // Date and user are set here, overriding whatever the caller put in the model.
            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = Motor.Certificado.Usuario;
            _contexto.AsignadoObservacion_MFM.Add(modelo);
            // Confirming with an observation moves the assignee to Confirmado.
            if (confirmar)
            {
                // Looked up by the observation's own entity and assignee; when it is missing the
                // observation is still saved without confirming anything.
                var asignado = SeleccionarAsignado(modelo.CODENTIDAD, modelo.CODASIGNADO);
                if (asignado != null)
                {
                    asignado.CODESTADOASIGNADO = (decimal)EnumEstadoAsignado.Confirmado;
                    asignado.FECHACONFIRMACION = DateTime.Now;
                }
            }
            // One save writes the observation and the state change together.
            _contexto.SaveChanges();
        }

        public List<AsignadoObservacion_MFM> ConsultarObservacionLista(decimal codEntidad, decimal codAsignado)
        {
            // Newest observation first.
            return _contexto.AsignadoObservacion_MFM.Where(x => x.CODENTIDAD == codEntidad && x.CODASIGNADO == codAsignado).OrderByDescending(x => x.FECHA).ToList();
        }

        public void InsertarDocumento(AsignadoDocumento_MFM modelo)
        {
            // Same maximum-plus-one numbering as observations.
            decimal codigo = default(decimal);
            if (_contexto.AsignadoDocumento_MFM.Any()) codigo = _contexto.AsignadoDocumento_MFM.Max(x => x.CODASIGNADODOCUMENTO);
            modelo.CODASIGNADODOCUMENTO = ++codigo;
            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = Motor.Certificado.Usuario;
            _contexto.AsignadoDocumento_MFM.Add(modelo);
            // Date and user are stamped before this single save.
            _contexto.SaveChanges();
        }

        public List<AsignadoDocumento_MFM> ConsultarDocumentoLista(decimal codEntidad, decimal codAsignado)
        {
            // Newest document first.
            return _contexto.AsignadoDocumento_MFM.Where(x => x.CODENTIDAD == codEntidad && x.CODASIGNADO == codAsignado).OrderByDescending(x => x.FECHA).ToList();
        }

        public AsignadoDocumento_MFM SeleccionarDocumento(decimal codAsignadoDocumento)
        {
            // By document code only; null when it does not exist.
            return _contexto.AsignadoDocumento_MFM.FirstOrDefault(x => x.CODASIGNADODOCUMENTO == codAsignadoDocumento);
        }

        public List<AsignadoNovedad_MFM> ConsultarNovedadLista(decimal codEntidad, decimal codAsignado)
        {
            // Oldest novelty first, by code.
            return _contexto.AsignadoNovedad_MFM.Where(x => x.CODENTIDAD == codEntidad && x.CODASIGNADO == codAsignado).OrderBy(x => x.CODASIGNADONOVEDAD).ToList();
        }

        #endregion

        #region Proceso por pasos

        public List<ProcesoPasoIntCes_MFM> SeleccionarProcesoPasos()
        {
            // Steps in their configured order.
            return _contexto.ProcesoPasoIntCes_MFM.OrderBy(x => x.ORDEN).ToList();
        }

        public List<ProcesoInteresesCes_MFM> SeleccionarProcesoIntereses(decimal codEntidad, decimal codAsignado)
        {
            // Every step row recorded for the assignee, in no set order.
            return _contexto.ProcesoInteresesCes_MFM.Where(x => x.CODENTIDAD == codEntidad && x.CODASIGNADO == codAsignado).ToList();
        }

        public void InsertarProcesoInteresesCes(List<ProcesoInteresesCes_MFM> lista)
        {
            // An empty list returns before touching the table.
            if (!lista.Any()) return;
            decimal codigo = default(decimal);
            // Codes continue from the current maximum: with a maximum of 17, three items get 18,
            // 19 and 20, in list order.
            if (_contexto.ProcesoInteresesCes_MFM.Any()) codigo = _contexto.ProcesoInteresesCes_MFM.Max(x => x.CODPROCESOASIGNACIONINT);
            foreach (var item in lista) item.CODPROCESOASIGNACIONINT = ++codigo;
            _contexto.ProcesoInteresesCes_MFM.AddRange(lista);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Removes the payment step (paso 2, the one CrearProcesoPasoDesdePago writes) of the given assignees.
        /// </summary>
        public void EliminarProcesoPasoPagado(List<decimal> codEntidades, List<decimal> codAsignado)
        {
            // Entity and assignee are matched independently against the two lists, so any row
            // whose entity is in the first list and assignee is in the second is removed.
            var lista = _contexto.ProcesoInteresesCes_MFM.Where(x => codEntidades.Contains(x.CODENTIDAD) && codAsignado.Contains(x.CODASIGNADO) && x.CODPROCESOPASOINTCES == 2).ToList();
            // Nothing is saved when no row matches.
            if (lista.Any())
            {
                _contexto.ProcesoInteresesCes_MFM.RemoveRange(lista);
                _contexto.SaveChanges();
            }
        }

        #endregion

        #region Embargos

        /// <summary>
        /// Garnishments of the person with the document, with the periodic novelty that applies each one.
        /// </summary>
        public List<InformacionEmbargos> ObtenerEmbargosXNumDocumento(string numDocumento)
        {
            // Inner joins require the person, a periodic novelty of origin 2 and the garnishment
            // it points to through `DETORIGEN`; type, subtype, application rule and court are left
            // joins and stay null when missing.
            var lista = (from a in _contexto.Afiliado_MFM
                         join np in _contexto.NovPeriodica_MFM on a.CODAFILIADO equals np.CODAFILIADO
                         join e in _contexto.Embargo_MFM on np.DETORIGEN equals (decimal?)e.CODEMBARGO
                         join t in _contexto.EmbargoTipo_MFM on e.CODEMBARGOTIPO equals (decimal?)t.CODEMBARGOTIPO into tipos
                         from t in tipos.DefaultIfEmpty()
                         join st in _contexto.EmbargoSubTipo_MFM on e.CODEMBARGOSUBTIPO equals (decimal?)st.CODEMBARGOSUBTIPO into subtipos
                         from st in subtipos.DefaultIfEmpty()
                         join ea in _contexto.EmbargoAplica_MFM on e.CODEMBARGO equals ea.CODEMBARGO into aplicas
                         from ea in aplicas.DefaultIfEmpty()
                         join j in _contexto.Terceros_MFM on e.CODJUZGADO equals (decimal?)j.CODTERCERO into juzgados
                         from j in juzgados.DefaultIfEmpty()
                         where a.NUMERODOCUMENTO == numDocumento && np.CODORIGEN == 2
                         select new { np, e, t.EMBARGOTIPO, st, ea, j }).ToList();
            // Each joined row becomes one item, so a garnishment with several application rows
            // appears once per row.
            return lista.Select(x => new InformacionEmbargos
            {
                Embargo = x.e,
                Novedad = x.np,
                TipoEmbargo = x.EMBARGOTIPO,
                SubtipoEmbargo = x.st,
                EmbargoAplica = x.ea,
                Juzgado = x.j
            }).ToList();
        }

        /// <summary>
        /// Garnishment novelties of the employee already discounted from severance interest, with the
        /// discount rows.
        /// </summary>
        public List<NovEmbargoIntCesantias_M> ObtenerNovEmbargoLiquidadoLista(decimal codEmpleado)
        {
            // The discount rows join the assignee by the entity and assignee pair, keeping only
            // those of this employee; each discount row yields one item with its novelty and
            // garnishment.
            var lista = (from d in _contexto.DescuentoEmbargoIntCesantia_MFM
                         join a in _contexto.AsignadoIntCesantias_MFM on new { d.CODASIGNADO, d.CODENTIDAD } equals new { a.CODASIGNADO, a.CODENTIDAD }
                         join np in _contexto.NovPeriodica_MFM on d.CODNOVPERIODICA equals np.CODNOVPERIODICA
                         join e in _contexto.Embargo_MFM on np.DETORIGEN equals (decimal?)e.CODEMBARGO
                         where a.CODEMPLEADO == codEmpleado && np.CODORIGEN == 2
                         select new { d, np, e }).ToList();
            return lista.Select(x => new NovEmbargoIntCesantias_M { NovPeriodica = x.np, Embargo = x.e, DescuentosEmbargos = x.d }).ToList();
        }

        /// <summary>
        /// Garnishment novelties of the assignee's person in force ('R'), applying to severance interest,
        /// not yet discounted for this assignee.
        /// </summary>
        public List<InformacionEmbargos> ObtenerNovPeriodicaInfoNoLiquidadaLista(decimal codAsignado, decimal codEntidad)
        {
            // No assignee gives an empty list.
            var asignado = SeleccionarAsignado(codEntidad, codAsignado);
            if (asignado == null) return new List<InformacionEmbargos>();
            // Novelties already discounted for this assignee and entity.
            var liquidadas = _contexto.DescuentoEmbargoIntCesantia_MFM.Where(x => x.CODASIGNADO == codAsignado && x.CODENTIDAD == codEntidad).Select(x => x.CODNOVPERIODICA).ToList();
            // Garnishments are found through the assignee's document number, then filtered in
            // memory: novelty in state "R", not yet discounted here, with no application rule or
            // one that allows severance interest, and with no release number.
            return ObtenerEmbargosXNumDocumento(asignado.NUMERODOCUMENTO)
                .Where(x => x.Novedad.ESTADO == "R" && !liquidadas.Contains(x.Novedad.CODNOVPERIODICA)
                    && (x.EmbargoAplica == null || x.EmbargoAplica.APLICAINTCESANTIAS == "S")
                    && string.IsNullOrEmpty(x.Embargo.NUMERODESEMBARGO)).ToList();
        }

        public void EliminarDescuentosIntCesantias(List<DescuentoEmbargoIntCesantia_MFM> descuentos)
        {
            // Each discount is found by its full four-part key; rows not found are skipped.
            foreach (var item in descuentos)
            {
                var descuento = _contexto.DescuentoEmbargoIntCesantia_MFM.FirstOrDefault(x => x.CODASIGNADO == item.CODASIGNADO && x.CODNOVPERIODICA == item.CODNOVPERIODICA
                    && x.CONSECUTIVO == item.CONSECUTIVO && x.CODENTIDAD == item.CODENTIDAD);
                if (descuento != null) _contexto.DescuentoEmbargoIntCesantia_MFM.Remove(descuento);
            }
            // A single save removes every matched row.
            _contexto.SaveChanges();
        }

        public void InsertarDescuentoEmbargoIntCesantia(DescuentoEmbargoIntCesantia_MFM modelo)
        {
            // The consecutive counts per assignee, novelty and entity: the first discount gets 1,
            // the next 2, independent of other novelties.
            decimal consecutivo = default(decimal);
            var existentes = _contexto.DescuentoEmbargoIntCesantia_MFM.Where(x => x.CODASIGNADO == modelo.CODASIGNADO && x.CODNOVPERIODICA == modelo.CODNOVPERIODICA && x.CODENTIDAD == modelo.CODENTIDAD);
            if (existentes.Any()) consecutivo = existentes.Max(x => x.CONSECUTIVO);
            modelo.CONSECUTIVO = ++consecutivo;
            _contexto.DescuentoEmbargoIntCesantia_MFM.Add(modelo);
            _contexto.SaveChanges();
        }

        public void ActualizarValorAcumuladoEmbargo(decimal codEmbargo, decimal valorAcumulado)
        {
            // Missing garnishments are ignored.
            var embargo = _contexto.Embargo_MFM.FirstOrDefault(x => x.CODEMBARGO == codEmbargo);
            if (embargo != null)
            {
                // The accumulated value is replaced, not added to; the caller passes the new
                // total.
                embargo.VALORACUMULADO = valorAcumulado;
                embargo.FECHAMODIFICACION = DateTime.Now;
                embargo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                _contexto.SaveChanges();
            }
        }

        public void AplicarDesembargo(decimal codEmbargo, IEnumerable<NovPeriodica_MFM> novPeriodicaLista, bool usarTransaccion = true)
        {
            // With a transaction, the garnishment and novelty saves inside commit together, and
            // disposing the uncommitted transaction on an exception undoes them; without it the
            // caller's own transaction, if any, holds them.
            if (usarTransaccion)
            {
                using (var tran = _contexto.Database.BeginTransaction())
                {
                    AplicarDesembargoNoTrx(codEmbargo, novPeriodicaLista);
                    tran.Commit();
                }
            }
            else
            {
                AplicarDesembargoNoTrx(codEmbargo, novPeriodicaLista);
            }
        }

        private void AplicarDesembargoNoTrx(decimal codEmbargo, IEnumerable<NovPeriodica_MFM> novPeriodicaLista)
        {
            // One timestamp for the garnishment and all its novelties.
            DateTime ahoraDateTime = DateTime.Now;
            var embargo = _contexto.Embargo_MFM.FirstOrDefault(x => x.CODEMBARGO == codEmbargo);
            if (embargo != null)
            {
                // A non-empty release number makes `ObtenerNovPeriodicaInfoNoLiquidadaLista` skip
                // this garnishment from now on.
                embargo.NUMERODESEMBARGO = Convert.ToString(999);
                embargo.FECHADESEMBARGO = ahoraDateTime;
                embargo.FECHAMODIFICACION = ahoraDateTime;
                embargo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                _contexto.SaveChanges();
            }
            // Novelties not found are skipped; each one found is saved on its own.
            foreach (var item in novPeriodicaLista)
            {
                var novedadPeriodica = _contexto.NovPeriodica_MFM.FirstOrDefault(x => x.CODNOVPERIODICA == item.CODNOVPERIODICA);
                if (novedadPeriodica != null)
                {
                    // State "H" takes the novelty out of the "R" state that the
                    // pending-garnishment query requires.
                    novedadPeriodica.ESTADO = Convert.ToString('H');
                    novedadPeriodica.FECHAMODIFICACION = ahoraDateTime;
                    novedadPeriodica.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                    _contexto.SaveChanges();
                }
            }
        }

        #endregion

        #region Prestaciones y beneficiarios

        /// <summary>
        /// Advances of the employee: its economic benefits of the given types and procedures up to the period.
        /// </summary>
        public List<Anticipo> SeleccionarAnticipos(decimal codEmpleado, List<decimal> codConceptoLista, List<decimal> codTipoAnticipoLista, decimal periodo)
        {
            // The year test uses the request date when there is one, otherwise the creation date:
            // with period 2023, a request of 2022 is included and a row without request created in
            // 2024 is not. The entity is a left join, so its name may be null.
            var lista = (from pe in _contexto.PrestacionEconomica_MPE
                         join tp in _contexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                         join en in _contexto.Entidad_MH on pe.CODENTIDAD equals en.CODENTIDAD into entidades
                         from en in entidades.DefaultIfEmpty()
                         where pe.CODEMPLEADO == codEmpleado
                         && codConceptoLista.Contains(pe.CODTIPOPRESTACION) && codTipoAnticipoLista.Contains(pe.CODTIPOTRAMITE)
                         && ((pe.FECHASOLICITUD.HasValue && pe.FECHASOLICITUD.Value.Year <= periodo) || (!pe.FECHASOLICITUD.HasValue && pe.FECHACREACION.Year <= periodo))
                         select new { pe, tp.TIPOPRESTACION, Entidad = en.ENTIDAD }).ToList();
            // Each benefit becomes an advance with its type name and entity name.
            return lista.Select(x => new Anticipo { PrestacionEconomica_MPE = x.pe, TIPOPRESTACION = x.TIPOPRESTACION, Entidad = x.Entidad }).ToList();
        }

        /// <summary>
        /// The severance adjustment benefit ("otros trámites") the employee requested in the year.
        /// </summary>
        public PrestacionOTCes_MPE ObtenerPrestacionOTCes(decimal codSolicitante, decimal periodo)
        {
            // When several were requested in the year, the latest request is returned; null when
            // none.
            return _contexto.PrestacionOTCes_MPE.Where(x => x.CODSOLICITANTE == codSolicitante && x.FECHASOLICITUD.Year == periodo)
                .OrderByDescending(x => x.FECHASOLICITUD).FirstOrDefault();
        }

        public PrestacionEconomica_MPE ObtenerPrestacionEconomicaRef(decimal codPrestacion)
        {
            // Null when the benefit does not exist.
            return _contexto.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacion);
        }

        /// <summary>
        /// The employee's definitive severance paid to beneficiaries (a benefit with beneficiaries, paid:
        /// state 44), the latest one.
        /// </summary>
        public PrestacionEconomica_MPE ObtenerCesantiaDefinitivaABeneficiarioPagada(decimal codEmpleado)
        {
            // The `Any` subquery keeps only benefits with at least one beneficiary; the newest by
            // creation date wins, or null.
            return (from pe in _contexto.PrestacionEconomica_MPE
                    where pe.CODEMPLEADO == codEmpleado && pe.CODESTADOPRESTACION == 44m
                    && _contexto.BeneficiarioEducacion.Any(b => b.CODPRESTACIONECONOMICA == pe.CODPRESTACIONECONOMICA)
                    orderby pe.FECHACREACION descending
                    select pe).FirstOrDefault();
        }

        public List<BeneficiarioEducacion> ObtenerBeneficiarios(decimal codPrestacionEconomica)
        {
            // All beneficiaries of the benefit.
            return _contexto.BeneficiarioEducacion.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();
        }

        public List<AsignadoIntCesBeneficiario_MFM> ObtenerBeneficiariosAsignadoIntCes(decimal codAsignado, decimal codEntidad)
        {
            // Beneficiaries recorded on the assignee.
            return _contexto.AsignadoIntCesBeneficiario_MFM.Where(x => x.CODASIGNADO == codAsignado && x.CODENTIDAD == codEntidad).ToList();
        }

        public void ActualizarValorBeneficiario(AsignadoIntCesBeneficiario_MFM beneficiario, decimal valor)
        {
            // Matched by assignee, entity and beneficiary; a missing row is ignored and nothing is
            // saved.
            var modelo = _contexto.AsignadoIntCesBeneficiario_MFM.FirstOrDefault(x => x.CODASIGNADO == beneficiario.CODASIGNADO
                && x.CODENTIDAD == beneficiario.CODENTIDAD && x.CODBENEFICIARIO == beneficiario.CODBENEFICIARIO);
            if (modelo != null)
            {
                modelo.VALOR = valor;
                _contexto.SaveChanges();
            }
        }

        #endregion

        #region Pagos de cesantías

        public List<PagoCesantia_MCL> SeleccionarPagoCesantiaLista(decimal codEmpleado)
        {
            // All payments of the employee across entities and periods, oldest period first.
            return _contexto.PagoCesantia_MCL.Where(x => x.CODEMPLEADO == codEmpleado).OrderBy(x => x.PERIODO).ToList();
        }

        public PagoCesantia_MCL SeleccionarPagoCesantia(decimal numVinculacion, decimal codEntidad, string codCronograma, decimal codTipoValorCesantia)
        {
            // Null when no payment has that link, entity, schedule and value type.
            return _contexto.PagoCesantia_MCL.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.CODENTIDAD == codEntidad
                && x.CODCRONOGRAMA == codCronograma && x.CODTIPOVALORCESANTIA == codTipoValorCesantia);
        }

        /// <summary>
        /// Saves the payment: code 0 inserts it with the next code, any other code updates that row.
        /// </summary>
        public void EditarPagoCesantia(PagoCesantia_MCL pagoCesantia)
        {
            // A code of 0 always inserts; a non-zero code that is not found also falls through to
            // insert, and gets a new code instead of the given one.
            var existente = pagoCesantia.CODPAGOCESANTIA == 0 ? null : _contexto.PagoCesantia_MCL.FirstOrDefault(x => x.CODPAGOCESANTIA == pagoCesantia.CODPAGOCESANTIA);
            if (existente == null)
            {
                decimal codigo = default(decimal);
                // Maximum plus one: with 120 as the highest code the new payment gets 121.
                if (_contexto.PagoCesantia_MCL.Any()) codigo = _contexto.PagoCesantia_MCL.Max(x => x.CODPAGOCESANTIA);
                pagoCesantia.CODPAGOCESANTIA = ++codigo;
                _contexto.PagoCesantia_MCL.Add(pagoCesantia);
            }
            else
            {
                // Every mapped property of the incoming object is copied onto the stored row, so
                // fields the caller left empty overwrite stored values.
                _contexto.Entry(existente).CurrentValues.SetValues(pagoCesantia);
            }
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Interest payments: a row of the same employee, link, entity, period and value type is updated,
        /// any other is inserted.
        /// </summary>
        public void GuardarOActualizarPagoIntCesantia(List<PagoCesantia_MCL> pagos)
        {
            foreach (var pago in pagos)
            {
                // Employee, link, entity, period and value type identify the row to update.
                var existente = _contexto.PagoCesantia_MCL.FirstOrDefault(x => x.CODEMPLEADO == pago.CODEMPLEADO && x.NUMVINCULACION == pago.NUMVINCULACION
                    && x.CODENTIDAD == pago.CODENTIDAD && x.PERIODO == pago.PERIODO && x.CODTIPOVALORCESANTIA == pago.CODTIPOVALORCESANTIA);
                // Copying the found code makes `EditarPagoCesantia` update it; otherwise the
                // caller's code is kept and a 0 code inserts.
                if (existente != null) pago.CODPAGOCESANTIA = existente.CODPAGOCESANTIA;
                // Each payment is saved separately, so a failure leaves the earlier ones stored.
                EditarPagoCesantia(pago);
            }
        }

        /// <summary>
        /// The link's liquidation values of the payroll for the severance concepts (comma-separated codes),
        /// with the link's bank account in force.
        /// </summary>
        public List<LiquidacionValor_M> ObtenerLiquidacionLista(decimal numVinculacion, string codNomina, string conceptoCesantias)
        {
            List<LiquidacionValor_M> lista = new List<LiquidacionValor_M>();
            using (IDbConnection connection = Motor.CrearConnection())
            using (IDbCommand command = Motor.CrearCommand(connection))
            {
                // Codes are trimmed and empty pieces dropped: "101, 102,,103" gives 101, 102 and
                // 103.
                List<string> conceptos = conceptoCesantias.Split(',').Select(x => x.Trim()).Where(x => x != "").ToList();
                List<string> parametros = new List<string>();
                for (int i = 0; i < conceptos.Count; i++)
                {
                    // One numbered parameter per concept, CodConcepto0, CodConcepto1 and so on,
                    // which fill the In list below.
                    parametros.Add(Motor.CrearParam(command, "CodConcepto" + i));
                    Motor.ValorParam(command, "CodConcepto" + i, conceptos[i]);
                }
                // The account is a left join on the employee's open accounts, so account fields
                // are null when there is none and each open account gives its own row.
                command.CommandText = "Select L.NumVinculacion, L.CodNomina, L.CodConcepto, L.ClaseConcepto, L.Valor, IB.CodCuentaTipo TipoCuenta, IB.CodBanco, IB.NumCuenta " +
                    " From Liquidacion_TCL L Inner Join Vinculacion_TPP V On V.NumVinculacion = L.NumVinculacion " +
                    " Left Join InformacionBancaria_TPP IB On IB.CodEmpleado = V.CodEmpleado And IB.FechaFin Is Null " +
                    " WHERE L.NumVinculacion=" + Motor.CrearParam(command, "NumVinculacion") +
                    " AND L.CodNomina=" + Motor.CrearParam(command, "CodNomina") +
                    " AND L.CodConcepto In (" + string.Join(",", parametros) + ")";
                Motor.ValorParam(command, "NumVinculacion", numVinculacion);
                Motor.ValorParam(command, "CodNomina", codNomina);
                // With no concept codes the empty list is returned before the command runs.
                if (!conceptos.Any()) return lista;
                foreach (DataRow fila in Motor.CargarDatos(command).Rows)
                {
                    lista.Add(new LiquidacionValor_M
                    {
                        NUMVINCULACION = Convert.ToDecimal(fila["NumVinculacion"]),
                        CODNOMINA = Convert.ToString(fila["CodNomina"]),
                        CODCONCEPTO = Convert.ToString(fila["CodConcepto"]),
                        CLASECONCEPTO = Convert.ToString(fila["ClaseConcepto"]),
                        VALOR = Convert.ToDecimal(fila["Valor"]),
                        TIPOCUENTA = fila["TipoCuenta"] == DBNull.Value ? null : Convert.ToString(fila["TipoCuenta"]),
                        CODBANCO = fila["CodBanco"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(fila["CodBanco"]),
                        NUMCUENTA = fila["NumCuenta"] == DBNull.Value ? null : Convert.ToString(fila["NumCuenta"])
                    });
                }
            }
            return lista;
        }

        #endregion

        #region Liquidación temporal de intereses

        public List<LiquidacionIntTemp_MFM> ObtenerLiquidacionIntTemp(AsignadoIntCesantias_MFM asignado)
        {
            // By employee only, regardless of entity or assignee, oldest period first.
            return _contexto.LiquidacionIntTemp_MFM.Where(x => x.CODEMPLEADO == asignado.CODEMPLEADO).OrderBy(x => x.PERIODO).ToList();
        }

        public void EliminarLiquidacionIntTemp(List<LiquidacionIntTemp_MFM> lista)
        {
            foreach (var item in lista)
            {
                // Deletes every row of the item's employee and period, not just the item's own
                // row.
                var existentes = _contexto.LiquidacionIntTemp_MFM.Where(x => x.CODEMPLEADO == item.CODEMPLEADO && x.PERIODO == item.PERIODO).ToList();
                _contexto.LiquidacionIntTemp_MFM.RemoveRange(existentes);
            }
            // One save for all removals.
            _contexto.SaveChanges();
        }

        public void GuardarLiquidacionIntTemp(List<LiquidacionIntTemp_MFM> lista)
        {
            // An empty list returns without a query.
            if (!lista.Any()) return;
            decimal codigo = default(decimal);
            // Codes continue from the table's maximum, one per item in list order.
            if (_contexto.LiquidacionIntTemp_MFM.Any()) codigo = _contexto.LiquidacionIntTemp_MFM.Max(x => x.CODLIQUIDACIONINTTEMP);
            foreach (var item in lista) item.CODLIQUIDACIONINTTEMP = ++codigo;
            _contexto.LiquidacionIntTemp_MFM.AddRange(lista);
            _contexto.SaveChanges();
        }

        public void ActualizarEstadoLiquidacionIntTemp(List<LiquidacionIntTemp_MFM> datos)
        {
            foreach (var item in datos)
            {
                // Only the payment state is copied; rows not found are skipped and one save writes
                // all changes.
                var modelo = _contexto.LiquidacionIntTemp_MFM.FirstOrDefault(x => x.CODLIQUIDACIONINTTEMP == item.CODLIQUIDACIONINTTEMP);
                if (modelo != null) modelo.CODESTADOPAGOCESANTIA = item.CODESTADOPAGOCESANTIA;
            }
            _contexto.SaveChanges();
        }

        #endregion
    }
}
