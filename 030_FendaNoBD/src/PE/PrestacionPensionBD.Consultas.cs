/*
 * Reads and updates pension claims through Entity Framework Core: the claim and its workflow
 * steps, observations, documents, beneficiaries, fund histories, administrative acts and
 * payroll-reversal requests. Most reads go through the PEContexto and PensionadoContexto taken
 * from the Motor given to the constructor. Messages and act lists instead open a
 * PEParticularContexto on a connection string the caller passes, and dispose it before returning.
 * Workflow moves and act management run several SaveChanges calls inside one database transaction,
 * so the writes of one move commit or roll back together. New keys in the step, observation,
 * act-detail and reversal tables are the table's current maximum plus one, read just before the
 * insert.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// The constructor and the members of PrestacionPensionBD that the kept PrestacionPensionPrc calls, over the kept model
    /// (PEContexto, PensionadoContexto and the client's PEParticularContexto). PrestacionPensionBD.cs, .2, .4, .5 and .6 are
    /// of another version (PrestacionPension_PE with ProcesoPrestacion/ProcesoPasoPrestacion_MPE navigations,
    /// ObservacionPension_MPE, FondoPensional_MPE, ResponsablePrestacion_MPE, another PensionBeneficiario_L and
    /// PensionRespuestaVM) and stay out of the build; each member here follows the logic of its namesake there. .ReversoNomina, .Detalles and
    /// .Seguimiento build as they are.
    /// </summary>
    public partial class PrestacionPensionBD : BaseBD
    {
        /// <summary>
        /// Shared PEContexto from the Motor. Every query and write here that is not on a client
        /// connection goes through it, and MoverProcesoPension and InsertarGestionPensionActo open
        /// their transactions on it. This class does not dispose it.
        /// </summary>
        private readonly PEContexto _contexto;
        /// <summary>
        /// Used only by ObtenerDatosPensionReconocida, which reads Pension_MPP from the pensioners'
        /// context rather than from PEContexto.
        /// </summary>
        private readonly PensionadoContexto _pensionadoContexto;

        /// <summary>
        /// Binds both contexts once from the Motor, so every call on one instance shares the same
        /// tracked entities and change tracker.
        /// </summary>
        public PrestacionPensionBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
            _pensionadoContexto = motor.PensionadoContexto;
        }

        #region Prestación y proceso
        public async Task<Prestacion_MPE> SeleccionarPrestacion(decimal codPrestacion)
        {
            // SingleOrDefaultAsync returns null when no row matches and throws when more than one
            // row has this CODPRESTACION, so a duplicate key surfaces as an exception instead of
            // an arbitrary pick.
            return await _contexto.Prestacion_MPE
                .SingleOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        public async Task<PrestacionPension_MPE> SeleccionarPrestacionPension(decimal codPrestacion)
        {
            // Same single-row rule as SeleccionarPrestacion, over the pension table: null when
            // absent, exception on duplicates.
            return await _contexto.PrestacionPension_MPE
                .SingleOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        public async Task<List<ProcesoPrestacionPension_MPE>> SeleccionarProcesoPaso(decimal codPrestacion)
        {
            // Returns all step rows of the claim in whatever order the database gives them;
            // SeleccionarProcesoPrestacion returns the same rows ordered.
            return await _contexto.ProcesoPrestacionPension_MPE
                .Where(x => x.CODPRESTACION == codPrestacion)
                .ToListAsync();
        }

        public async Task<List<ProcesoPrestacionPension_MPE>> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            // Orders the rows by step-row key ascending. Rows added by CrearNuevoProcesoPrestacion
            // get increasing keys, so for them this is the order in which the steps were opened.
            return await _contexto.ProcesoPrestacionPension_MPE
                .Where(x => x.CODPRESTACION == codPrestacion)
                .OrderBy(x => x.CODPROCESOPRESTACIONPENSION)
                .ToListAsync();
        }

        /// <summary>
        /// Closes the current step with codEstadoPasoActual, sets the claim in the new state, opens the new step and records
        /// the observation (when there is one).
        /// </summary>
        public async Task MoverProcesoPension(decimal codPrestacion, decimal codProcesoPrestacionActual, decimal codEstadoPasoActual,
            decimal codProcesoPasoNuevo, decimal codPrestacionEstadoNuevo, string obs)
        {
            // Each helper below calls SaveChangesAsync on its own. The surrounding transaction
            // makes the four writes final only at CommitAsync. If any step throws, disposing the
            // uncommitted transaction rolls back the earlier writes.
            await using var transaccion = await _contexto.Database.BeginTransactionAsync();
            // The helpers skip a missing claim or step row without error, so the move still
            // inserts the new step and the observation.
            await ActualizarPension(codPrestacion, codPrestacionEstadoNuevo);
            await ActualizarProcesoPrestacion(codProcesoPrestacionActual, codEstadoPasoActual);
            // The new step carries the new claim state and opens with step state 1.
            await CrearNuevoProcesoPrestacion(codPrestacion, codProcesoPasoNuevo, codPrestacionEstadoNuevo);
            await AgregarObservacion(codPrestacion, obs);
            await transaccion.CommitAsync();
        }

        /// <summary>
        /// Closes the row codProcesoPrestacion with the step state of procesoPrestacion, whose other fields shape the new row,
        /// and sets the claim in the pension's state; all in one transaction.
        /// </summary>
        public async Task MoverProcesoPension(PrestacionPension_MPE pension, decimal codProcesoPrestacion, ProcesoPrestacionPension_MPE procesoPrestacion, string obs)
        {
            // Runs the same four writes in one transaction as the other overload. The claim's new
            // state comes from pension.CODESTADOPRESTACIONPENSION, while the closing step state,
            // the new step and the new row's claim state all come from procesoPrestacion. The two
            // objects are not checked against each other.
            await using var transaccion = await _contexto.Database.BeginTransactionAsync();
            await ActualizarPension(pension.CODPRESTACION, pension.CODESTADOPRESTACIONPENSION);
            await ActualizarProcesoPrestacion(codProcesoPrestacion, procesoPrestacion.CODESTADOPASO);
            await CrearNuevoProcesoPrestacion(pension.CODPRESTACION, procesoPrestacion.CODPROCESOPASOPENSION, procesoPrestacion.CODESTADOPRESTACIONPENSION);
            await AgregarObservacion(pension.CODPRESTACION, obs);
            await transaccion.CommitAsync();
        }

        private async Task ActualizarPension(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            // Looks the claim up by CODPRESTACION. When no claim exists, the state change is
            // skipped without error.
            var pension = await _contexto.PrestacionPension_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            if (pension is not null)
            {
                pension.CODESTADOPRESTACIONPENSION = codEstadoPrestacion;
                // Saves inside the caller's transaction, so the change becomes permanent only when
                // the caller commits.
                await _contexto.SaveChangesAsync();
            }
        }

        private async Task ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            // A codProcesoPrestacion that matches no row leaves every step untouched and raises no
            // error.
            var procesoPrestacion = await _contexto.ProcesoPrestacionPension_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacion);
            if (procesoPrestacion is not null)
            {
                procesoPrestacion.CODESTADOPASO = codEstadoPaso;
                // Stamps the modification time and Motor.Usuario on the closed step; the creation
                // fields FECHA and USUARIO keep their values.
                procesoPrestacion.FECHAMODIFICACION = DateTime.Now;
                procesoPrestacion.USUARIOMODIFICACION = Motor.Usuario;
                await _contexto.SaveChangesAsync();
            }
        }

        private async Task CrearNuevoProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // Starts at 0 when the table is empty, so the first row gets key 1; otherwise it takes
            // the highest existing key, and a max of 57 gives the new row 58. AnyAsync runs first
            // because MaxAsync over an empty non-nullable sequence throws.
            decimal codProcesoPrestacion = 0;
            if (await _contexto.ProcesoPrestacionPension_MPE.AnyAsync())
                codProcesoPrestacion = await _contexto.ProcesoPrestacionPension_MPE.MaxAsync(x => x.CODPROCESOPRESTACIONPENSION);
            // CODESTADOPASO 1 marks the freshly opened step; ActualizarProcesoPrestacion
            // overwrites it when the step is closed.
            await _contexto.ProcesoPrestacionPension_MPE.AddAsync(new ProcesoPrestacionPension_MPE()
            {
                CODPROCESOPRESTACIONPENSION = codProcesoPrestacion + 1,
                CODPRESTACION = codPrestacion,
                CODPROCESOPASOPENSION = codProcesoPaso,
                CODESTADOPASO = 1M,
                CODESTADOPRESTACIONPENSION = codEstadoPrestacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            });
            // Saved at once, because the max-plus-one query runs against the database and only
            // sees rows that have already been saved.
            await _contexto.SaveChangesAsync();
        }

        private async Task AgregarObservacion(decimal codPrestacion, string obs)
        {
            // Null, empty or whitespace-only text adds nothing and returns before any query.
            if (string.IsNullOrWhiteSpace(obs)) return;

            // Uses the same max-plus-one scheme as the step rows: the first observation gets 1,
            // otherwise the highest CODPRESTACIONOBS plus one.
            decimal cod = 0;
            if (await _contexto.PrestacionObs_MPE.AnyAsync())
                cod = await _contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);
            await _contexto.PrestacionObs_MPE.AddAsync(new PrestacionObs_MPE()
            {
                CODPRESTACIONOBS = cod + 1,
                CODPRESTACION = codPrestacion,
                OBSERVACION = obs,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            });
            await _contexto.SaveChangesAsync();
        }

        public async Task<string> SelecionarUsuarioAsignado(decimal codPrestacion)
        {
            // Returns null both when the claim does not exist and when it has no assigned user.
            var pension = await _contexto.PrestacionPension_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            return pension?.USUARIOASIGNADO;
        }

        public TipoTramitePension_MPE SeleccionarTipoTramite(decimal codTipoTramitePension)
        {
            // Synchronous lookup; returns null when the procedure type code is unknown.
            return _contexto.TipoTramitePension_MPE.FirstOrDefault(x => x.CODTIPOTRAMITEPENSION == codTipoTramitePension);
        }

        /// <summary>
        /// Fund affiliation date of the link, the latest when there are several; null when none matches.
        /// </summary>
        public async Task<DateTime?> FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            // Counts only rows for this entity, this employee and this numVinculacion.
            return await _contexto.AfiliacionFondo_MFM
                .Where(x => x.CODENTIDAD == codEntidad && x.CODEMPLEADO == codEmpleado && x.NUMVINCULACION == numVinculacion)
                .OrderByDescending(x => x.FECHAAFILIACION)
                .Select(x => (DateTime?)x.FECHAAFILIACION)
                .FirstOrDefaultAsync();
        }

        public string SeleccionarMensaje(string cadenaConexionParticular, string codMensaje)
        {
            // Creates a fresh context on the caller's connection string with Motor.Settings and
            // disposes it when the method returns.
            using (PEParticularContexto contextoParticular = new PEParticularContexto(cadenaConexionParticular, Motor.Settings))
            {
                var mensaje = contextoParticular.Mensaje_MPE.Where(x => x.CODMENSAJE == codMensaje).FirstOrDefault();
                // When the code has no row or its MENSAJE is null, returns "Configurar mensaje "
                // plus the code, so code M1 gives "Configurar mensaje M1". Callers therefore
                // always receive a non-null string.
                return mensaje?.MENSAJE ?? "Configurar mensaje " + codMensaje;
            }
        }
        #endregion

        #region Documentos, beneficiarios e historias
        public PrestacionDocPension_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Returns the first document of that type for the claim, or null. With no ordering,
            // which row comes back is not fixed when several share the pair.
            return _contexto.PrestacionDocPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
        }

        /// <summary>
        /// The observations of the claim's document type, newest first (an empty list when it has none).
        /// </summary>
        public async Task<PensionDocumentoObservacion> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Only CODENTIDAD is taken from the claim. A missing claim gives CodEntidad 0, but the
            // observations are still read.
            var prestacion = await _contexto.Prestacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            return new PensionDocumentoObservacion()
            {
                CodPrestacion = codPrestacion,
                CodTipoDocumento = codTipoDocumento,
                CodEntidad = prestacion?.CODENTIDAD ?? 0,
                Observaciones = await _contexto.PrestacionDocObs_MPE
                    .Where(o => o.CODPRESTACION == codPrestacion && o.CODTIPODOCUMENTOPRE == codTipoDocumento)
                    .OrderByDescending(o => o.CODPRESTACIONDOCOBS)
                    .Select(o => new ObservacionDocumento()
                    {
                        CodPrestacionDocObs = o.CODPRESTACIONDOCOBS,
                        CodPrestacion = o.CODPRESTACION,
                        CodTipoDocumento = o.CODTIPODOCUMENTOPRE,
                        Observacion = o.OBSERVACIONES,
                        Fecha = o.FECHA,
                        Usuario = o.USUARIO
                    }).ToListAsync()
            };
        }

        public async Task<List<PensionBeneficiario_L>> CargarBeneficiarios(decimal codPrestacion)
        {
            // Projects inside the query, so only the listed columns are read; no ordering is
            // applied.
            return await _contexto.PensionBeneficiario_MPE
                .Where(x => x.CODPRESTACION == codPrestacion)
                .Select(x => new PensionBeneficiario_L
                {
                    CodPensionBeneficiario = x.CODPENSIONBENEFICIARIO,
                    NumDocumento = x.NUMDOCUMENTO,
                    NombreCompleto = x.NOMBRECOMPLETO,
                    FechaNacimiento = x.FECHANACIMIENTO,
                    PorcentajePago = x.PORCENTAJEPAGO,
                    Edad = x.EDAD,
                    PorcentajeInvalidez = x.PORCENTAJEINVALIDEZ,
                    RpteNombreCompleto = x.RPTENOMBRECOMPLETO,
                    SUSPENDIDO = x.SUSPENDIDO
                }).ToListAsync();
        }

        /// <summary>
        /// The employee's consolidated salary history (the kept HistoriaSalConsolidada_MPP has no ESHISTORIAINICIAL column, by
        /// which the other version left the initial history rows out).
        /// </summary>
        public async Task<List<HistoriaSalConsolidada_MPP>> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            // Applies no ordering; rows come back in database order.
            return await _contexto.HistoriaSalConsolidada_MPP
                .Where(x => x.CODEMPLEADO == codEmpleado)
                .ToListAsync();
        }

        public async Task<List<EstadoHistoriaSal_MPP>> SeleccionarEstadoHistoriaSal()
        {
            // Returns the whole state catalogue, unfiltered.
            return await _contexto.EstadoHistoriaSal_MPP.ToListAsync();
        }

        /// <summary>
        /// The private-fund periods of the claim ending after fechaDesde (all of them without it), with the fund name.
        /// </summary>
        public async Task<List<HistoriaFondoPrivado_M>> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            // Inner join: a period whose CODFONDOPRIVADO has no row in FondoPrivado_MPE is left
            // out. The date test is strict, so a period whose FECHAFIN equals fechaDesde is
            // excluded.
            return await (from pf in _contexto.PensionFondoPrivado_MPE
                          join f in _contexto.FondoPrivado_MPE on pf.CODFONDOPRIVADO equals f.CODFONDOPRIVADO
                          where pf.CODPRESTACION == codPrestacion && (fechaDesde.HasValue == false || fechaDesde < pf.FECHAFIN)
                          select new HistoriaFondoPrivado_M()
                          {
                              CodPensionFondoPrivado = pf.CODPENSIONFONDOPRIVADO,
                              CodPrestacion = pf.CODPRESTACION,
                              CodFondoPrivado = pf.CODFONDOPRIVADO,
                              FechaIni = pf.FECHAINI,
                              FechaFin = pf.FECHAFIN,
                              Dias = pf.DIAS,
                              FondoPrivado = f.FONDOPRIVADO,
                              Salario = pf.SALARIO,
                              DiasDivididos = pf.DIASDIVIDIDOS,
                          }).ToListAsync();
        }

        public async Task<PensionSustitucion_MPE> SeleccionarPensionSustitucion(decimal codPrestacion)
        {
            // Returns the first substitution row of the claim or null; no ordering is applied.
            return await _contexto.PensionSustitucion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        public async Task<PensionMesada_MPE> SeleccionarPensionMesadaHerederos(decimal codPrestacion)
        {
            // Returns the first PensionMesada_MPE row of the claim, or null.
            return await _contexto.PensionMesada_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// The funds that share the pension of the claim (CUOTASPARTESPENSION_TPE), with the fund name and the support file.
        /// </summary>
        public async Task<List<CuotasPartes_M>> ObtenerListaFondosCuotaparte(decimal codPrestacion)
        {
            // The into/DefaultIfEmpty pair is a left join, so a share whose CODFONDO matches no
            // private fund is still returned, with FONDO null.
            return await (from c in _contexto.CuotasPartesPension_MPE
                          join f in _contexto.FondoPrivado_MPE on c.CODFONDO equals f.CODFONDOPRIVADO into fs
                          from f in fs.DefaultIfEmpty()
                          where c.CODPRESTACION == codPrestacion
                          select new CuotasPartes_M
                          {
                              CODFONDO = c.CODFONDO,
                              FONDO = f.FONDOPRIVADO,
                              SOPORTENOMBRE = c.SOPORTENOMBRE,
                              SOPORTENOMBREORIGINAL = c.SOPORTENOMBREORIGINAL,
                              SOPORTERUTA = c.SOPORTERUTA
                          }).ToListAsync();
        }

        public async Task<PensionSilencioAdmin_MPE> ObtenerSilencioAdmonCuotaparte(decimal codPrestacion)
        {
            // Returns the first administrative-silence row of the claim, or null.
            return await _contexto.PensionSilencioAdmin_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
        }

        /// <summary>
        /// The claim's answer when it has one; null otherwise.
        /// </summary>
        public async Task<PensionRespuestaVM> SeleccionarRespuestaPension(decimal codPrestacion)
        {
            // Wraps the row in the view model only when it is found, so callers test for null
            // rather than for an empty model.
            var respuesta = await _contexto.PensionRespuesta_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
            if (respuesta is null) return null;
            return new PensionRespuestaVM { PensionRespuesta = respuesta };
        }

        /// <summary>
        /// The recognised pension (PENSION_TPP) with that identifier; null if none.
        /// </summary>
        public async Task<PensionReconocidaPensionado> ObtenerDatosPensionReconocida(decimal identificador)
        {
            // Goes through _pensionadoContexto and reads only the projected columns; IDENTIFICADOR
            // comes back as IdentificadorRef.
            return await _pensionadoContexto.Pension_MPP
                .Where(x => x.IDENTIFICADOR == identificador)
                .Select(x => new PensionReconocidaPensionado
                {
                    NumeroResolucion = x.NUMERORESOLUCION,
                    FechaActo = x.FECHARESOLUCION,
                    FechaStatus = x.FECHASTATUS,
                    ValorStatus = x.MESADAFECHASTATUS,
                    FechaEfectividad = x.FECHAEFECTIVA,
                    ValorEfectividad = x.MESADAFECHAEFECTIVA,
                    IdentificadorRef = x.IDENTIFICADOR,
                    CodPension = x.CODPENSION
                }).FirstOrDefaultAsync();
        }
        #endregion

        #region Actos
        /// <summary>
        /// The acts of the claim, newest first, each with its notice and its appeal; read on the client's connection.
        /// </summary>
        public List<PensionActo_M> SeleccionarPensionActoLista(decimal codPrestacion, string cadenaConexion)
        {
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // The three lists are materialised with ToList while the context is still open.
                // The pairing below then runs in memory, and only after that is the context
                // disposed.
                var actos = contexto.PensionActo_MPE.Where(x => x.CODPRESTACION == codPrestacion)
                    .OrderByDescending(x => x.CODPENSIONACTO).ToList();
                // Collects the keys of this claim's acts. With no acts the list is empty, the IN
                // filter below matches nothing and the result is an empty list.
                var codActos = actos.Select(x => x.CODPENSIONACTO).ToList();
                // Notifications are fetched by claim; each act later takes the first one that
                // carries its key.
                var notificaciones = contexto.ActoNotifPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
                // Contains on a local list becomes a SQL IN over the act keys.
                var recursos = contexto.PensionRecurso_MPE.Where(x => codActos.Contains(x.CODPENSIONACTO)).ToList();

                // Keeps the newest-first order of the acts. When an act has several notifications
                // or appeals, only the first in list order is attached, and null when it has none.
                return actos.Select(acto => new PensionActo_M
                {
                    PensionActo = acto,
                    ActoNotificacion = notificaciones.FirstOrDefault(x => x.CODPENSIONACTO == acto.CODPENSIONACTO),
                    PensionRecurso = recursos.FirstOrDefault(x => x.CODPENSIONACTO == acto.CODPENSIONACTO)
                }).ToList();
            }
        }

        public List<PensionActoDet_M> SeleccionarPensionActoDetLista(decimal codActo, string cadenaConexion)
        {
            // Opens and disposes a client context around the overload that takes one; that
            // overload lets callers reuse a context they already hold.
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return SeleccionarPensionActoDetLista(codActo, contexto);
            }
        }

        /// <summary>
        /// The detail rows of the act with their flow step, in step order; the state text follows the row's ESTADO and
        /// the step's GALBEDEX/signature flags.
        /// </summary>
        public List<PensionActoDet_M> SeleccionarPensionActoDetLista(decimal codActo, PEParticularContexto contexto)
        {
            // Inner join: detail rows whose flow step is missing are dropped. Rows come back in
            // the flow's ORDENPASO order.
            var resultado = (from pad_ in contexto.PensionActoDet_MPE
                             join paf_ in contexto.PensionActoFlujo_MPE on pad_.CODPENSIONACTOFLUJO equals paf_.CODPENSIONACTOFLUJO
                             where pad_.CODPENSIONACTO == codActo
                             orderby paf_.ORDENPASO
                             select new PensionActoDet_M
                             {
                                 PensionActoDet = pad_,
                                 PensionActoFlujo = paf_,
                             }).ToList();
            foreach (var item in resultado)
            {
                // The conditions are checked top-down and the first that holds wins. ESTADO "A"
                // with PASOFOMAG "S" and PASOFIRMA "S" gives "Aceptado por GALBEDEX", because that
                // test comes before the signature one. "A" with PASOFOMAG "N" and PASOFIRMA "S"
                // gives "En proceso de firmas". "D" ignores both flags. "I" with a PASOFOMAG other
                // than "N" or "S", and any other state, give an empty string.
                item.Estado = item.PensionActoDet.ESTADO == "I" && item.PensionActoFlujo.PASOFOMAG == "N" ? "Iniciado" :
                            item.PensionActoDet.ESTADO == "I" && item.PensionActoFlujo.PASOFOMAG == "S" ? "Esperando respuesta del GALBEDEX" :
                            item.PensionActoDet.ESTADO == "D" ? "Devuelto" :
                        item.PensionActoDet.ESTADO == "A" && item.PensionActoFlujo.PASOFOMAG == "S" ? "Aceptado por GALBEDEX" :
                        item.PensionActoDet.ESTADO == "A" && item.PensionActoFlujo.PASOFIRMA == "S" ? "En proceso de firmas" :
                        item.PensionActoDet.ESTADO == "A" ? "Aceptado" : "";
            }
            return resultado;
        }

        public List<PensionActoFlujo_MPE> SeleccionarPensionActoFlujoLista(string cadenaConexion)
        {
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Returns every flow step, unordered, from the client's connection.
                return contexto.PensionActoFlujo_MPE.ToList();
            }
        }

        public PensionAsignacionDet_MPE SeleccionarPensionAsignacionDet(decimal codPrestacion, decimal codPensionAsignacion)
        {
            // Synchronous read on PEContexto; returns null when the claim has no detail for that
            // assignment.
            return _contexto.PensionAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONASIGNACION == codPensionAsignacion);
        }

        public PensionActo_MPE SeleccionarPensionActo(decimal codPensionActo)
        {
            // Reads PensionActo_MPE through PEContexto, whereas the act lists above read the
            // client's context.
            return _contexto.PensionActo_MPE.FirstOrDefault(x => x.CODPENSIONACTO == codPensionActo);
        }

        public async Task<PensionRecurso_MPE> SeleccionarPensionRecurso(decimal codRecurso)
        {
            // Returns null when the appeal key is unknown.
            return await _contexto.PensionRecurso_MPE.FirstOrDefaultAsync(x => x.CODPENSIONRECURSO == codRecurso);
        }

        /// <summary>
        /// Closes the current detail row of the act with the given state and observations and, when there is a next step,
        /// opens it (state "I", assigned to usuarioAsignado) and moves the act to it; all in one transaction.
        /// </summary>
        public void InsertarGestionPensionActo(PensionActoDet_MPE modelo, PensionActoFlujo_MPE pasoSiguiente, string usuarioAsignado)
        {
            // Synchronous transaction on PEContexto. Each SaveChanges below stays inside it until
            // Commit, and an exception before Commit rolls everything back when the using block
            // disposes it.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                // Only ESTADO and OBSERVACIONES are taken from modelo. When its CODPENSIONACTODET
                // matches no row, nothing is closed, but the next step is still opened.
                var pensionActo = _contexto.PensionActoDet_MPE.FirstOrDefault(x => x.CODPENSIONACTODET == modelo.CODPENSIONACTODET);
                if (pensionActo != null)
                {
                    pensionActo.ESTADO = modelo.ESTADO;
                    pensionActo.FECHA = DateTime.Now;
                    pensionActo.USUARIO = Motor.Usuario;
                    pensionActo.OBSERVACIONES = modelo.OBSERVACIONES;
                    _contexto.SaveChanges();
                }

                // A null next step means only the current row is closed, and the act keeps its
                // current flow step.
                if (pasoSiguiente != null)
                {
                    decimal codPensionActoDet = 0;
                    // Max-plus-one key, starting from 0 on an empty table so the first detail row
                    // gets 1.
                    if (_contexto.PensionActoDet_MPE.Any()) codPensionActoDet = _contexto.PensionActoDet_MPE.Max(x => x.CODPENSIONACTODET);

                    // The new row carries only the act, the step, state "I" and the assignee. Its
                    // FECHA, USUARIO and OBSERVACIONES are filled when this method later closes
                    // it.
                    _contexto.PensionActoDet_MPE.Add(new PensionActoDet_MPE()
                    {
                        CODPENSIONACTODET = codPensionActoDet + 1,
                        CODPENSIONACTO = modelo.CODPENSIONACTO,
                        CODPENSIONACTOFLUJO = pasoSiguiente.CODPENSIONACTOFLUJO,
                        ESTADO = "I",
                        USUARIOASIGNADO = usuarioAsignado
                    });
                    _contexto.SaveChanges();

                    // Points the act at the step just opened, so its CODPENSIONACTOFLUJO matches
                    // its open detail row. This is skipped when the act row is missing.
                    var actoPen = _contexto.PensionActo_MPE.FirstOrDefault(x => x.CODPENSIONACTO == modelo.CODPENSIONACTO);
                    if (actoPen != null)
                    {
                        actoPen.CODPENSIONACTOFLUJO = pasoSiguiente.CODPENSIONACTOFLUJO;
                        _contexto.SaveChanges();
                    }
                }

                transaccion.Commit();
            }
        }
        #endregion

        #region Reverso de nómina
        public async Task<List<PrestacionReverso_MPE>> SeleccionarPrestacionObservacion(decimal codPrestacion)
        {
            // Returns the reversal rows of the claim, latest FECHAREVERSION first.
            return await _contexto.PrestacionReverso_MPE
                .Where(x => x.CODPRESTACION == codPrestacion)
                .OrderByDescending(x => x.FECHAREVERSION).ToListAsync();
        }

        public async Task<ReversarNomina_MPP> ObtenerInfoRevesoNomina(decimal codReversoNomina)
        {
            // Returns null when the reversal code is unknown.
            return await _contexto.ReversarNomina_MPP.FirstOrDefaultAsync(x => x.CODREVERSONOMINA == codReversoNomina);
        }

        /// <summary>
        /// The payroll-reversal requests of the claim with their observation, newest first, marking those that have a
        /// document.
        /// </summary>
        public async Task<List<ObservacionReversarNomina>> CargarListaObservacionPrestacion(decimal codPrestacion)
        {
            // Newest first here means highest CODREVERSONOMINA first.
            return await _contexto.ReversarNomina_MPP
                .Where(x => x.CODPRESTACION == codPrestacion)
                .OrderByDescending(x => x.CODREVERSONOMINA)
                .Select(x => new ObservacionReversarNomina
                {
                    CODREVERSONOMINA = x.CODREVERSONOMINA,
                    CODPRESTACION = x.CODPRESTACION,
                    OBSERVACION = x.OBSERVACION,
                    DOCUMENTO = _contexto.ReversarNominaDoc_MPP.Any(d => d.CODREVERSONOMINA == x.CODREVERSONOMINA)
                }).ToListAsync();
        }

        public async Task<ReversarNominaDoc_MPP> ObtenerDocReversoNomina(decimal codReversoNomina)
        {
            // Returns the first document row of the request, or null.
            return await _contexto.ReversarNominaDoc_MPP.FirstOrDefaultAsync(x => x.CODREVERSONOMINA == codReversoNomina);
        }

        public (decimal, decimal) DevolverNominaReverso(decimal codReversoNomina, string observacion, string modulo)
        {
            // The request must exist, because its claim, pensioner, link and employee fields are
            // copied into the new row below.
            var nominaReverso = _contexto.ReversarNomina_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefault();

            // Starts at 1 for an empty table; otherwise the highest key plus one, so a max of 12
            // gives 13.
            decimal consecutivo = 1;
            if (_contexto.ReversarNomina_MPP.Any()) consecutivo = _contexto.ReversarNomina_MPP.Max(x => x.CODREVERSONOMINA) + 1;

            // The original request is left as it is. A new request row is appended with the given
            // observation and module, review state 1 and a fixed IDMM, stamped with the current
            // user and time.
            _contexto.ReversarNomina_MPP.Add(new ReversarNomina_MPP()
            {
                CODREVERSONOMINA = consecutivo,
                CODPRESTACION = nominaReverso.CODPRESTACION,
                OBSERVACION = observacion,
                CODIGOPENSIONADO = nominaReverso.CODIGOPENSIONADO,
                NUMVINCULACION = nominaReverso.NUMVINCULACION,
                FECHAREVERSION = DateTime.Now,
                USUARIOREVERSO = Motor.Usuario,
                MODULO = modulo,
                ESTADOREVISION = 1,
                IDMM = "PPNPCP",
                CODEMPLEADO = nominaReverso.CODEMPLEADO,
            });
            // A single save with no explicit transaction; only the new row is written.
            _contexto.SaveChanges();

            // Returns the new request's key together with the claim it belongs to.
            return (consecutivo, nominaReverso.CODPRESTACION);
        }
        #endregion
    }
}
