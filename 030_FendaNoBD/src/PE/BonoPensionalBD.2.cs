/*
 * Data access for bonos, their documents and their process steps. Short reads and single-row
 * updates go through Entity Framework on `_contexto`. Observation lookup and the distribution list
 * run raw Oracle-style SQL through Dapper on the same context's connection, with `:Name` bind
 * parameters. `Motor.Usuario` is the acting user: it is stamped on every write that records who
 * acted, and the list query binds it to work out role flags. Observation keys come from
 * `ObtenerConsecutivoObservacion`. The assignment update checks that a row exists before loading
 * it, and the load clears a distribution field as a side effect.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class BonoPensionalBD : BaseBD
    {
        /// <summary>
        /// Returns the criteria for a document type and phase. The query joins the
        /// document-per-bono link table to its criteria on `CODTDOCXBONO`.
        /// </summary>
        public List<CriterioDocBono_MPE> SeleccionarCriteriosDocumento(decimal codBono, decimal codTipoDocumento, decimal fase)
        {
            // The query is deferred and does not reach the database until `ToList` runs.
            var prestaciones = from tt in _contexto.TDocumentoXBono_MPE
                               join c in _contexto.CriterioDocBono_MPE on tt.CODTDOCXBONO equals c.CODTDOCXBONO
                               where tt.CODTIPODOCUMENTOPRE.Equals(codTipoDocumento) && c.FASE.Equals(fase)
                               select c;
            return prestaciones.ToList();

        }

        /// <summary>
        /// Returns the per-bono rows for one document type whose criterion code is in
        /// `listadoCriterios`.
        /// </summary>
        public List<BonoDocCriterio_MPE> SeleccionarBonoDocumentoCriterio(decimal codBono, decimal codTipoDocumento, List<decimal> listadoCriterios)
        {
            // `Contains` on the list becomes a SQL `IN` list, so an empty list yields no rows.
            return _contexto.BonoDocCriterio_MPE
                .Where(x => x.CODPRESTACION.Equals(codBono) && x.CODTIPODOCUMENTOPRE.Equals(codTipoDocumento)
                    && listadoCriterios.Contains(x.CODCRITERIODOCUMENTO))
                .ToList();
        }

        /// <summary>
        /// Sets the validity flag on the single document row for this bono and document type, then
        /// saves at once.
        /// </summary>
        public void ActualizarDocumentoEsValido(decimal codBono, decimal codTipoDocumento, string esValido)
        {
            // If no row matches, `documento` is null and the assignment below throws, so the row
            // must already exist.
            BonoDocumento_MPE documento = _contexto.BonoDocumento_MPE.FirstOrDefault(x => x.CODPRESTACION.Equals(codBono) && x.CODTIPODOCUMENTOPRE.Equals(codTipoDocumento));
            documento.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Reads one observation record for a bono and document type. Returns null when there is
        /// none.
        /// </summary>
        public async Task<BonoDocumentoObservacion> CargarObservaciones(decimal codBono, decimal codTipoDocumento)
        {
           
            // The column aliases `CodBono` and `CodTipoDocumento` must match property names on
            // `BonoDocumentoObservacion`, because Dapper maps result columns by name.
            string strSql = $"select pre.codprestacion CodBono, PreDocObs.CODTIPODOCUMENTOPRE CodTipoDocumento, PreDocObs.observaciones , " +
                $"   PreDocObs.usuario, PreDocObs.fecha from prestaciondocobs_mpe PreDocObs " +
                $"           inner join prestacion_mpe pre on pre.codprestacion = PreDocObs.codprestacion " +
                $" where pre.codprestacion =:CodBono " +
                $" and PreDocObs.CODTIPODOCUMENTOPRE = :CodTipoDocumento " +
                $" order by PreDocObs.codprestaciondocobs";
       
            // The anonymous object's property names bind to `:CodBono` and `:CodTipoDocumento` in
            // the SQL.
            var query = await _contexto.Database.GetDbConnection().QueryAsync<BonoDocumentoObservacion>(strSql, new { CodBono = codBono, CodTipoDocumento = codTipoDocumento });
            // Rows come back sorted ascending by observation key, so this returns the one with the
            // lowest key when several exist.
            return query.FirstOrDefault();
        }
        /// <summary>
        /// Adds one observation for a bono document. The key comes from
        /// `ObtenerConsecutivoObservacion`, and the user and time are taken when the call runs.
        /// </summary>
        public async Task InsertarObservaciones(ObservacionDocumentoBono modelo) {
            var observacion = new PrestacionDocObs_MPE
            {
                CODPRESTACIONDOCOBS = ObtenerConsecutivoObservacion(),
                CODPRESTACION = modelo.CodBono,
                CODTIPODOCUMENTOPRE = modelo.CodTipoDocumento,
                OBSERVACIONES = modelo.Observacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };
            // The new entity is only tracked here. `SaveChangesAsync` below writes it.
            await _contexto.PrestacionDocObs_MPE.AddAsync(observacion);
            await _contexto.SaveChangesAsync();
        }
            
        /// <summary>
        /// Returns the document row for a bono and document type, or null when none exists.
        /// </summary>
        public BonoDocumento_MPE SeleccionarDocumento(decimal codBono, decimal codTipoDocumento)
        {
            BonoDocumento_MPE bonoDocumento_ = _contexto.BonoDocumento_MPE.FirstOrDefault(x => x.CODPRESTACION.Equals(codBono)
                     && x.CODTIPODOCUMENTOPRE.Equals(codTipoDocumento));
            return bonoDocumento_;
        }

        /// <summary>
        /// Builds the next observation key as the table-wide maximum plus one. For example, a
        /// maximum of 41 gives 42, and an empty table gives 1.
        /// </summary>
        private decimal ObtenerConsecutivoObservacion()
        {
            decimal consecutivoObservacion = 0;
            // `Max` is only called when rows exist. With no rows, the starting value of 0 is used
            // instead.
            if (_contexto.PrestacionDocObs_MPE.Any())
                consecutivoObservacion = _contexto.PrestacionDocObs_MPE.Max(x => x.CODPRESTACIONDOCOBS);
            return consecutivoObservacion + 1;
        }


        /// <summary>
        /// Loads an employee's consolidated salary-history rows with their related entities eagerly
        /// loaded, so callers can read them without more queries.
        /// </summary>
        public async Task<List<HistoriaSalConsolidada_MPP>> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            return await _contexto.HistoriaSalConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado)
                .Include(x => x.PRESTACION)
                .Include(x => x.ESTADOHISTORIASAL_MPP)
                .Include(x => x.CAUSAS_MPP)
                .Include(x => x.PRESTACION.TIPOCLASEPRESTACION_MPE)
                .Include(x => x.EMPLEADO)
                .ToListAsync();
                
        }
        /// <summary>
        /// Returns every row of the history-state table, with no filter.
        /// </summary>
        public async Task<List<EstadoHistoriaSal_MPP>> SeleccionarEstadoHistoriaSal()
        {

            return await _contexto.EstadoHistoriaSal_MPP.ToListAsync();
        }

        /// <summary>
        /// Returns all process rows recorded for one prestación.
        /// </summary>
        public async Task<List<ProcesoPrestacionBono_MPE>> SeleccionarProcesoPaso(decimal codPrestacion)
        {
            
            return await _contexto.ProcesoPrestacionBono_MPE.Where(x=>x.CODPRESTACION == codPrestacion)                
                .ToListAsync();
        }


        /// <summary>
        /// Moves a prestación to a new process step and state, and records the move in the
        /// step-detail table. Both changes go out in one `SaveChanges`.
        /// </summary>
        public async Task MoverProcesoBono(decimal codPrestacion, decimal codProcesoPrestacionActual, decimal codEstadoPasoActual, decimal codProcesoPasoNuevo,
            decimal codPrestacionEstadoNuevo, string obs)
        {
            // If the prestación does not exist, `prestacion` is null and the assignments below
            // throw.
            var prestacion = _contexto.Prestacion_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefault();
            // The same new step code is written to both the initial and the used conductor.
            prestacion.CODCONDUCTORINICIAL = codProcesoPasoNuevo;
            prestacion.CODCONDUCTORUTILIZADO = codProcesoPasoNuevo;
            // Step state is reset to 1 for the new step.
            prestacion.CODESTADOPASO = 1;
            prestacion.CODESTADOBONO = codPrestacionEstadoNuevo;
            prestacion.CODCAUSALEDICION = 9; //cambio por mover proceso
            //Se busca que si existe en el detalle se actualice. Si existe lo actualiza si no la crea
            var pasoDetalle = _contexto.ProcesoPrestacionPasoDet_MPE
                .Where(p => p.CODPRESTACION == codPrestacion && p.CODCONDUCTORINICIAL == codProcesoPrestacionActual && p.CODESTADOPASO == codEstadoPasoActual).FirstOrDefault();
            // The detail row is keyed by prestación, the current conductor and the current step
            // state. When no row exists, one is created that links the current step to the new
            // one.
            if (pasoDetalle == null)
            {
                ProcesoPrestacionPasoDet_MPE nuevoPasoDetalle = new ProcesoPrestacionPasoDet_MPE()
                {
                    CODPRESTACION = prestacion.CODPRESTACION,
                    CODCONDUCTORINICIAL = codProcesoPrestacionActual,
                    CODESTADOPASO = codEstadoPasoActual,
                    CODCONDUCTORUTILIZADO = codProcesoPasoNuevo,
                    CODCAUSALEDICION = 9,
                    FECHA = DateTime.Now,
                    USUARIO = Motor.Usuario,
                    OBSERVACIONES = obs
                };
                _contexto.ProcesoPrestacionPasoDet_MPE.Add(nuevoPasoDetalle);
            }
            else {
                pasoDetalle.FECHA = DateTime.Now;
                pasoDetalle.USUARIO = Motor.Usuario;
                pasoDetalle.OBSERVACIONES = obs;
            }

            // Saves the prestación change and the added or updated detail row together.
            _contexto.SaveChanges();
        }


        /// <summary>
        /// Obtiene la lista para el Reparto Bonos Filtrados
        /// </summary>
        /// <param name="filtro">Filtros Reparto Bonos</param>
        /// <returns>Lista</returns>
        public async Task<List<BonosFiltroItem>> CargarFiltroRepartoBonoAsync(BonoRepartoFiltroViewModel filtro)
        {
            // `Usuario` is always bound, because the `esUsuario` subquery in the SELECT uses it
            // whatever filters apply.
            var paramFiltroBono = new DynamicParameters();
            paramFiltroBono.Add("Usuario", Motor.Usuario);
            string strWhereBono = "";
            // Any `Mostrar` value other than "1" selects the normal filter path. "1" selects the
            // diagnostic-mark path in the else branch.
            if (filtro.Mostrar != "1")
            {
                // A specific prestación takes priority over the date filters. Every branch below
                // starts the clause with "where", so later conditions can safely start with "and".
                if (filtro.Prestacion != null)
                {
                    strWhereBono = $"where prest.codprestacion = :Prestacion ";
                    paramFiltroBono.Add("Prestacion", filtro.Prestacion);
                }
                else
                {
                    // When `mañana` is true, only bonos whose study date falls on the cutoff day
                    // match. With no cutoff given, the cutoff is today.
                    if (filtro.mañana == true)
                    {
                        if (string.IsNullOrEmpty(filtro.FecCorte))
                            strWhereBono = $"where trunc(prest.fechaestudio) = trunc(SYSDATE) ";
                        else
                            strWhereBono = $"where trunc(prest.fechaestudio) = to_date(:FecCorte,'DD/MM/YYYY') ";
                        paramFiltroBono.Add("FecCorte", filtro.FecCorte);
                    }
                    else
                    {
                        // Otherwise a rolling window is used: study date later than the cutoff
                        // minus `parametro.valor` days (7 when null), or no study date. With 7
                        // days, that covers the cutoff day and the six days before it, plus any
                        // later date.
                        if (string.IsNullOrEmpty(filtro.FecCorte))
                            strWhereBono = $"where (trunc(prest.fechaestudio) > trunc(SYSDATE - NVL(parametro.valor , 7)) OR " +
                                $"prest.FECHAESTUDIO IS NULL) ";
                        else
                            strWhereBono = $"where (trunc(prest.fechaestudio) > trunc(to_date(:FecCorte,'DD/MM/YYYY') - NVL(parametro.valor , 7)) OR " +
                                $"prest.FECHAESTUDIO IS NULL) ";
                        paramFiltroBono.Add("FecCorte", filtro.FecCorte);
                    }
                }

                // The match is case-insensitive. The input is upper-cased and wrapped in `%`, and
                // the columns are trimmed and upper-cased before `like`. The same parameter serves
                // both name columns.
                if (!string.IsNullOrEmpty(filtro.NombreAfiliado))
                {
                    strWhereBono += $"and (upper(trim(persona.nombre_afiliado_completo)) like :NombreAfiliado " +
                        $"or upper(trim(persona.NOMBRE)) like :NombreAfiliado) ";
                    paramFiltroBono.Add("NombreAfiliado", $"%{filtro.NombreAfiliado.ToUpper()}%");
                }

                if (!string.IsNullOrEmpty(filtro.Identificacion))
                {
                    strWhereBono += $"and persona.identificacion = :Identificacion ";
                    paramFiltroBono.Add("Identificacion", filtro.Identificacion);
                }

                // The numeric filters below apply only when their value is greater than zero, so
                // zero means no filter.
                if (filtro.TipoTramite > 0)
                {
                    strWhereBono += $"and prest.codtipotramite = :Tramite ";
                    paramFiltroBono.Add("Tramite", filtro.TipoTramite);
                }

                if (filtro.ClasePension > 0)
                {
                    strWhereBono += $"and prest.CODTIPOPENSION  = :ClasePension ";
                    paramFiltroBono.Add("ClasePension", filtro.ClasePension);
                }

                if (filtro.Ciudad > 0)
                {
                    strWhereBono += $"and ciudadEmp.codciudad = :Ciudad ";
                    paramFiltroBono.Add("Ciudad", filtro.Ciudad);
                }

                if (filtro.TipoPrestacion > 0)
                {
                    strWhereBono += $"and pFondo.codtipoprestacion = :TipoPrestacion ";
                    paramFiltroBono.Add("TipoPrestacion", filtro.TipoPrestacion);
                }

                if (filtro.ClasePrestacion > 0)
                {
                    strWhereBono += "and prest.codclaseprestacion = :ClasePrestacion ";
                    paramFiltroBono.Add("ClasePrestacion", filtro.ClasePrestacion);
                }

                // An area of 999 is special. Instead of filtering by area, it selects the block
                // below.
                if (filtro.AreaEmpresa > 0 && filtro.AreaEmpresa != 999)
                {
                    strWhereBono += "and areaEmp.CODAREAEMPRESA = :AreaEmpresa ";
                    paramFiltroBono.Add("AreaEmpresa", filtro.AreaEmpresa);
                }

                // Area 999 keeps bonos with an observation step of 2 or 69 recorded today.
                if (filtro.AreaEmpresa > 0 && filtro.AreaEmpresa == 999)
                {
                    strWhereBono += "and (prestaObs.codestadopaso = 2 or prestaObs.codestadopaso = 69) and trunc(prestaObs.FECHA) = trunc(sysdate) ";
                    paramFiltroBono.Add("AreaEmpresa", filtro.AreaEmpresa);
                }

                if (filtro.oficinaPago > 0)
                {
                    strWhereBono += "and prest.OFICINAPAGO  = :OficinaPago ";
                    paramFiltroBono.Add("OficinaPago", filtro.oficinaPago);
                }

                if (filtro.PasoBandeja > 0)
                {
                    strWhereBono += "and procxPrestacion.CODESTADOPASO = :Bandeja ";
                    paramFiltroBono.Add("Bandeja", filtro.PasoBandeja);
                }

                // "-1" or empty means any user. Because of `nvl`, passing "0" matches bonos with
                // no assignment.
                if (!string.IsNullOrEmpty(filtro.UsuarioAsignado) && filtro.UsuarioAsignado != "-1")
                {
                    strWhereBono += "and nvl(Asignacion.codmedicouci, 0) = :UsuarioAsignado ";
                    paramFiltroBono.Add("UsuarioAsignado", filtro.UsuarioAsignado);
                }

                // Priority True maps to `prioridad = '1'` and False to `'0'`. Any other enum value
                // adds no condition.
                if (filtro.PrioridadBon == FendaNo.Comun.Enumeradores.Bono.Prioridad.True)
                {
                    strWhereBono += "and  prest.prioridad = '1' ";
                }

                if (filtro.PrioridadBon == FendaNo.Comun.Enumeradores.Bono.Prioridad.False)
                {
                    strWhereBono += "and prest.prioridad = '0' ";
                }

                // Tray state True keeps bonos with a state code above zero, and False keeps those
                // equal to zero.
                if (filtro.EstadoBandejaBon == FendaNo.Comun.Enumeradores.Bono.EstadoBandeja.True)
                {
                    strWhereBono += "and  prest.codestadobono > 0 ";
                }

                if (filtro.EstadoBandejaBon == FendaNo.Comun.Enumeradores.Bono.EstadoBandeja.False)
                {
                    strWhereBono += "and prest.codestadobono = 0 ";
                }


                if (filtro.Contingencia > 0)
                {
                    strWhereBono += "and prest.CODQUINIENTO1 = :Contingencia ";
                    paramFiltroBono.Add("Contingencia", filtro.Contingencia);
                }


                // `criterio` and `TipoDocumento` both filter the same document-type column, so if
                // both are set they must agree.
                if (filtro.criterio != 0)
                {
                    strWhereBono += "and bonodoc.codtipodocumentopre = :criterio ";
                    paramFiltroBono.Add("criterio", filtro.criterio);
                }

                // Filtering by document type also limits the document date to the same rolling
                // window used for the study date, or keeps rows with no date.
                if (filtro.TipoDocumento > 0)
                {
                    strWhereBono += "and bonodoc.codtipodocumentopre = :TipoDocumento ";
                    paramFiltroBono.Add("TipoDocumento", filtro.TipoDocumento);

                    strWhereBono += $"and (bonodoc.fecha > trunc(SYSDATE - NVL(parametro.valor , 7)) OR " +
                        $"bonodoc.FECHA IS NULL) ";
                }

                if (filtro.TipoFase > 0)
                {
                    strWhereBono += "and bonodoc.fase = :Fase ";
                    paramFiltroBono.Add("Fase", filtro.TipoFase);
                }

            }
            else
            {
                // Diagnostic-mark path. A mark state of 0 or more selects code 1, and a negative
                // mark state selects code 2.
                strWhereBono = "where procpasodet.codesgucasadiagnostica =";
                strWhereBono += filtro.estadoMarcaDiagnostico >= 0 ? "1 " : "2 ";

                // With no start date given, the range starts yesterday. With no end date given, it
                // ends today. Supplied strings are parsed by `Convert.ToDateTime`.
                var fecIni = string.IsNullOrEmpty(filtro.fechaInicialFiltroXEstadoDiagnostico) ? DateTime.Now.AddDays(-1).Date : Convert.ToDateTime(filtro.fechaInicialFiltroXEstadoDiagnostico).Date;
                var fecFin = string.IsNullOrEmpty(filtro.fechaFinalFiltroXEstadoDiagnostico) ? DateTime.Now.Date : Convert.ToDateTime(filtro.fechaFinalFiltroXEstadoDiagnostico).Date;

                // When both ends fall on the same day, an equality test is used. Otherwise the
                // range is inclusive on both ends.
                if (fecIni.Date == fecFin.Date)
                {
                    strWhereBono += " and trunc(procpasodet.fecha) = trunc(to_date(:FechaIni,'DD/MM/YYYY')) ";
                    // Dates are formatted to match the `'DD/MM/YYYY'` mask that `to_date` expects
                    // in the SQL.
                    paramFiltroBono.Add("FechaIni", fecIni.ToString("dd/MM/yyyy"));
                }
                else
                {
                    strWhereBono += " and trunc(procpasodet.fecha) >= trunc(to_date(:FechaIni,'DD/MM/YYYY')) " +
                        " and trunc(procpasodet.fecha) <= trunc(to_date(:FechaFin,'DD/MM/YYYY')) ";
                    paramFiltroBono.Add("FechaIni", fecIni.ToString("dd/MM/yyyy"));
                    paramFiltroBono.Add("FechaFin", fecFin.ToString("dd/MM/yyyy"));
                }
                // This path always keeps bonos whose current process step state is 21.
                strWhereBono += "and procxPrestacion.codestadopaso = 21 ";
            }


            // Rows are sorted by person, then by the date of the process row.
            string strOrderBono = " order by persona.codpersonas , procxPrestacion.fecha ";

            // The result columns map onto `BonosFiltroItem` by name. The `persona` subquery keeps
            // a person's APR or PRE rows when any exist, and all of that person's rows otherwise.
            // The `bonodoc` subquery groups document data per prestación for state 'P' and keeps
            // only row number 1. `TieneRol` takes the role flag for action CD. For DCD it takes
            // the doctor flag when the conductor is process 9's DCD conductor, and the role flag
            // otherwise. Every other action gets 1. `DISTINCT` collapses rows duplicated by the
            // outer joins.
            string strSelectBono = @"select distinct prest.ADMINISTRANTE, prest.BA1, prest.BA2, prest.BA3, prest.BA4, prest.BA5,
prest.BA6, prest.BA7, prest.BA8, prest.BA9, prest.BCAUSALBA, prest.BCODMAT,
prest.BD1, prest.BD10, prest.BD2, prest.BD3, prest.BD4, prest.BD5, prest.BD6,
prest.BD7, prest.BD8, prest.BD9, prest.BENTESALUD, prest.BFECHAINVAL,
prest.BFECHAULTAPOR, prest.BFECHAVEREDIC, prest.BFORMAPAGO, prest.BFUNCIONAT,
prest.BHORAAT, prest.BMOTIVOCONSULTA, prest.BNUMAT, prest.BNUMCAL, prest.BOBSERVACIONATEN,
prest.BOBSERVVERMED, prest.BPBA, prest.CODACTIVIDAD, prest.CODAGRUPACIONCAU,
prest.CODAREAEMPRESAPAPA, prest.CODCAUSAL, prest.CODCAUSALEDICION, prest.CODCAUSALIDA,
prest.CODCLASEPRESTACION, prest.CODCLASECONTRATO, prest.CODCONDUCTOR,
prest.CODCONDUCTORINICIAL, prest.CODCONDUCTORUTILIZADO, prest.CODCONVENIO,
prest.CODCRITERIODIAGNOSTICO, prest.CODDIAGNOSTICO, prest.CODEMPLEADO, prest.CODEPS,
prest.CODEPSCOTIZA, prest.CODESGUCASADIAGNOSTICA, prest.CODESTADOASIGNADO,
prest.CODESTADOBONO, prest.CODESTADOPASO, prest.CODINTERCONSULTA, prest.CODLOGRO,
prest.CODMEDICOASESOR, prest.CODMEDICOCERRADOR, prest.CODMEDICOCOMITE,
prest.CODMEDICOUCI, prest.CODMEDICOUMC, prest.CODMOTCALIFIJUNTA, prest.CODMOTCIERREPRECLI,
prest.CODMOTCIERREPRORRO, prest.CODMOTORASIGNAUCI, prest.CODNOMINA, prest.CODNOVEDAD,
prest.CODPAGADEPENDIENTES, prest.CODPERSONA, prest.CODPRESTACION, prest.CODPRESTACIONANTERIOR,
prest.CODPRESTAMO, prest.CODQUINIENTO1, prest.CODQUINIENTO2, prest.CODQUINIENTO3,
prest.CODQUINIENTO4, prest.CODQUINIENTO5, prest.CODQUINIENTO5ACOMELCOM, prest.CODREGIONAL,
prest.CODREGIONALCOTIZA, prest.CODREGIONALPENSION, prest.CODTIPODOCENPRE, prest.CODTIPODOCIDENTIPAPE,
prest.CODTIPODOCUMENTO, prest.CODTIPODOCUMENTOPRE, prest.CODTIPOGEN, prest.CODTIPOPENSION,
prest.CODTIPOPRESTACION, prest.CODTIPOTRAMITE, prest.CODTIPOVIN, prest.COMENTARIOCERRADOR,
prest.CONVENIOEPS, prest.CONVPAGORECPAPA, prest.DESPACHADOPORPAPA, prest.DEVOLUCCOTIZACION,
prest.DEVOLUCINTERESES, prest.ENVIADOAUCIBPM, prest.ENVIOIBPMPAPA, prest.EPSAP, prest.ESPECIALIDAD,
prest.FECHAAMPLIACION, prest.FECHAAPERTURA, prest.FECHACAAT, prest.FECHACIERREENF,
prest.FECHACIERREPRECLI, prest.FECHACIERREPRORRO, prest.FECHADIAGNOSTICO, prest.FECHADIAGNOSTICOPAPA,
prest.FECHAESTUDIO, prest.FECHAHORAINICIOATEN, prest.FECHAINCAPACIDAD, prest.FECHAINCTERMAN,
prest.FECHAINGRESOUCI, prest.FECHAINSERCIONLABO, prest.FECHAPOSITUAM, prest.FECHAPROTOCOLIZADA,
prest.FECHAPROXCONTROLPHT, prest.FECHAPROXCONTROLREE, prest.FECHARECONLOGRO,
prest.FECHARECONOCIM, prest.FECHARECONOCIMPAPA, prest.FECHAREGISTROPAPA, prest.FECHASALMEDPAPA,
prest.FECHASOLICITUD, prest.FECHAVENCIMVALORACION, prest.FORMACALIFORIGEN, prest.FORMACALIFSOLIC,
prest.INCAPACIDADTEMPORAL, prest.IPSAPAZ, prest.IPSAP, prest.LATERALIDAD,
prest.MEDICOAFTRABAJ, prest.MEDICOASESORPAPA, prest.MEDICOPERITO, prest.MOTIVOREPROCESO1,
prest.MOTIVOREPROCESO2, prest.MOTIVOREPROCESO3, prest.MOTIVOSOLICAMBIOCONT,
prest.MOTIVOVALPENSIONPAPA, prest.MSJERRORPAPA, prest.NROFMULA, prest.NUMEROFORMAMEDLOG,
prest.NUMEROSOLICITUD, prest.NUMPROCESOANTERIOR, prest.NUMPROCESOEPSAP, prest.NUMPROCESOINTER,
prest.NUMPROCESOPAPA, prest.NUMSATEPSIP, prest.OCUPEMPPAPA, prest.OCUPOFIPAPA,
prest.ORIGENINCAPACIDAD, prest.PORCENTAJEFINALPAPA, prest.PORCENTAJEINVAL, prest.POSIBLEORIGEN,
prest.PP_NUDSM_INCLUIDOSCCF, prest.PRIORIDAD, prest.PUNTOSPAPA, prest.QUINIENTO1, prest.RECONOCIMIENTOSUB,
prest.REINTEGRAPPENDPAPA, prest.SWAUXILIAR, prest.SWBANDERA, prest.SWBONOANESTESICO,
prest.SWBONORTVISA, prest.SWBONORTVPOSA, prest.SWCOMENTARIO, prest.SWECG, prest.SWEXAMENLABOR,
prest.SWEXAMENMEDIC, prest.SWEXAMENRADIO, prest.SWFISIOTERAPIA, prest.SWFORMDEVUELTA, prest.SWIMPLEMENTOS,
prest.SWINCAPACCONT, prest.SWINDICAMNIOTICO, prest.SWJUSTIF, prest.SWTIPOINCAPACIDAD, prest.SWTIPORTAURTICULAR,
prest.SWTONOMETRIA, prest.TELEFONODOCS, prest.TELSEGPAPATIENTRUNC, prest.TERAPIAOCUPACIONAL, prest.TIPOCONSULTAURG,
prest.TIPODEMANDA, prest.TIPODICTAMEN, prest.TIPODOCFUERZAMAY_NUMIDENACEPTPAPA, prest.TIPOURGENCIASOLIC, prest.TIPOVALPAPA,
prest.TRANSCRIPCIONPAPA, prest.TRANSCRIPCIONPAPACOMFUNTRUNC, prest.USUARECEPTOR, prest.VALOR
, persona.IDENTIFICACION IdentEmpleado, persona.NOMBRE_AFILIADO_COMPLETO NombreEmpleado, persona.FECHANACIM FecNacEmpleado,
paccion.Descripcion DescTitulo,pestadorol.Abreviatura as EstadoProcesoEnRol,
     CASE WHEN paccion.ABREVIATURA = 'CD' THEN  ESUSUARIO.ESROL
            WHEN paccion.ABREVIATURA = 'DCD' THEN
                (case when paccion.CODCONDUCTOR = 
             (Select CODCONDUCTOR from ProcesoAccionMaestro_MPE paccionEspecifica 
                whERE ABREVIATURA = 'DCD' and paccionEspecifica.CODPROCESO = 9) THEN ESUSUARIO.ESMEDICO else ESUSUARIO.ESROL end)
            ELSE 1 END TieneRol,
            prestCau.HCLINICA HCLINICA, bonodoc.ESVALIDO,bonodoc.MOTIVOINCAPAC
            from ProcesoEstadoBonoMPE pestadorol inner join prestacion_mpe prest on prest.CODESTADOBONO  = pestadorol.CODPRESTACION 
         inner join ProcesoPrestacionBono_Mpe procxPrestacion on procxPrestacion.CODPRESTACION = prest.CODPRESTACION
        inner join ( 
 select * from personaunificada_mpa where (condicion = 'APR' or condicion = 'PRE')
    UNION all 
    select * from personaunificada_mpa where codpersonas not in ( 
    select codpersonas from personaunificada_mpa where condicion = 'APR' or condicion = 'PRE' 
      ) 
  ) persona on persona.codpersonas = prest.codpersona
        left outer join bonoasignaciondet_mpe Asignacion on  prest.codprestacion  = Asignacion.codprestacion 
        left outer join ( select distinct bonodoc.codprestacion, max(bonodoc.ESVALIDO) ESVALIDO, pestadobono.abreviatura, 
      max(bonodoc.FECHA) FECHA, max(criteriodoc.fase) fase, 
      criteriodoc.codtipodocumentopre, prestCau.MOTIVOINCAPAC, 
             (row_number()  over (PARTITION by bonodoc.codprestacion   order by pestadobono.abreviatura )) rn
             from ProcesoEstadoBonoMPE pestadobono 
             left outer join BonoDocumento_Mpe bonodoc on bonodoc.codprestacion = pestadobono.codprestacion
                                          and bonodoc.CODTIPODOCUMENTOPRE = pestadobono.CODTIPODOCUMENTOPRE
     left outer join CriterioDocBono_MPE criteriodoc on criteriodoc.CODTDOCXBONO = bonodoc.CODTDOCXBONO
     and criteriodoc.CODCRITERIODOCUMENTO = bonodoc.CODCRITERIODOCUMENTO
     left outer join PrestacionCausa_MPE  prestCau on prestCau.CODPRESTACION = bonodoc.CODPRESTACION 
     where pestadobono.ABREVIATURA = 'P'
     group by bonodoc.codprestacion, pestadobono.abreviatura, criteriodoc.codtipodocumentopre, 
     prestCau.MOTIVOINCAPAC ) bonodoc on bonodoc.CODPRESTACION = prest.CODPRESTACION and  bonodoc.rn = 1
        left outer join (select area.codareaempresa, area.NOMBRE from empleado_mpp emp 
        inner join areaempresa_mpp area on area.codareaempresa = emp.codareaempresa  and area.codempresa = emp.codempresa 
            and area.codsucursal  = emp.codsucursal) areaEmp on areaEmp.codareaempresa = prest.codareaempresapapa
        inner join ProcesoPrestacionPasoDet_MPE procPasoDet
            on procPasoDet.CODPRESTACION = procxPrestacion.CODPRESTACION and procPasoDet.CODCONDUCTORINICIAL = procxPrestacion.CODCONDUCTORUTILIZADO
            and procPasoDet.CODESTADOPASO = procxPrestacion.CODESTADOPASO 
          inner join ProcesoAccionMaestro_MPE paccion on paccion.CODCONDUCTOR = procPasoDet.CODCONDUCTORUTILIZADO
            left outer join ProcesoGrupoMaestro_MPE pgroup on pgroup.CODCONDUCTOR = procPasoDet.CODCONDUCTORINICIAL
        left outer join
        (Select
           CASE when rol.ROL is null then 0 else 1 end ESROL,
            CASE when medico.USUARIOMEDICOUCI is null then 0 else 1 end ESMEDICO,
            CODREGIONAL 
            from USUARIO_MH usu 
          left outer join ROLUSUARIO_MH rol on rol.USUARIO = usu.USUARIO and rol.ROL in ('5', '6') and rol.CODACTIVIDAD = 25
          left outer join MEDICOUCI_MPA medico on medico.USUARIOMEDICOUCI = usu.USUARIO
            where usu.USUARIO = :Usuario) esUsuario  on esUsuario.ESMEDICO = 1 or esUsuario.ESROL = 1
        left outer join ciudadempleado_mpa ciudadEmp on prest.codciudadtrabaj = ciudadEmp.codciudad
        left outer join TIPO_MPP pFondo on pFondo.codtipo = prest.tipofondopape
        left outer join CausasCuentasMedicas_MPA prestCau on prestCau.CODCAUSAL = prest.CODQUINIENTO1
  left outer join ProcesoPrestacionxMaestro_MPE prestaObs on prestaObs.CODPRESTACION = prest.CODPRESTACION
        left outer join Parametros_MPG parametro on parametro.ID = 14 ";

            // The statement is the fixed SELECT followed by the WHERE clause built above and the
            // ORDER BY. Every filter value travels as a bind parameter.
            var bonos = await _contexto.Database.GetDbConnection().QueryAsync<BonosFiltroItem>(strSelectBono + strWhereBono + strOrderBono, paramFiltroBono);
            return bonos.ToList();
        }



        /// <summary>
        /// Returns true when the user holds the given role. This query uses the separate
        /// `_ahContexto` context rather than `_contexto`.
        /// </summary>
        public async Task<bool> ValidarUsuarioRolxPrestacionEstado(string rolUsuario, string usuarioAsignado)
        {
           return await _ahContexto.RolUsuario_MH.AnyAsync(x => x.ROL == rolUsuario
              && x.USUARIO == usuarioAsignado);
        }

        /// <summary>
        /// Actualiza el usuario asignado
        /// </summary>
        /// <param name="codPrestacion">Prestacion</param>
        /// <param name="codBonoAsignacion">Codigo Bono Asignacion</param>
        /// <param name="usuarioAsignado">Usuario Asignado</param>
        /// <returns>Task</returns>
        public async Task ActualizarUsuarioAsignadoBono(decimal codPrestacion, int codBonoAsignacion, string usuarioAsignado) 
        {
            // The existence check comes first so that a missing assignment raises an
            // `ApplicationException` with a message, before the load below would return null.
            bool existeData = await ExisteAsignacionBono(codPrestacion, codBonoAsignacion);

            if (!existeData)
                throw new ApplicationException(string.Format("No se encuentra asignación registrada"));

            // Loading the assignment also clears its coordinator distribution field (see
            // `ObtenerActualAsignacionBono`), so that change is saved along with the new user.
            var asignacion = await ObtenerActualAsignacionBono(codPrestacion, codBonoAsignacion);
            asignacion.USUARIO = usuarioAsignado;
            asignacion.FECHA = DateTime.Now;
            // `USUARIO` is the user who receives the assignment, and `USUARIOASIGNA` is the acting
            // user who made it.
            asignacion.USUARIOASIGNA = Motor.Usuario;

            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Indica si existe la asignación de un bono
        /// </summary>
        /// <param name="codPrestacion">Prestacion</param>
        /// <param name="codBonoAsignacion">Codigo Bono Asignacion</param>
        /// <returns>Boleano</returns>
        private async Task<bool> ExisteAsignacionBono(decimal codPrestacion, int codBonoAsignacion) 
        {
            // Matches on both the prestación and the assignment code.
            return await _contexto.BonoAsignacionDet_MPE.AnyAsync(x => x.CODPRESTACION == codPrestacion
              && x.CODBONOASIGNACION == codBonoAsignacion);
        }

        /// <summary>
        /// Obtiene la asignacion actual de un bono
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codBonoAsignacion"></param>
        /// <returns></returns>
        private async Task<BonoAsignacionDet_MPE> ObtenerActualAsignacionBono(decimal codPrestacion, int codBonoAsignacion)
        {
            // Returns null when nothing matches, in which case the next line throws.
            // `ActualizarUsuarioAsignadoBono` checks existence before calling this.
            var asignacion = await _contexto.BonoAsignacionDet_MPE.FirstOrDefaultAsync(p => p.CODPRESTACION == codPrestacion
                    && p.CODBONOASIGNACION == codBonoAsignacion);
            asignacion.BONOESTUDIADORCOORDADIF = null; // cuando se reasigna, toca limpiar esta variable, por que se maneja por distribución
            return asignacion;
        }

        /// <summary>
        /// Reads every act-flow row through a short-lived context built from the given connection
        /// string and `Motor.Settings`, instead of through `_contexto`.
        /// </summary>
        public List<BonoActoFlujo_MPE> SeleccionarBonoActoFlujoLista(string cadenaConexion)
        {
            // The `using` block disposes the context on return. `ToList` materializes the rows
            // first, so the returned list does not depend on the disposed context.
            using (var _Conext = new PEParticularContexto(cadenaConexion,Motor.Settings))
            {
                return _Conext.BonoActoFlujo_MPE.ToList(); ;
            }
        }

        /// <summary>
        /// Obtiene el BonoAsignacionDet
        /// </summary>
        /// <param name="codPrestacion">Prestación</param>
        /// <param name="codBonoAsignacion">Codigo</param>
        /// <returns>BonoAsignacionDet</returns>
        public FendaNo.Modelo.PE.BonoAsignacionDet_MPE SeleccionarBonoAsignacionDet(decimal codPrestacion, decimal codBonoAsignacion)
        {
            // Returns null when no assignment matches. The entity stays tracked by `_contexto`, so
            // edits to it are saved by the next `SaveChanges` on that context.
            return _contexto.BonoAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                    && x.CODBONOASIGNACION == codBonoAsignacion);
        }
    }
}
