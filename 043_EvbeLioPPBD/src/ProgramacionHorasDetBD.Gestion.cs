/*
 * Reads and writes the detail lines of an hours programming. Queries run over the
 * ProgramacionHorasDet_MPP table or the ProgramacionHorasDet_VPP view, and every view result goes
 * through CompletarVista, which fills employee, responsible, concept and observation data and
 * derives HORASRECHAZADAS. Filtro queries the shared BDContexto; the other queries and writes here
 * open a BDContextoProgramacionHoras on Motor and dispose it before returning, and CompletarVista
 * works inside its caller's context. Inserts take their detail code from a Motor sequence and save
 * inside a transaction, and deletions remove accepted and executed hours together with the lines
 * in one transaction. Updates (when asked), deletions and automatic rejections leave entries in
 * Motor.Auditoria.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Pieza de ProgramacionHorasDetBD con los miembros que ProgramacionHorasDetPrc,
    /// ProgramacionHorasPrc y ValidarProgramacionHorasPrc llaman y ninguna otra pieza trae.
    /// Estados de ejecución según sus llamadores: 1 rechazado, 2 aceptado, 3 parcial,
    /// 4 ejecutado, 5 finalizado. CONFIRMACIONREGISTRO 'P' = pendiente de confirmar
    /// (ProgramacionHorasBD.ObtenerProgramacionesVencidas).
    /// </summary>
    public partial class ProgramacionHorasDetBD : BaseBD
    {
        #region Consultas

        /// <summary>
        /// Each criterion applies only when its value in Modelo is above zero, so zero means any
        /// value, and with all four at zero the whole table comes back. For example,
        /// CODPROGRAMACION 7 with the rest at 0 returns every line of programming 7 for all
        /// employees.
        /// </summary>
        public List<ProgramacionHorasDet_MPP> Filtro(ProgramacionHorasDet_MPP Modelo)
        {
            // The identity Select only turns the set into a query that the following Where calls
            // can narrow. Nothing reaches the database until ToList.
            var Resultado = BDContexto.ProgramacionHorasDet_MPP.Select(PHD => PHD);
            if (Modelo.CODPROGRAMACION > 0)
                Resultado = Resultado.Where(m => m.CODPROGRAMACION == Modelo.CODPROGRAMACION);
            if (Modelo.CODPROGRAMACIONDET > 0)
                Resultado = Resultado.Where(m => m.CODPROGRAMACIONDET == Modelo.CODPROGRAMACIONDET);
            if (Modelo.NUMVINCULACION > 0)
                Resultado = Resultado.Where(m => m.NUMVINCULACION == Modelo.NUMVINCULACION);
            if (Modelo.VINCULACIONDET > 0)
                Resultado = Resultado.Where(m => m.VINCULACIONDET == Modelo.VINCULACIONDET);
            return Resultado.ToList();
        }

        /// <summary>
        /// Returns null when no line has that programming and detail code. Otherwise it copies the
        /// row and also splits each end into a date and a time of day for the calendar fields, so a
        /// start at 14:30 gives FECHAINICAL at midnight of that day and HORAINICAL 14:30:00. A null
        /// CODSUBTIPOHORA becomes 0.
        /// </summary>
        public ProgramacionHorasDetFiltro Seleccionar(ProgramacionHorasDetFiltro Modelo)
        {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                var phd = contexto.ProgramacionHorasDet_MPP.Where(x => x.CODPROGRAMACION == Modelo.CODPROGRAMACION && x.CODPROGRAMACIONDET == Modelo.CODPROGRAMACIONDET).FirstOrDefault();
                if (phd == null) return null;
                return new ProgramacionHorasDetFiltro
                {
                    CODPROGRAMACION = phd.CODPROGRAMACION,
                    CODPROGRAMACIONDET = phd.CODPROGRAMACIONDET,
                    CODDISTRIBUCIOBOLSAHORA = phd.CODDISTRIBUCIOBOLSAHORA,
                    NUMVINCULACION = phd.NUMVINCULACION,
                    VINCULACIONDET = phd.VINCULACIONDET,
                    FECHAHORAINI = phd.FECHAHORAINI,
                    FECHAHORAFIN = phd.FECHAHORAFIN,
                    FECHAINICAL = phd.FECHAHORAINI.Date,
                    HORAINICAL = phd.FECHAHORAINI.TimeOfDay,
                    FECHAFINCAL = phd.FECHAHORAFIN.Date,
                    HORAFINCAL = phd.FECHAHORAFIN.TimeOfDay,
                    HORAS = phd.HORAS,
                    CODSUBTIPOHORA = phd.CODSUBTIPOHORA ?? 0,
                    CODCONCEPTO = phd.CODCONCEPTO,
                    CODESTADOEJECUCIONHORA = phd.CODESTADOEJECUCIONHORA,
                    CODJORNADALABORAL = phd.CODJORNADALABORAL,
                    CODHORARIONORMATIVO = phd.CODHORARIONORMATIVO,
                    CONFIRMACIONREGISTRO = phd.CONFIRMACIONREGISTRO,
                    FECHACONFIRMACION = phd.FECHACONFIRMACION,
                    OBSERVACIONRECHAZO = phd.OBSERVACIONRECHAZO,
                    CODPROGRAMACIONORIGEN = phd.CODPROGRAMACIONORIGEN,
                    CODPROGRAMACIONDETORIGEN = phd.CODPROGRAMACIONDETORIGEN
                };
            }
        }

        /// <summary>
        /// Una línea de la vista con los datos que la vista no trae (empleado, responsable,
        /// concepto, observación, horas rechazadas), o null si no existe.
        /// </summary>
        public ProgramacionHorasDet_VPP SeleccionarVista(ProgramacionHorasDetFiltro Modelo)
        {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // The matches are materialized into a list because CompletarVista fills every row
                // of it. Only afterwards is the first one returned, or null when the list is
                // empty.
                var lista = contexto.ProgramacionHorasDet_VPP.Where(x => x.CODPROGRAMACION == Modelo.CODPROGRAMACION && x.CODPROGRAMACIONDET == Modelo.CODPROGRAMACIONDET).ToList();
                CompletarVista(contexto, lista);
                return lista.FirstOrDefault();
            }
        }

        /// <summary>
        /// Líneas de una programación (y de un empleado si se indica) para el resumen por
        /// empleado, concepto y mes.
        /// </summary>
        public List<ProgramacionHorasDet_VPP> SeleccionarListaResumen(ProgramacionHorasDetFiltro Modelo)
        {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // The programming code is always required. Employee and vinculación narrow the
                // result only when above zero, so passing just CODPROGRAMACION returns the lines
                // of every employee in it.
                var query = contexto.ProgramacionHorasDet_VPP.Where(x => x.CODPROGRAMACION == Modelo.CODPROGRAMACION);
                if (Modelo.CODEMPLEADO > 0)
                    query = query.Where(x => x.CODEMPLEADO == Modelo.CODEMPLEADO);
                if (Modelo.NUMVINCULACION > 0)
                    query = query.Where(x => x.NUMVINCULACION == Modelo.NUMVINCULACION);
                var lista = query.ToList();
                CompletarVista(contexto, lista);
                return lista;
            }
        }

        /// <summary>
        /// Observación de la última ejecución registrada para la línea, cuando la programación
        /// está a cargo del responsable indicado.
        /// </summary>
        public string SeleccionarObservacionEjecucion(ProgramacionHorasDetFiltro Modelo, decimal CodEmpleadoResponsable)
        {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // The join to ProgramacionHoras_MPP only serves to require that the programming
                // belongs to CodEmpleadoResponsable. For any other responsible, the query is
                // empty.
                var query = from pe in contexto.ProgHorasEjecutadas_MPP
                            join ph in contexto.ProgramacionHoras_MPP on pe.CODPROGRAMACION equals ph.CODPROGRAMACION
                            where pe.CODPROGRAMACION == Modelo.CODPROGRAMACION
                               && pe.CODPROGRAMACIONDET == Modelo.CODPROGRAMACIONDET
                               && ph.CODEMPLEADORESPONSABLE == CodEmpleadoResponsable
                            select pe;
                if (Modelo.NUMVINCULACION > 0)
                    query = query.Where(x => x.NUMVINCULACION == Modelo.NUMVINCULACION);
                // The latest record by FECHAREGISTRO wins. The result is an empty string when
                // nothing matches or when that record's OBSERVACIONES is null, so callers cannot
                // tell these cases apart.
                return query.OrderByDescending(x => x.FECHAREGISTRO).Select(x => x.OBSERVACIONES).FirstOrDefault() ?? string.Empty;
            }
        }

        /// <summary>
        /// Líneas de la vista cuyos tres códigos van en las mismas posiciones de las listas.
        /// </summary>
        public List<ProgramacionHorasDet_VPP> SeleccionarRegistrosFinalizar(List<decimal> NumVinculaciones, List<decimal> CodProgramaciones, List<decimal> CodProgramacionesDet)
        {
            List<ProgramacionHorasDet_VPP> Lista = new List<ProgramacionHorasDet_VPP>();
            // A null list returns an empty result without touching the database. Lists of
            // different lengths are accepted, and only the positions present in all three are
            // used.
            if (NumVinculaciones == null || CodProgramaciones == null || CodProgramacionesDet == null) return Lista;
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // Three independent Contains filters fetch a superset. With NumVinculaciones [10,
                // 11], CodProgramaciones [1, 2] and CodProgramacionesDet [5, 6], a row with
                // vinculación 11, programming 1 and detail 6 is also loaded, since each of its
                // values appears in some list.
                var candidatos = contexto.ProgramacionHorasDet_VPP.Where(x => CodProgramaciones.Contains(x.CODPROGRAMACION) && CodProgramacionesDet.Contains(x.CODPROGRAMACIONDET) && NumVinculaciones.Contains(x.NUMVINCULACION)).ToList();
                // The loop keeps only the positional triples, here (10, 1, 5) and (11, 2, 6), in
                // input order, and a triple repeated in the lists adds its rows twice. The bound
                // is the length of the shortest of the three lists.
                for (int i = 0; i < Math.Min(NumVinculaciones.Count, Math.Min(CodProgramaciones.Count, CodProgramacionesDet.Count)); i++)
                {
                    Lista.AddRange(candidatos.Where(x => x.NUMVINCULACION == NumVinculaciones[i] && x.CODPROGRAMACION == CodProgramaciones[i] && x.CODPROGRAMACIONDET == CodProgramacionesDet[i]));
                }
                // CompletarVista runs once on the final list, so its batched lookups cover only
                // the kept rows.
                CompletarVista(contexto, Lista);
            }
            return Lista;
        }

        /// <summary>
        /// Datos de la línea para crear la novedad ocasional: la línea, la frecuencia de su
        /// vinculación y la fecha de corte de esa frecuencia.
        /// </summary>
        public List<ProgEjecHoras> ObtenerValoresNovedad(ProgramacionHorasDet_MPP Modelo)
        {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // Both joins are inner, so a line with no matching vinculación detail, or whose
                // frequency code has no Frecuencia_MCL row, gives an empty list. Several matching
                // VinculacionDet_MPP rows would repeat the line.
                var query = from phd in contexto.ProgramacionHorasDet_MPP
                            join vd in contexto.VinculacionDet_MPP on new { phd.NUMVINCULACION, phd.VINCULACIONDET } equals new { vd.NUMVINCULACION, vd.VINCULACIONDET }
                            join f in contexto.Frecuencia_MCL on vd.CODFRECUENCIA equals f.CODFRECUENCIA
                            where phd.CODPROGRAMACION == Modelo.CODPROGRAMACION && phd.CODPROGRAMACIONDET == Modelo.CODPROGRAMACIONDET
                            select new { phd, f.CODFRECUENCIA, f.FECHACORTE };
                // The query is materialized first and then mapped to ProgEjecHoras in memory. Each
                // element copies the line and adds CODFRECUENCIA and FECHACORTE from the joined
                // frequency.
                return query.ToList().Select(x => new ProgEjecHoras
                {
                    CODPROGRAMACION = x.phd.CODPROGRAMACION,
                    CODPROGRAMACIONDET = x.phd.CODPROGRAMACIONDET,
                    CODDISTRIBUCIOBOLSAHORA = x.phd.CODDISTRIBUCIOBOLSAHORA,
                    NUMVINCULACION = x.phd.NUMVINCULACION,
                    VINCULACIONDET = x.phd.VINCULACIONDET,
                    FECHAHORAINI = x.phd.FECHAHORAINI,
                    FECHAHORAFIN = x.phd.FECHAHORAFIN,
                    HORAS = x.phd.HORAS,
                    CODJORNADALABORAL = x.phd.CODJORNADALABORAL,
                    CODHORARIONORMATIVO = x.phd.CODHORARIONORMATIVO,
                    CODSUBTIPOHORA = x.phd.CODSUBTIPOHORA,
                    CODCONCEPTO = x.phd.CODCONCEPTO,
                    CODESTADOEJECUCIONHORA = x.phd.CODESTADOEJECUCIONHORA,
                    FECHAULTIMAACTUALIZACION = x.phd.FECHAULTIMAACTUALIZACION,
                    CONFIRMACIONREGISTRO = x.phd.CONFIRMACIONREGISTRO,
                    FECHACONFIRMACION = x.phd.FECHACONFIRMACION,
                    OBSERVACIONRECHAZO = x.phd.OBSERVACIONRECHAZO,
                    ESREPROGRAMACION = x.phd.ESREPROGRAMACION,
                    CODPROGRAMACIONORIGEN = x.phd.CODPROGRAMACIONORIGEN,
                    CODPROGRAMACIONDETORIGEN = x.phd.CODPROGRAMACIONDETORIGEN,
                    CODFRECUENCIA = x.CODFRECUENCIA,
                    FECHACORTE = x.FECHACORTE
                }).ToList();
            }
        }

        /// <summary>
        /// Horas aceptadas de toda la programación: lo que debe quedar finalizado
        /// (ObtenerTotalidadHorasFinalizadas) para cerrarla.
        /// </summary>
        public decimal ObtenerTotalidadHoras(ProgramacionHorasDet_MPP Modelo)
        {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // Casting each HORASACEPTADAS to decimal? lets the database sum of no rows come
                // back as null instead of failing, and the ?? turns that null into 0. A
                // programming with no lines totals 0, and one whose lines accept 4 and 3.5 hours
                // totals 7.5.
                return contexto.ProgramacionHorasDet_VPP.Where(x => x.CODPROGRAMACION == Modelo.CODPROGRAMACION).Select(x => (decimal?)x.HORASACEPTADAS).Sum() ?? 0;
            }
        }

        /// <summary>
        /// Concepto de nómina parametrizado para el subtipo de hora; vacío si no hay.
        /// </summary>
        public string ObtenerConceptoSubTipoHora(decimal CodSubTipoHora)
        {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // When several rows share the subtype, only the first one returned is used. No
                // row, or a null CODCONCEPTO, yields an empty string.
                return contexto.SubTipoHoraProgramacion_MVPP.Where(x => x.CODSUBTIPOHORA == CodSubTipoHora).Select(x => x.CODCONCEPTO).FirstOrDefault() ?? string.Empty;
            }
        }

        /// <summary>
        /// Líneas rechazadas (total o parcialmente) de la programación del responsable que aún
        /// no se han reprogramado.
        /// </summary>
        public List<ProgramacionHorasDet_VPP> ObtenerHorasParaReprogramar(decimal CodProgramacion, decimal CodEmpleadoResponsable)
        {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // The three-way join keeps view rows whose programming belongs to the responsible
                // and whose state is 1 or 3. The matching table row must also have
                // ESREPROGRAMACION null or any value other than 'S'.
                var lista = (from v in contexto.ProgramacionHorasDet_VPP
                             join phd in contexto.ProgramacionHorasDet_MPP on new { v.CODPROGRAMACION, v.CODPROGRAMACIONDET } equals new { phd.CODPROGRAMACION, phd.CODPROGRAMACIONDET }
                             join ph in contexto.ProgramacionHoras_MPP on v.CODPROGRAMACION equals ph.CODPROGRAMACION
                             where v.CODPROGRAMACION == CodProgramacion && ph.CODEMPLEADORESPONSABLE == CodEmpleadoResponsable
                                && (v.CODESTADOEJECUCIONHORA == 1 || v.CODESTADOEJECUCIONHORA == 3)
                                && (phd.ESREPROGRAMACION == null || phd.ESREPROGRAMACION != "S")
                             select v).ToList();
                // HORASRECHAZADAS is set only by CompletarVista, so the filter must come after it.
                // A state-3 line with HORAS 8 and HORASACEPTADAS 5 stays with 3 rejected, while
                // one with all 8 accepted gives 0 and is dropped.
                CompletarVista(contexto, lista);
                return lista.Where(x => x.HORASRECHAZADAS > 0).ToList();
            }
        }

        /// <summary>
        /// True si otra línea de la misma vinculación (no rechazada) cruza el rango pedido.
        /// El rango es FECHAHORAINI/FECHAHORAFIN cuando llegan, si no FECHAINICAL+HORAINICAL y
        /// FECHAFINCAL+HORAFINCAL.
        /// </summary>
        public bool ValidarCruceHorasProgramadas(ProgramacionHorasDetFiltro Modelo)
        {
            DateTime ini, fin;
            // The range is fixed before the query, so the comparison below works on two plain
            // DateTime values.
            RangoFiltro(Modelo, out ini, out fin);
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // Overlap is strict on both ends. An existing line from 08:00 to 12:00 and a
                // request from 12:00 to 14:00 give 08:00 < 14:00 true but 12:00 > 12:00 false, so
                // touching ranges do not cross. Rejected lines (state 1) are left out, and so is
                // the line being edited, matched by its programming and detail codes.
                return contexto.ProgramacionHorasDet_MPP.Any(x => x.NUMVINCULACION == Modelo.NUMVINCULACION
                    && x.CODESTADOEJECUCIONHORA != 1
                    && !(x.CODPROGRAMACION == Modelo.CODPROGRAMACION && x.CODPROGRAMACIONDET == Modelo.CODPROGRAMACIONDET)
                    && x.FECHAHORAINI < fin && x.FECHAHORAFIN > ini);
            }
        }

        /// <summary>
        /// True si horas ya aceptadas de la misma vinculación cruzan el rango pedido.
        /// </summary>
        public bool ValidarCruceHorasAceptadas(ProgramacionHorasDetFiltro Modelo)
        {
            DateTime ini, fin;
            RangoFiltro(Modelo, out ini, out fin);
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // Uses the same strict overlap as ValidarCruceHorasProgramadas, but over accepted
                // hours, with no state filter and no exclusion of the requested line itself.
                return contexto.ProgHorasAceptadas_MPP.Any(x => x.NUMVINCULACION == Modelo.NUMVINCULACION
                    && x.FECHAHORAINI < fin && x.FECHAHORAFIN > ini);
            }
        }

        #endregion

        #region Escritura

        /// <summary>
        /// Nueva línea con código de la secuencia, pendiente de confirmar por el empleado.
        /// </summary>
        public void Insertar(ProgramacionHorasDet_MPP modelo)
        {
            // The defaults fill only a null or empty value, so a caller that already set
            // CONFIRMACIONREGISTRO or ESREPROGRAMACION keeps its own value.
            if (string.IsNullOrEmpty(modelo.CONFIRMACIONREGISTRO)) modelo.CONFIRMACIONREGISTRO = "P";
            if (string.IsNullOrEmpty(modelo.ESREPROGRAMACION)) modelo.ESREPROGRAMACION = "N";
            InsertarLinea(modelo);
        }

        /// <summary>
        /// Línea que nace de reprogramar horas rechazadas: entra ya aceptada (estado 2).
        /// </summary>
        public void InsertarReprogramacionAceptada(ProgramacionHorasDet_MPP modelo)
        {
            // These four values overwrite whatever the caller set, and FECHACONFIRMACION takes the
            // local time of the insert.
            modelo.CODESTADOEJECUCIONHORA = 2;
            modelo.CONFIRMACIONREGISTRO = "M";
            modelo.FECHACONFIRMACION = DateTime.Now;
            modelo.ESREPROGRAMACION = "N";
            InsertarLinea(modelo);
        }

        private void InsertarLinea(ProgramacionHorasDet_MPP modelo)
        {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // Any CODPROGRAMACIONDET already in modelo is replaced by the next sequence value.
                // The caller can read the new code from modelo once the call returns.
                modelo.CODPROGRAMACIONDET = Convert.ToDecimal(Motor.ValorSecuencia("PROGRAMACIONHORASDET_TPP"));
                modelo.FECHAULTIMAACTUALIZACION = DateTime.Now;
                // If SaveChanges throws, Commit is never reached, and disposing the uncommitted
                // transaction rolls the insert back.
                using (var dbContextTransaction = contexto.Database.BeginTransaction())
                {
                    contexto.ProgramacionHorasDet_MPP.Add(modelo);
                    contexto.SaveChanges();
                    dbContextTransaction.Commit();
                }
            }
        }

        /// <summary>
        /// Requires an existing line: when none matches, registro is null and the first access to
        /// it throws NullReferenceException. The method returns the Modelo it received, not the
        /// stored row, so the new FECHAULTIMAACTUALIZACION is not in the result.
        /// </summary>
        public ProgramacionHorasDet_MPP Actualizar(ProgramacionHorasDet_MPP Modelo, bool AuditarConRegistro)
        {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                var registro = contexto.ProgramacionHorasDet_MPP.Where(x => x.CODPROGRAMACION == Modelo.CODPROGRAMACION && x.CODPROGRAMACIONDET == Modelo.CODPROGRAMACIONDET).FirstOrDefault();
                // With AuditarConRegistro set, the trail gets the stored and the incoming values
                // of the same eight fields. The stored values are taken before the copy below
                // overwrites them.
                if (AuditarConRegistro)
                    this.Motor.Auditoria.Pista("PP", "PROGRAMACIONHORASDET_TPP", "U",
                        this.Motor.Auditoria.SerializarObjetoJson(new { registro.CODPROGRAMACION, registro.CODPROGRAMACIONDET, registro.HORAS, registro.CODESTADOEJECUCIONHORA, registro.CONFIRMACIONREGISTRO, registro.FECHACONFIRMACION, registro.OBSERVACIONRECHAZO, registro.ESREPROGRAMACION }),
                        this.Motor.Auditoria.SerializarObjetoJson(new { Modelo.CODPROGRAMACION, Modelo.CODPROGRAMACIONDET, Modelo.HORAS, Modelo.CODESTADOEJECUCIONHORA, Modelo.CONFIRMACIONREGISTRO, Modelo.FECHACONFIRMACION, Modelo.OBSERVACIONRECHAZO, Modelo.ESREPROGRAMACION }));
                // The keys, NUMVINCULACION, VINCULACIONDET and the two origin codes are not
                // copied, so they keep their stored values whatever Modelo carries.
                registro.CODDISTRIBUCIOBOLSAHORA = Modelo.CODDISTRIBUCIOBOLSAHORA;
                registro.FECHAHORAINI = Modelo.FECHAHORAINI;
                registro.FECHAHORAFIN = Modelo.FECHAHORAFIN;
                registro.HORAS = Modelo.HORAS;
                registro.CODJORNADALABORAL = Modelo.CODJORNADALABORAL;
                registro.CODHORARIONORMATIVO = Modelo.CODHORARIONORMATIVO;
                registro.CODSUBTIPOHORA = Modelo.CODSUBTIPOHORA;
                registro.CODCONCEPTO = Modelo.CODCONCEPTO;
                registro.CODESTADOEJECUCIONHORA = Modelo.CODESTADOEJECUCIONHORA;
                registro.CONFIRMACIONREGISTRO = Modelo.CONFIRMACIONREGISTRO;
                registro.FECHACONFIRMACION = Modelo.FECHACONFIRMACION;
                registro.OBSERVACIONRECHAZO = Modelo.OBSERVACIONRECHAZO;
                registro.ESREPROGRAMACION = Modelo.ESREPROGRAMACION;
                registro.FECHAULTIMAACTUALIZACION = DateTime.Now;
                contexto.SaveChanges();
            }
            return Modelo;
        }

        /// <summary>
        /// Marca como finalizadas (ESFINALIZADO = 'S') las horas ejecutadas de la línea.
        /// </summary>
        public void ActualizarEjecucion(ProgramacionHorasDet_MPP Modelo)
        {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // Every executed record of the line is marked, and NUMVINCULACION narrows the set
                // only when above zero. With no matching records, SaveChanges has nothing to
                // write.
                var query = contexto.ProgHorasEjecutadas_MPP.Where(x => x.CODPROGRAMACION == Modelo.CODPROGRAMACION && x.CODPROGRAMACIONDET == Modelo.CODPROGRAMACIONDET);
                if (Modelo.NUMVINCULACION > 0)
                    query = query.Where(x => x.NUMVINCULACION == Modelo.NUMVINCULACION);
                foreach (var item in query.ToList())
                    item.ESFINALIZADO = "S";
                contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Borra una línea con sus horas aceptadas y ejecutadas.
        /// </summary>
        public void EliminarProgramacionDet(ProgramacionHorasDet_MPP Modelo)
        {
            EliminarLineas(Modelo, true);
        }

        /// <summary>
        /// Borra todas las líneas de un empleado (vinculación) en la programación.
        /// </summary>
        public void EliminarEmpleadoProgramacionDet(ProgramacionHorasDet_MPP Modelo)
        {
            EliminarLineas(Modelo, false);
            // Runs only after EliminarLineas has committed and returned, so it is not part of that
            // transaction. If the deletion throws, the observation stays.
            EliminarObservacion(Modelo.CODPROGRAMACION, Modelo.NUMVINCULACION);
        }

        private void EliminarLineas(ProgramacionHorasDet_MPP Modelo, bool PorLinea)
        {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                var lineas = contexto.ProgramacionHorasDet_MPP.Where(x => x.CODPROGRAMACION == Modelo.CODPROGRAMACION);
                // PorLinea picks one line by detail code. Otherwise every line of the vinculación
                // in the programming is taken, for example detail codes 1, 2 and 3 of one
                // employee.
                if (PorLinea)
                    lineas = lineas.Where(x => x.CODPROGRAMACIONDET == Modelo.CODPROGRAMACIONDET);
                else
                    lineas = lineas.Where(x => x.NUMVINCULACION == Modelo.NUMVINCULACION);
                var listaLineas = lineas.ToList();
                // The detail codes are captured before removal so the dependent accepted and
                // executed hours can be selected by them. An empty match leaves the list empty,
                // and nothing is deleted.
                var codigos = listaLineas.Select(x => x.CODPROGRAMACIONDET).ToList();
                using (var dbContextTransaction = contexto.Database.BeginTransaction())
                {
                    // Dependent rows are removed alongside the lines, and all of them go out in a
                    // single SaveChanges inside the transaction, so a failure leaves every table
                    // untouched.
                    contexto.ProgHorasAceptadas_MPP.RemoveRange(contexto.ProgHorasAceptadas_MPP.Where(x => x.CODPROGRAMACION == Modelo.CODPROGRAMACION && codigos.Contains(x.CODPROGRAMACIONDET)));
                    contexto.ProgHorasEjecutadas_MPP.RemoveRange(contexto.ProgHorasEjecutadas_MPP.Where(x => x.CODPROGRAMACION == Modelo.CODPROGRAMACION && codigos.Contains(x.CODPROGRAMACIONDET)));
                    contexto.ProgramacionHorasDet_MPP.RemoveRange(listaLineas);
                    contexto.SaveChanges();
                    dbContextTransaction.Commit();
                }
                // One audit entry per deleted line is written, and only after the commit, so a
                // failed delete leaves no deletion trail.
                foreach (var item in listaLineas)
                    this.Motor.Auditoria.Pista("PP", "PROGRAMACIONHORASDET_TPP", "D", this.Motor.Auditoria.SerializarObjetoJson(new { item.CODPROGRAMACION, item.CODPROGRAMACIONDET, item.NUMVINCULACION, item.HORAS }));
            }
        }

        /// <summary>
        /// Rechazo automático de las líneas aún pendientes de confirmar (CONFIRMACIONREGISTRO
        /// 'P') de una programación vencida: estado 1, confirmación 'A' y pista de auditoría.
        /// </summary>
        public void RechazoAutomaticoHorasAsignadas(decimal CodProgramacion)
        {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // Only lines still at 'P' are taken. Once a line is set to 'A' it no longer
                // matches, so calling this again for the same programming changes nothing more.
                var lineas = contexto.ProgramacionHorasDet_MPP.Where(x => x.CODPROGRAMACION == CodProgramacion && x.CONFIRMACIONREGISTRO == "P").ToList();
                foreach (var item in lineas)
                {
                    item.CODESTADOEJECUCIONHORA = 1;
                    item.CONFIRMACIONREGISTRO = "A";
                    item.FECHACONFIRMACION = DateTime.Now;
                    item.FECHAULTIMAACTUALIZACION = DateTime.Now;
                    item.OBSERVACIONRECHAZO = "Rechazo automático: plazo de confirmación vencido";
                    // The audit entry is recorded per line, before the single SaveChanges that
                    // stores all of them.
                    this.Motor.Auditoria.Pista("PP", "PROGRAMACIONHORASDET_TPP", "U", this.Motor.Auditoria.SerializarObjetoJson(new { item.CODPROGRAMACION, item.CODPROGRAMACIONDET, item.NUMVINCULACION, item.CODESTADOEJECUCIONHORA, item.CONFIRMACIONREGISTRO }));
                }
                contexto.SaveChanges();
            }
        }

        #endregion

        #region Auxiliares

        /// <summary>
        /// Each end is chosen on its own. The full DateTime is used when it has a value other than
        /// DateTime.MinValue; otherwise the calendar date (time part dropped by .Date) plus the
        /// time of day is used. With FECHAHORAINI null, FECHAINICAL at 09:00 of some day and
        /// HORAINICAL 07:30, ini is that day at 07:30.
        /// </summary>
        private static void RangoFiltro(ProgramacionHorasDetFiltro Modelo, out DateTime ini, out DateTime fin)
        {
            ini = Modelo.FECHAHORAINI.HasValue && Modelo.FECHAHORAINI.Value != DateTime.MinValue ? Modelo.FECHAHORAINI.Value : Modelo.FECHAINICAL.Date + Modelo.HORAINICAL;
            fin = Modelo.FECHAHORAFIN.HasValue && Modelo.FECHAHORAFIN.Value != DateTime.MinValue ? Modelo.FECHAHORAFIN.Value : Modelo.FECHAFINCAL.Date + Modelo.HORAFINCAL;
        }

        /// <summary>
        /// Llena los datos de la línea que la vista PROGRAMACIONHORASDET_VPP no trae, leídos de
        /// la programación, la vinculación del empleado, la línea y su observación.
        /// </summary>
        private void CompletarVista(BDContextoProgramacionHoras contexto, List<ProgramacionHorasDet_VPP> lista)
        {
            // An empty list returns before any query. Otherwise the related data is loaded in
            // three batched queries keyed by the distinct programming and vinculación codes, and
            // matched per row in memory.
            if (lista.Count == 0) return;
            var codProgramaciones = lista.Select(x => x.CODPROGRAMACION).Distinct().ToList();
            var numVinculaciones = lista.Select(x => x.NUMVINCULACION).Distinct().ToList();
            var programaciones = contexto.ProgramacionHoras_VPP.Where(x => codProgramaciones.Contains(x.CODPROGRAMACION)).ToList();
            // Lines are loaded by programming and vinculación and matched below by detail code.
            // Their CODCONCEPTO and FECHAHORAFIN replace the values the view row had.
            var lineas = contexto.ProgramacionHorasDet_MPP.Where(x => codProgramaciones.Contains(x.CODPROGRAMACION) && numVinculaciones.Contains(x.NUMVINCULACION)).ToList();
            var empleados = contexto.EmpleadoVinculacionDet_MPP.Where(x => numVinculaciones.Contains(x.NUMVINCULACION)).ToList();
            foreach (var item in lista)
            {
                var programacion = programaciones.FirstOrDefault(x => x.CODPROGRAMACION == item.CODPROGRAMACION);
                if (programacion != null)
                {
                    item.CODEMPLEADORESPONSABLE = programacion.CODEMPLEADORESPONSABLE;
                    item.EMPLEADORESPONSABLE = programacion.EMPLEADORESPONSABLE;
                }
                var linea = lineas.FirstOrDefault(x => x.CODPROGRAMACION == item.CODPROGRAMACION && x.CODPROGRAMACIONDET == item.CODPROGRAMACIONDET);
                if (linea != null)
                {
                    item.CODCONCEPTO = linea.CODCONCEPTO;
                    item.FECHAHORAFIN = linea.FECHAHORAFIN;
                }
                // The exact vinculación detail is preferred. If it is missing, any employee record
                // of the same vinculación is used, and with none the name, dependency and job
                // fields keep their view values.
                var empleado = empleados.FirstOrDefault(x => x.NUMVINCULACION == item.NUMVINCULACION && x.VINCULACIONDET == item.VINCULACIONDET) ?? empleados.FirstOrDefault(x => x.NUMVINCULACION == item.NUMVINCULACION);
                if (empleado != null)
                {
                    item.NOMBRE = empleado.EMPLEADO;
                    item.DEPENDENCIA = empleado.DEPENDENCIA;
                    item.CARGOEMPRESA = empleado.CARGO;
                }
                // Unlike the batched lookups above, the observation is fetched with one call per
                // row.
                item.OBSERVACION = ObtenerObservacionProgramacion(item.CODPROGRAMACION, item.NUMVINCULACION);
                // Only states 1 and 3 carry rejected hours. State 3 with HORAS 8 and
                // HORASACEPTADAS 5 gives 3, state 1 with nothing accepted gives all 8, and any
                // other state gives 0.
                item.HORASRECHAZADAS = (item.CODESTADOEJECUCIONHORA == 1 || item.CODESTADOEJECUCIONHORA == 3) ? item.HORAS - item.HORASACEPTADAS : 0;
            }
        }

        #endregion
    }
}
