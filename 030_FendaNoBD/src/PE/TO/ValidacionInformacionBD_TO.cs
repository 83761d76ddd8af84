/*
 * Reads employee, teacher, benefit, severance and affiliate records for one employee or identity
 * document, and deletes or inserts matching rows in the external tables. Reads against the
 * particular database open a short-lived PEParticularContexto per call from the connection string
 * passed in. The other reads and all writes go through contexts taken once from Motor in the
 * constructor and shared by every method of the instance. Reads with informacionExterna set query
 * the Ext sets of the PE context and convert the result with MapearPE_TO, so callers get the same
 * list type either way. Each delete and insert method commits on its own with SaveChanges, so a
 * caller combining several of them gets one commit per method rather than a single one.
 */
namespace FendaNo.BD.PE.TO
{
    using Comun;
    using Contexto;
    using Contexto.TO;
    using Modelo.PE;
    using Modelo.PE.TO;
    using Modelo.PE.PEParticular;
    using Modelo.FM;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class ValidacionInformacionBD_TO : BaseBD
    {
        private readonly BDContextoPrestacionesEconomicas_TO _contexto;
        /// <summary>
        /// Every delete and insert targets this context, while reads of external data go through
        /// the Ext sets on _peContexto instead.
        /// </summary>
        private readonly PrestacionExternaContexto_TO _contextoExterna;
        private readonly PEContexto _peContexto;
        private readonly FMContexto _fmContexto;

        /// <summary>
        /// The contexts are held for the life of this instance, so entities tracked by one call
        /// stay tracked for later calls. A SaveChanges in any write method also commits whatever
        /// else is pending in _contextoExterna.
        /// </summary>
        public ValidacionInformacionBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.BDContextoPrestacionesEconomicas_TO;
            _contextoExterna = motor.PrestacionExternaContexto_TO;
            _peContexto = motor.PEContexto;
            _fmContexto = motor.FMContexto;
        }

        // recupera la infromacion del empleado
        public Empleado_MPE SeleccionarEmpleado(decimal codEmpleado, string cadenaConexion = "")
        {
            // A new context is built for each call from cadenaConexion and Motor.Settings and
            // disposed when the method returns, so the caller cannot save changes to the returned
            // entity through it.
            using (PEParticularContexto context = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // FirstOrDefault gives null when no row has this CODEMPLEADO. With several
                // matches, the row returned depends on the database's row order, since no ordering
                // is applied.
                var resultado = context.Empleado_MPE.Where(x => x.CODEMPLEADO == codEmpleado).FirstOrDefault();
                return resultado;
            }
        }

        // recupera la infromacion de la situacion laboral del empleado
        public SituacionLaboral_MIPE ObtenerSituacionLaboralEmpleado(decimal codEmpleado, string cadenaConexion)
        {
            using (PEParticularContexto context = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Same lookup pattern as SeleccionarEmpleado, run against SituacionLaboral_MIPE:
                // null when the employee has no row, otherwise the first row the database returns.
                var resultado = context.SituacionLaboral_MIPE.Where(x => x.CODEMPLEADO == codEmpleado).FirstOrDefault();
                return resultado;
            }
        }

        // recupera la informacion de los Pagos Cesantia Externas
        public List<PagoCesantia_MCL> SeleccionarPagosCesantiasExternas(decimal codEmpleado)
        {
            // External severance payments are read from the Ext set of the shared PE context and
            // converted by MapearPE_TO to PagoCesantia_MCL. This is the same path
            // SeleccionarPagoCesantiaLista takes when informacionExterna is true.
            var resultado = _peContexto.PagoCesantiaExt_MCL.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
            return MapearPE_TO.PagoCesantiaMap(resultado);
        }

        // recupera la fecha del retiro maxima
        public DateTime? FechaRetiroMaxima(decimal codEmpleado, string cadenaConexion)
        {
            using (PEParticularContexto context = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Only rows that have a retirement date and RETIROCONFIRMADO equal to "S" are
                // fetched. The filter runs in the database, and ToList brings the matches into
                // memory before sorting.
                var resultado = context.Vinculacion_MPP
                   .Where(x => x.CODEMPLEADO == codEmpleado &&
                    x.RETIROFECHA.HasValue &&
                    x.RETIROCONFIRMADO == "S")
                   .ToList();
                // Sorting ascending and taking the last element yields the latest date. For
                // example, an employee with two confirmed retirements, one earlier and one later,
                // gets the later date; an employee with none gets null.
                var fechaMaxima = resultado?.OrderBy(x => x.RETIROFECHA.Value)?.LastOrDefault()?.RETIROFECHA;
                return fechaMaxima;
            }
        }

        // recupera la informacion del docente
        public Docente_MPP SeleccionarDocenteInfo(decimal codEmpleado, string cadenaConexion)
        {
            using (PEParticularContexto context = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // An inner join on NUMVINCULACION drops teacher rows without a link for this
                // employee. The sort by FECHAINGRESOEMPRESA runs in memory after ToList, and the
                // last item is the teacher tied to the most recent company entry date. With equal
                // dates the stable sort keeps database order, so the later-returned row wins; no
                // match returns null.
                var resultado = context.Docente_MPP
                     .Join(context.Vinculacion_MPP,
                          d => d.NUMVINCULACION,
                          v => v.NUMVINCULACION,
                          (d, v) => new { d, v })
                          .Where(x => x.v.CODEMPLEADO == codEmpleado)
                          .Select(x => new { Docente = x.d, Vinculacion = x.v })
                          .ToList()
                          .OrderBy(x => x.Vinculacion.FECHAINGRESOEMPRESA)
                          .LastOrDefault()?.Docente;
                return resultado;
            }
        }

        // recupera la informacion de las Prestacion Economica
        public List<PrestacionEconomica_MPE> SeleccionarPrestacionEconomicaLista(decimal codEmpleado, bool informacionExterna = false)
        {
            // The flag picks the source table. Internal rows are returned as fetched, while
            // external rows come from the Ext set and are converted by MapearPE_TO.
            if (!informacionExterna)
            {
                var result = _peContexto.PrestacionEconomica_MPE.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
                return result;
            }
            else
            {
                var result = _peContexto.PrestacionEconomicaExt_MPE.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
                return MapearPE_TO.PrestacionEconomicaMap(result);
            }
        }

        // recupera la informacion de las Prestacion Informacion
        public List<PrestacionInformacion_MPE> SeleccionarPrestacionInformacionLista(decimal codEmpleado, bool informacionExterna = false)
        {
            if (!informacionExterna)
            {
                // Benefit information carries no employee code, so the join to the benefit table
                // on CODPRESTACIONECONOMICA is what restricts it to this employee. Information
                // rows whose benefit row is absent are excluded.
                var result = _peContexto.PrestacionInformacion_MPE
                    .Join(_peContexto.PrestacionEconomica_MPE,
                               pi => pi.CODPRESTACIONECONOMICA,
                               pe => pe.CODPRESTACIONECONOMICA,
                               (pi, pe) => new { pi, pe })
                               .Where(x => x.pe.CODEMPLEADO == codEmpleado)
                         .Select(x => x.pi).ToList();
                return result;
            }
            else
            {
                // In this branch the employee filter comes from PrestacionEconomicaExt_MPE, so
                // only information rows whose code matches one of the employee's external benefits
                // are kept, then converted by MapearPE_TO.
                var result = _peContexto.PrestacionInformacion_MPE
                        .Join(_peContexto.PrestacionEconomicaExt_MPE,
                              pi => pi.CODPRESTACIONECONOMICA,
                              pe => pe.CODPRESTACIONECONOMICA,
                              (pi, pe) => new { pi, pe })
                        .Where(x => x.pe.CODEMPLEADO == codEmpleado)
                        .Select(x => x.pi).ToList();
                return MapearPE_TO.PrestacionInformacionMap(result);
            }
        }

        // recupera la informacion de las Respuesta Prestacion
        public List<RespuestaPrestacion_MPE> SeleccionarRespuestaPrestacionLista(decimal codEmpleado, bool informacionExterna = false)
        {
            if (!informacionExterna)
            {
                // Responses are tied to the employee through the benefit they belong to; a benefit
                // with several responses contributes each of them.
                var result = _peContexto.RespuestaPrestacion_MPE
                    .Join(_peContexto.PrestacionEconomica_MPE,
                              r => r.CODPRESTACIONECONOMICA,
                              pe => pe.CODPRESTACIONECONOMICA,
                              (r, pe) => new { r, pe })
                              .Where(x => x.pe.CODEMPLEADO == codEmpleado)
                        .Select(x => x.r).ToList();
                return result;
            }
            else
            {
                // Both sides of this join use the Ext sets, so external responses are matched only
                // against external benefits before conversion.
                var result = _peContexto.RespuestaPrestacionExt_MPE
                        .Join(_peContexto.PrestacionEconomicaExt_MPE,
                              r => r.CODPRESTACIONECONOMICA,
                              pe => pe.CODPRESTACIONECONOMICA,
                              (r, pe) => new { r, pe })
                              .Where(x => x.pe.CODEMPLEADO == codEmpleado)
                        .Select(x => x.r).ToList();
                return MapearPE_TO.RespuestaPrestacionMap(result);
            }
        }

        // recupera la informacion de las Pago Cesantia
        public List<PagoCesantia_MCL> SeleccionarPagoCesantiaLista(decimal codEmpleado, bool informacionExterna = false)
        {
            // Same flag rule as the benefit lists; the external branch gives the same result as
            // SeleccionarPagosCesantiasExternas.
            if (!informacionExterna)
            {
                var result = _peContexto.PagoCesantia_MCL.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
                return result;
            }
            else
            {
                var result = _peContexto.PagoCesantiaExt_MCL.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
                return MapearPE_TO.PagoCesantiaMap(result);
            }
        }

        // recupera la informacion de las Afiliado
        public List<Afiliado_MFM> SeleccionarAfiliadoLista(decimal codTipoDocumento, string numeroDocumento, bool informacionExterna = false)
        {
            // Affiliates are found by document type and number together rather than by employee
            // code. Both must match, and every affiliate sharing that document is returned.
            var result = _fmContexto.Afiliado_MFM
                .Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento)
                .ToList();
            return result;
        }

        // recupera la informacion de las NovPeriodica
        public List<NovPeriodica_MFM> SeleccionarNovPeriodicaLista(decimal codTipoDocumento, string numeroDocumento, bool informacionExterna = false)
        {
            // Periodic novelties are reached through the affiliate found by document. An affiliate
            // with no novelties adds nothing, and the novelties of every affiliate sharing the
            // document are merged into one list.
            var result = _fmContexto.Afiliado_MFM
                .Join(_fmContexto.NovPeriodica_MFM,
                   a => a.CODAFILIADO,
                   np => np.CODAFILIADO,
                   (a, np) => new { a, np })
                .Where(x => x.a.CODTIPODOCUMENTO == codTipoDocumento && x.a.NUMERODOCUMENTO == numeroDocumento)
                .Select(x => x.np).ToList();
            return result;
        }

        // recupera la informacion de las Embargo
        public List<Embargo_MFM> SeleccionarEmbargoLista(decimal codTipoDocumento, string numeroDocumento, bool informacionExterna = false)
        {
            // Same join shape as SeleccionarNovPeriodicaLista on CODAFILIADO, yielding the
            // garnishments of every affiliate with this document.
            var result = _fmContexto.Afiliado_MFM
                .Join(_fmContexto.Embargo_MFM,
                   a => a.CODAFILIADO,
                   e => e.CODAFILIADO,
                   (a, e) => new { a, e })
                .Where(x => x.a.CODTIPODOCUMENTO == codTipoDocumento && x.a.NUMERODOCUMENTO == numeroDocumento)
                .Select(x => x.e).ToList();
            return result;
        }

        // borra la informacion de las Respuesta Prestacion Extenas relacionadas
        public void EliminarRespuestaPrestacionExterna(List<decimal> listaCodigos)
        {
            // Contains over listaCodigos becomes a set filter in the query, so an empty list
            // matches no rows. Matched rows are loaded into the shared external context before
            // removal.
            var informacionBorrar = _contextoExterna.RespuestaPrestacionExt_MPE
                    .Where(x => listaCodigos.Contains(x.CODPRESTACIONECONOMICA)).ToList();
            // ToList returns a list even when nothing matched, so an empty match still reaches
            // RemoveRange and SaveChanges. SaveChanges then commits only changes already pending
            // in _contextoExterna.
            if (informacionBorrar != null)
            {
                _contextoExterna.RespuestaPrestacionExt_MPE.RemoveRange(informacionBorrar);
                _contextoExterna.SaveChanges();
            }
        }

        // borra la informacion de las Prestacion Economica Extenas relacionadas
        public void EliminarPrestacionEconomicaExterna(List<decimal> listaCodigos)
        {
            // Benefits are matched on CODPRESTACIONECONOMICA, the same key used for responses and
            // information, so one code list can drive all three deletions. Each call commits
            // separately.
            var informacionBorrar = _contextoExterna.PrestacionEconomicaExt_MPE
                    .Where(x => listaCodigos.Contains(x.CODPRESTACIONECONOMICA)).ToList();
            if (informacionBorrar != null)
            {
                _contextoExterna.PrestacionEconomicaExt_MPE.RemoveRange(informacionBorrar);
                _contextoExterna.SaveChanges();
            }
        }

        // borra la informacion de las Prestacion Informacion Extenas relacionadas
        public void EliminarPrestacionInformacionExterna(List<decimal> listaCodigos)
        {
            // Information rows are removed by benefit code with the same load, remove and commit
            // sequence as the other deletions.
            var informacionBorrar = _contextoExterna.PrestacionInformacionExt_MPE
                    .Where(x => listaCodigos.Contains(x.CODPRESTACIONECONOMICA)).ToList();
            if (informacionBorrar != null)
            {
                _contextoExterna.PrestacionInformacionExt_MPE.RemoveRange(informacionBorrar);
                _contextoExterna.SaveChanges();
            }
        }

        // borra la informacion de las Pago Cesantia Extenas relacionadas
        public void EliminarPagoCesantiaExterno(List<decimal> listaCodigos)
        {
            // Severance payments are matched on CODPAGOCESANTIA, their own key, not on a benefit
            // code.
            var informacionBorrar = _contextoExterna.PagoCesantiaExt_MCL
                    .Where(x => listaCodigos.Contains(x.CODPAGOCESANTIA)).ToList();
            if (informacionBorrar != null)
            {
                _contextoExterna.PagoCesantiaExt_MCL.RemoveRange(informacionBorrar);
                _contextoExterna.SaveChanges();
            }
        }

        // borra la informacion de las Afiliado Extenas relacionadas
        public void EliminarAfiliadoExterno(List<decimal> listaCodigos)
        {
            // Affiliates are matched on CODAFILIADO. Novelties and garnishments below use their
            // own keys, CODNOVPERIODICA and CODEMBARGO, so each needs its own code list.
            var informacionBorrar = _contextoExterna.AfiliadoExt_MFM
                    .Where(x => listaCodigos.Contains(x.CODAFILIADO)).ToList();
            if (informacionBorrar != null)
            {
                _contextoExterna.AfiliadoExt_MFM.RemoveRange(informacionBorrar);
                _contextoExterna.SaveChanges();
            }
        }

        // borra la informacion de las NovPeriodica Extenas relacionadas
        public void EliminarNovPeriodicaExterna(List<decimal> listaCodigos)
        {
            var informacionBorrar = _contextoExterna.NovPeriodicaExt_MFM
                    .Where(x => listaCodigos.Contains(x.CODNOVPERIODICA)).ToList();
            if (informacionBorrar != null)
            {
                _contextoExterna.NovPeriodicaExt_MFM.RemoveRange(informacionBorrar);
                _contextoExterna.SaveChanges();
            }
        }

        // borra la informacion de las Embargo Extenas relacionadas
        public void EliminarEmbargoExterno(List<decimal> listaCodigos)
        {
            var informacionBorrar = _contextoExterna.EmbargoExt_MFM
                    .Where(x => listaCodigos.Contains(x.CODEMBARGO)).ToList();
            if (informacionBorrar != null)
            {
                _contextoExterna.EmbargoExt_MFM.RemoveRange(informacionBorrar);
                _contextoExterna.SaveChanges();
            }
        }

        // inserta la informacion de Prestacion Economica Extenas relacionadas
        public void InsertarPrestacionEconomicaExterna(List<PrestacionEconomica_MPE_TO> lista)
        {
            // The TO list is converted by MapearPE_TO before anything is added. If the conversion
            // gives null, nothing is added or saved; otherwise every converted row is inserted and
            // committed in one SaveChanges.
            var informacionBorrar = MapearPE_TO.PrestacionEconomicaExtMap(lista);
            if (informacionBorrar != null)
            {
                _contextoExterna.PrestacionEconomicaExt_MPE.AddRange(informacionBorrar);
                _contextoExterna.SaveChanges();
            }
        }

        // inserta la informacion de las Prestacion Informacion Extenas relacionadas
        public void InsertarPrestacionInformacionExterna(List<PrestacionInformacion_MPE_TO> lista)
        {
            // Same convert, add and commit sequence as InsertarPrestacionEconomicaExterna,
            // targeting PrestacionInformacionExt_MPE.
            var informacionBorrar = MapearPE_TO.PrestacionInformacionExtMap(lista);
            if (informacionBorrar != null)
            {
                _contextoExterna.PrestacionInformacionExt_MPE.AddRange(informacionBorrar);
                _contextoExterna.SaveChanges();
            }
        }

        // inserta la informacion de las Respuesta Prestacion Extenas relacionadas
        public void InsertarRespuestaPrestacionExterna(List<RespuestaPrestacion_MPE_TO> lista)
        {
            // Same sequence, targeting RespuestaPrestacionExt_MPE.
            var informacionBorrar = MapearPE_TO.RespuestaPrestacionExtMap(lista);
            if (informacionBorrar != null)
            {
                _contextoExterna.RespuestaPrestacionExt_MPE.AddRange(informacionBorrar);
                _contextoExterna.SaveChanges();
            }
        }

        // inserta la informacion de las Pago Cesantia Extenas relacionadas
        public void InsertarPagoCesantiaExterna(List<PagoCesantia_MCL_TO> lista)
        {
            // Same sequence for severance payments, targeting PagoCesantiaExt_MCL.
            var informacionBorrar = MapearPE_TO.PagoCesantiaExtMap(lista);
            if (informacionBorrar != null)
            {
                _contextoExterna.PagoCesantiaExt_MCL.AddRange(informacionBorrar);
                _contextoExterna.SaveChanges();
            }
        }

        // inserta la informacion de las Afiliado Extenas relacionadas
        public void InsertarAfiliadoExterna(List<Afiliado_MPE_TO> lista)
        {
            // The input type is Afiliado_MPE_TO while the target set is AfiliadoExt_MFM, and
            // MapearPE_TO.AfiliadoExtMap produces the entities that are added.
            var informacionBorrar = MapearPE_TO.AfiliadoExtMap(lista);
            if (informacionBorrar != null)
            {
                _contextoExterna.AfiliadoExt_MFM.AddRange(informacionBorrar);
                _contextoExterna.SaveChanges();
            }
        }

        // inserta la informacion de las NovPeriodica Extenas relacionadas
        public void InsertarNovPeriodicaExterna(List<NovPeriodica_MPE_TO> lista)
        {
            // Same sequence, converting NovPeriodica_MPE_TO items into rows added to
            // NovPeriodicaExt_MFM.
            var informacionBorrar = MapearPE_TO.NovPeriodicaExtMap(lista);
            if (informacionBorrar != null)
            {
                _contextoExterna.NovPeriodicaExt_MFM.AddRange(informacionBorrar);
                _contextoExterna.SaveChanges();
            }
        }

        // inserta la informacion de las Embargo Extenas relacionadas
        public void InsertarEmbargoExterna(List<Embargo_MPE_TO> lista)
        {
            // Same sequence, converting Embargo_MPE_TO items into rows added to EmbargoExt_MFM and
            // committed at once.
            var informacionBorrar = MapearPE_TO.EmbargoExtMap(lista);
            if (informacionBorrar != null)
            {
                _contextoExterna.EmbargoExt_MFM.AddRange(informacionBorrar);
                _contextoExterna.SaveChanges();
            }
        }
    }
}
