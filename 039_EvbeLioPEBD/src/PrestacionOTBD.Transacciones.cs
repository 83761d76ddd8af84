/*
 * Reads and writes the records of an OT prestación (its Ces, Pen and Aux rows, beneficiaries,
 * pensional substitution, response and employee data) through the shared Entity Framework context
 * _contexto. The small update methods look up one row by key, change a few columns and call
 * SaveChanges at once, doing nothing when the row is missing. The TransaccionSiguientePaso methods
 * open a database transaction on the same context and call these and other helpers in a fixed
 * order, so each SaveChanges joins that transaction. They commit only at the end, and an exception
 * before Commit leaves the transaction to be rolled back when the using block disposes it. Read
 * methods return null or an empty list when nothing matches, and several read without tracking.
 */
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using FendaNo.Modelo.PE;
using PensionSustitucion_MPE = EvbeLio.PE.Modelo.PensionSustitucion_MPE;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Returns null when the prestación has no info row; the entity comes back tracked by
        /// _contexto, so edits to it are written by the next SaveChanges on the context.
        /// </summary>
        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Resolves in two lookups: first the type row for codTipoPrestacion to get its
        /// CODTIPOPRESTACIONPADRE, then the parent row to read TIPOPRE, so the result is the
        /// parent's TIPOPRE, not the type's own. Both rows must exist, because FirstOrDefault
        /// returns null otherwise and the member access then throws NullReferenceException.
        /// </summary>
        public string TipoPresXCodTipoPrestacion(decimal codTipoPrestacion)
        {
            decimal? codTipoPrestacionPadre = _contexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion).CODTIPOPRESTACIONPADRE;
            return _contexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacionPadre).TIPOPRE;
        }

        /// <summary>
        /// Sets PORCENTAJECAPACIDADLABORAL on the Pen row and saves it at once; when no row has
        /// this CODPRESTACION the call writes nothing.
        /// </summary>
        public void ActualizarPensionPCL(decimal codPrestacion, decimal porcentaje)
        {
            PrestacionOTPen_MPE entity = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (entity != null)
            {
                entity.PORCENTAJECAPACIDADLABORAL = porcentaje;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Overwrites REFERENCIA and NUMVINCULACIONREF together, so passing null for either clears
        /// that column; a missing Pen row makes the call a no-op.
        /// </summary>
        public void ActualizarReferenciaPen(decimal codPrestacion, string referencia, decimal? numVinculacionRef)
        {
            PrestacionOTPen_MPE entity = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (entity != null)
            {
                entity.REFERENCIA = referencia;
                entity.NUMVINCULACIONREF = numVinculacionRef;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Referencia y vinculación de nómina que el paso a nómina dio al beneficiario de la prestación OT.
        /// </summary>
        public void ActualizarReferenciaBeneficiario(decimal codPrestacionOTBeneficiario, string referencia, decimal? numVinculacionRef)
        {
            // Keyed by the beneficiary's own code, not the prestación code; a missing row is
            // skipped silently, otherwise both columns are overwritten and saved immediately.
            var registro = _contexto.PrestacionOTBeneficiario.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == codPrestacionOTBeneficiario);
            if (registro != null)
            {
                registro.REFERENCIA = referencia;
                registro.NUMVINCULACIONREF = numVinculacionRef;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// A null fecha clears FECHAMAXIMOPAGOSED; when the prestación has no Ces row nothing is
        /// written.
        /// </summary>
        public void ActualizarFechaMaximoPagoSED(decimal codPrestacion, DateTime? fecha)
        {
            PrestacionOTCes_MPE entity = _contexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (entity != null)
            {
                entity.FECHAMAXIMOPAGOSED = fecha;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// The GALBEDEX deadline and process code are stored in the FECHAMAXIMOPAGOFOMAG and
        /// CODPROCESOLIQFOMAG columns of the Ces row; nothing happens if that row is missing.
        /// </summary>
        public void ActualizarFechaMaximoPagoGALBEDEX(decimal codPrestacion, DateTime? fecha, decimal? codProcesoLiqGalbedex = null)
        {
            PrestacionOTCes_MPE entity = _contexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (entity != null)
            {
                entity.FECHAMAXIMOPAGOFOMAG = fecha;
                // A null codProcesoLiqGalbedex leaves the stored process code as it was, while a null
                // fecha clears the deadline.
                if (codProcesoLiqGalbedex != null) entity.CODPROCESOLIQFOMAG = codProcesoLiqGalbedex.Value;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Returns every liquidation detail row of the prestación, or an empty list when there are
        /// none, with no ordering applied.
        /// </summary>
        public List<PrestacionLiquidacionDet_MPE> SeleccionarLiquidacionDet(decimal codPrestacion)
        {
            return _contexto.PrestacionLiquidacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        /// <summary>
        /// Guarda la sustitución pensional de la prestación: una fila por prestación, que se actualiza si ya existe.
        /// </summary>
        /// <summary>
        /// Sustitución pensional guardada para la prestación (la que escribe GuardarSustitucion), o null.
        /// </summary>
        public PensionSustitucion_MPE ObtenerSustitucion(decimal codPrestacion)
        {
            // Read without tracking, so changing the returned object does not update the database;
            // to persist it, pass it to GuardarSustitucion, which copies its values onto the
            // tracked row.
            return _contexto.PensionSustitucion_MPE.AsNoTracking().FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Sustitución pensional de la prestación con ese origen, o null.
        /// </summary>
        public PensionSustitucion_MPE ObtenerSustitucion(decimal codPrestacion, string origen)
        {
            // Adds an exact ORIGEN match to the lookup by prestación; the result is also
            // untracked.
            return _contexto.PensionSustitucion_MPE.AsNoTracking().FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.ORIGEN == origen);
        }

        /// <summary>
        /// Respuesta (resultado y acto) registrada para la prestación OT, o null.
        /// </summary>
        public EvbeLio.PE.Modelo.PresOTRespuesta_MPE ObtenerRespuesta(decimal codPrestacion)
        {
            // Untracked read of the first response row for the prestación; null when none is
            // registered.
            return _contexto.PresOTRespuesta_MPE.AsNoTracking().FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Datos básicos del docente de la prestación OT (empleado, tipo de documento, fecha de deceso de la información de la prestación), o null.
        /// La ciudad de residencia va como código.
        /// </summary>
        public OTDatosBasicosDocente_DTO DatosBasicosDocenteOT(decimal codPrestacion)
        {
            // The view row and the employee are inner-joined, so a prestación without a matching
            // employee yields null. Document type and prestación info are left joins, so a missing
            // one only leaves TIPODOCUMENTO or FECHADECESO null. FECHADECESO is cast to DateTime?
            // so the projection can hold null when no info row joins.
            var dato = (from p in _contexto.PrestacionOT_VPE
                        join e in _contexto.Empleado_MPP on p.CODEMPLEADO equals e.CODEMPLEADO
                        join t in _contexto.TipoDocumento_MPP on e.CODTIPODOCUMENTO equals t.CODTIPODOCUMENTO into tipos
                        from t in tipos.DefaultIfEmpty()
                        join i in _contexto.PrestacionInfo_MPE on p.CODPRESTACION equals i.CODPRESTACION into infos
                        from i in infos.DefaultIfEmpty()
                        where p.CODPRESTACION == codPrestacion
                        select new { e, t.TIPODOCUMENTO, FECHADECESO = (DateTime?)i.FECHADECESO }).FirstOrDefault();
            if (dato == null)
                return null;

            DateTime hoy = DateTime.Today;
            // Age in whole years at today's date: the year difference drops by one when this
            // year's birthday has not come yet. Example: a June birth date and today in March, 44
            // calendar years later, give 44; hoy.AddYears(-44) falls in March of the birth year,
            // before the June birth date, so edad ends at 43.
            decimal edad = hoy.Year - dato.e.FECHANACIMIENTO.Year;
            if (dato.e.FECHANACIMIENTO.Date > hoy.AddYears(-(int)edad)) edad--;

            // NombreCompleto drops null or blank name parts before joining with single spaces, so
            // an empty NOMBRE2 gives three words with no double space. CiudadResidencia is the
            // city code as text, null when the employee has none.
            return new OTDatosBasicosDocente_DTO
            {
                Docente = dato.e.CODEMPLEADO,
                PrimerNombre = dato.e.NOMBRE1,
                NombreCompleto = string.Join(" ", new[] { dato.e.NOMBRE1, dato.e.NOMBRE2, dato.e.APELLIDO1, dato.e.APELLIDO2 }.Where(x => !string.IsNullOrWhiteSpace(x))),
                TipoDocumento = dato.TIPODOCUMENTO,
                NumeroDocumento = dato.e.NUMDOCUMENTO,
                FechaNacimiento = dato.e.FECHANACIMIENTO,
                Edad = edad,
                FechaDeceso = dato.FECHADECESO,
                DireccionResidencia = dato.e.DIRECCION,
                CiudadResidencia = dato.e.CODCIUDADRESIDENCIA?.ToString(),
                Telefono = dato.e.TELEFONO,
                Email = dato.e.EMAIL
            };
        }

        /// <summary>
        /// Situación laboral del docente de la prestación OT: el último detalle de vinculación del empleado (cargo, dependencia
        /// y ciudad como códigos, fechas de inicio y fin), o null. Certificado y días cotizados los pone el proceso.
        /// </summary>
        public OTSituacionLaboralDocente_DTO DatosSituacionLaboralOT(decimal codPrestacion)
        {
            // Inner join on the employee, so a prestación without any vinculación detail returns
            // null. Details are ordered newest FECHAINI first, VINCULACIONDET descending breaks
            // ties between equal start dates, and the first one is taken.
            var detalle = (from p in _contexto.PrestacionOT_VPE
                           join d in _contexto.VinculacionDet_MPP on p.CODEMPLEADO equals d.CODEMPLEADO
                           where p.CODPRESTACION == codPrestacion
                           orderby d.FECHAINI descending, d.VINCULACIONDET descending
                           select d).FirstOrDefault();
            if (detalle == null)
                return null;

            // Only cargo, dependencia, ciudad and the two dates are filled; the other DTO fields
            // stay at their defaults for the process to set.
            return new OTSituacionLaboralDocente_DTO
            {
                Cargo = detalle.CODCARGOEMPRESA,
                Dependencia = detalle.CODDEPENDENCIA,
                CiudadLabora = detalle.CODCIUDADUBICACIONLABORAL.ToString(),
                FechaPosesion = detalle.FECHAINI,
                FechaRetiro = detalle.FECHAFIN
            };
        }

        /// <summary>
        /// Datos del empleado de la prestación OT: los básicos del docente y su situación laboral (DatosBasicosDocenteOT y
        /// DatosSituacionLaboralOT) con tipo de prestación y de trámite, o null.
        /// </summary>
        public DatosEmpleadoOT SeleccionarEmpleadoOT(decimal codPrestacion)
        {
            // Both reads are untracked. A missing prestación skips the employee lookup, and if
            // either row is missing the method returns null.
            var prestacion = _contexto.PrestacionOT_VPE.AsNoTracking().FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            var empleado = prestacion == null ? null : _contexto.Empleado_MPP.AsNoTracking().FirstOrDefault(x => x.CODEMPLEADO == prestacion.CODEMPLEADO);
            if (empleado == null)
                return null;

            // DatosBasicosDocenteOT repeats the same view-to-employee join, so once empleado was
            // found it returns an object and supplies the document type name, city code, age and
            // death date. A missing labour detail is replaced by an empty DTO, so the labour
            // fields below come out null instead of throwing.
            var basicos = DatosBasicosDocenteOT(codPrestacion);
            var laboral = DatosSituacionLaboralOT(codPrestacion) ?? new OTSituacionLaboralDocente_DTO();
            // Names, document number, address, contact and birth date are copied straight from the
            // employee row; Edad falls back to 0 only when the DTO age is null.
            return new DatosEmpleadoOT
            {
                CodEmpleado = empleado.CODEMPLEADO,
                Nombre1 = empleado.NOMBRE1,
                Nombre2 = empleado.NOMBRE2,
                Apellido1 = empleado.APELLIDO1,
                Apellido2 = empleado.APELLIDO2,
                TipoPrestacion = prestacion.TIPOPRESTACION,
                SubTipoPrestacion = prestacion.PRESTACION,
                TipoTramite = prestacion.TIPOTRAMITE,
                TipoDocumento = basicos.TipoDocumento,
                CodTipoDocumento = empleado.CODTIPODOCUMENTO,
                NumeroDocumento = empleado.NUMDOCUMENTO,
                DireccionResidencia = empleado.DIRECCION,
                CiudadResidencia = basicos.CiudadResidencia,
                Email = empleado.EMAIL,
                Telefono = empleado.TELEFONO,
                FechaNacimiento = empleado.FECHANACIMIENTO,
                Edad = basicos.Edad ?? 0,
                FechaFallecimiento = basicos.FechaDeceso,
                CiudadLaboral = laboral.CiudadLabora,
                FechaPosesion = laboral.FechaPosesion,
                Cargoempresa = laboral.Cargo,
                Dependencia = laboral.Dependencia
            };
        }

        /// <summary>
        /// Upsert keyed only by CODPRESTACION: an existing row gets all scalar values of
        /// sustitucion copied over it, ORIGEN included, otherwise sustitucion itself is added and
        /// becomes tracked. Saves at once; when called from TransaccionSiguientePaso that save
        /// joins the open transaction.
        /// </summary>
        public void GuardarSustitucion(PensionSustitucion_MPE sustitucion)
        {
            var actual = _contexto.PensionSustitucion_MPE.FirstOrDefault(x => x.CODPRESTACION == sustitucion.CODPRESTACION);
            if (actual != null)
                _contexto.Entry(actual).CurrentValues.SetValues(sustitucion);
            else
                _contexto.PensionSustitucion_MPE.Add(sustitucion);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Applies one workflow step for a prestación in a single transaction. The order is entity
        /// updates, beneficiary, user assignments, criterion update, closing the current process
        /// step, inserting the next one, then the optional observation, representative, fallo,
        /// substitution and notification writes. Most parameters are flags or values that switch
        /// one of these writes on.
        /// </summary>
        public void TransaccionSiguientePaso(PrestacionOTCes_MPE prestacionCes, PrestacionOTPen_MPE prestacionPen, PrestacionOTAux_MPE prestacionAux, decimal codProcesoPrestacion, decimal codEstadoPaso, ProcesoPrestacionOT_MPE procesoPrestacionNuevo, bool actualizarCes = false, bool actualizarPen = false, bool actualizarAux = false, bool actualizarEstadoPrestacion = true, bool actualizarRadicado = false, bool esFallo = false, bool actualizarCronograma = false, bool actualizarMensajePago = false, string usuarioDocumentos = null, string usuarioSustanciacion = null, string usuarioGALBEDEX = null, string observacion = null, string cronograma = null, string mensajePago = null, PrestacionOTRepresenta_MPE representante = null, PrestacionOTFallo_MPE fallo = null, decimal? valorPago = null, string usuarioPagoGALBEDEX = null, DateTime? fechaDeceso = null, PensionSustitucion_MPE sustitucion = null, bool insertarNotificacion = false, decimal? codActo = null, bool cambiarEstadoPrestacion = true, decimal? codBeneficiarioOT = null, decimal? codEstadoPago = null)
        {
            using (DbContextTransaction transaction = _contexto.Database.BeginTransaction())
            {
                // codPrestacion and codEstadoPresOriginal come from the first non-null of the Ces,
                // Pen and Aux entities, in that order; with all three null they stay 0 and the
                // later steps run with code 0.
                decimal codPrestacion = 0;
                decimal codEstadoPresOriginal = 0;

                if (prestacionCes != null)
                {
                    codPrestacion = prestacionCes.CODPRESTACION;
                    codEstadoPresOriginal = prestacionCes.CODESTADOPRESTACION;
                }
                else if (prestacionPen != null)
                {
                    codPrestacion = prestacionPen.CODPRESTACION;
                    codEstadoPresOriginal = prestacionPen.CODESTADOPRESTACION;
                }
                else if (prestacionAux != null)
                {
                    codPrestacion = prestacionAux.CODPRESTACION;
                    codEstadoPresOriginal = prestacionAux.CODESTADOPRESTACION;
                }

                // With cambiarEstadoPrestacion false the whole entity block is skipped, yet
                // codPrestacion was already taken from the entities for the later steps. Only one
                // branch runs: Ces wins over Pen, and Pen over Aux.
                if (cambiarEstadoPrestacion)
                {
                    if (prestacionCes != null)
                    {
                        // The state update needs both the flag and a positive CODESTADOPRESTACION,
                        // so an entity carrying state 0 skips it.
                        if (actualizarEstadoPrestacion && prestacionCes.CODESTADOPRESTACION > 0)
                            ActualizarEstadoCes(prestacionCes, actualizarMensajePago, actualizarCronograma, mensajePago, cronograma);
                        // actualizarCes chooses between a full Ces update when valorPago is null
                        // and a payment-value-only update when it has a value; the two never both
                        // run.
                        if (actualizarCes && valorPago == null)
                            ActualizarPrestacionCes(prestacionCes);
                        if (actualizarCes && valorPago != null)
                            ActualizarValorPagoCes(prestacionCes.CODPRESTACION, valorPago.Value);
                        // The radicado is written only when flagged and when the entity carries a
                        // non-blank NUMERORADICADO.
                        if (actualizarRadicado && !string.IsNullOrWhiteSpace(prestacionCes.NUMERORADICADO))
                            ActualizarRadicadoCes(prestacionCes);
                    }
                    else if (prestacionPen != null)
                    {
                        if (actualizarEstadoPrestacion && prestacionPen.CODESTADOPRESTACION > 0)
                            ActualizarEstadoPen(prestacionPen, actualizarMensajePago, actualizarCronograma, mensajePago, cronograma);
                        // Pen passes esFallo and valorPago into a single update call instead of
                        // splitting on valorPago as Ces does.
                        if (actualizarPen)
                            ActualizarPrestacionPen(prestacionPen, esFallo, valorPago);
                        if (actualizarRadicado && !string.IsNullOrWhiteSpace(prestacionPen.NUMERORADICADO))
                            ActualizarRadicadoPen(prestacionPen);
                        // fechaDeceso is applied only in the Pen branch, keyed by the resolved
                        // codPrestacion.
                        if (fechaDeceso != null)
                            ActualizarFechaDeceso(codPrestacion, fechaDeceso.Value);
                    }
                    else if (prestacionAux != null)
                    {
                        if (actualizarEstadoPrestacion && prestacionAux.CODESTADOPRESTACION > 0)
                            ActualizarEstadoAux(prestacionAux, actualizarMensajePago, actualizarCronograma, mensajePago, cronograma);
                        if (actualizarAux)
                            ActualizarPrestacionAux(prestacionAux, valorPago);
                        if (actualizarRadicado && !string.IsNullOrWhiteSpace(prestacionAux.NUMERORADICADO))
                            ActualizarRadicadoAux(prestacionAux);
                    }
                }

                // Beneficiario
                if (codBeneficiarioOT != null && codBeneficiarioOT != -1)
                {
                    // -1 is treated like null, so the beneficiary is updated only for a real code;
                    // it receives cronograma and mensajePago even when their actualizar flags are
                    // false, and codEstadoPago as its payment state.
                    ActualizarBeneficiario(cronograma, mensajePago, codBeneficiarioOT.Value, codEstadoPago);
                }

                // Asignación de usuarios
                if (!string.IsNullOrWhiteSpace(usuarioDocumentos))
                    GuardarAsignacionDte(codPrestacion, 1, usuarioDocumentos, Motor.Certificado.Usuario);
                // Like the documentos assignment above, each non-blank user is assigned with its
                // own fixed code (1 documentos, 2 sustanciación, 3 GALBEDEX) and
                // Motor.Certificado.Usuario as the last argument; the other step methods use the
                // same codes.
                if (!string.IsNullOrWhiteSpace(usuarioSustanciacion))
                    GuardarAsignacionDte(codPrestacion, 2, usuarioSustanciacion, Motor.Certificado.Usuario);
                if (!string.IsNullOrWhiteSpace(usuarioGALBEDEX))
                    GuardarAsignacionDte(codPrestacion, 3, usuarioGALBEDEX, Motor.Certificado.Usuario);

                // Receives the state copied from the passed entity before any helper ran, not a
                // state reloaded after the updates.
                ActualizarCriterioXCodPrestacion(codPrestacion, codEstadoPresOriginal);

                // Proceso prestaciones
                ActualizarEstadoProcesoPrestacion(codProcesoPrestacion, codEstadoPaso, usuarioPagoGALBEDEX);
                // Closing the current step always runs, even when no entity was passed; the new
                // step is inserted only when given, and usuarioPagoGALBEDEX goes to both calls.
                if (procesoPrestacionNuevo != null)
                    InsertarProcesoPrestacion(procesoPrestacionNuevo, usuarioPagoGALBEDEX);

                // Observación
                if (!string.IsNullOrWhiteSpace(observacion))
                    InsertarObservacion(codPrestacion, observacion, "S");

                // Representante
                if (representante != null)
                    GuardarRepresentante(representante);

                // Fallo
                if (fallo != null && esFallo)
                    GuardarFalloOT(fallo);

                // Sustitución
                if (sustitucion != null)
                    GuardarSustitucion(sustitucion);

                // Notificación
                if (insertarNotificacion && codActo != null)
                    InsertarNotificacionActo(codPrestacion, codActo.Value);

                // Commit is reached only if every helper returned; any exception skips it, and
                // disposing the transaction at the end of the using block rolls back all saves
                // made above.
                transaction.Commit();
            }
        }

        /// <summary>
        /// Step driven by a PrestacionSolicitudOT_Guardar payload: each Actualizar flag in data
        /// selects one write, then the current process step is closed, the next one inserted if
        /// present and the documentos and sustanciación users assigned, all in one transaction. No
        /// entity state, beneficiary, observation or notification is written here.
        /// </summary>
        public void TransaccionSiguientePasoHL(decimal codPrestacion, PrestacionSolicitudOT_Guardar data)
        {
            using (DbContextTransaction transaction = _contexto.Database.BeginTransaction())
            {
                if (data.ActualizarCesantia)
                {
                    ActualizarPrestacionCes(data.Cesantia);
                }

                if (data.ActualizarPension)
                {
                    // Pension updates here never take the fallo path or a payment value; a
                    // FECHAFALLECIMIENTO on the payload also writes the death date for
                    // codPrestacion. data.Pension must be set whenever ActualizarPension is true.
                    ActualizarPrestacionPen(data.Pension, false, null);
                    if (data.Pension.FECHAFALLECIMIENTO != null) ActualizarFechaDeceso(codPrestacion, data.Pension.FECHAFALLECIMIENTO.Value);
                }

                if (data.ActualizarAuxilio)
                {
                    ActualizarPrestacionAux(data.Auxilio, null);
                }

                if (data.ActualizarRepresentante)
                {
                    GuardarRepresentante(data.Representante);
                }

                if (data.ActualizarFallo)
                {
                    GuardarFalloOT(data.Fallo);
                }

                // EstadoPaso is cast to int before being passed as the step state, and no GALBEDEX
                // user is passed to either process call.
                ActualizarEstadoProcesoPrestacion(data.CodProcesoPrestacionActual, (int)data.EstadoPaso, null);

                if (data.ProcesoPrestacion != null)
                    InsertarProcesoPrestacion(data.ProcesoPrestacion, null);

                if (!string.IsNullOrWhiteSpace(data.UsuarioDocumentos))
                    GuardarAsignacionDte(codPrestacion, 1, data.UsuarioDocumentos, Motor.Certificado.Usuario);
                if (!string.IsNullOrWhiteSpace(data.UsuarioSustanciacion))
                    GuardarAsignacionDte(codPrestacion, 2, data.UsuarioSustanciacion, Motor.Certificado.Usuario);

                transaction.Commit();
            }
        }

        /// <summary>
        /// Document-validation step: TipoPrestacion selects the PEN, CES or AUX validation update,
        /// then the process step is closed, the next one inserted and the sustanciación user
        /// assigned, in one transaction.
        /// </summary>
        public void TransaccionSiguientePasoValDoc(PrestacionHWOT_Guardar data)
        {
            using (DbContextTransaction transaction = _contexto.Database.BeginTransaction())
            {
                switch (data.TipoPrestacion)
                {
                    case "PEN":
                        ActualizarPrestacionValDocPen(data);
                        break;
                    case "CES":
                        ActualizarPrestacionValDocCes(data);
                        break;
                    case "AUX":
                        ActualizarPrestacionValDocAux(data);
                        break;
                    default:
                        // Any other type, null included, throws before any process step is
                        // touched, and the uncommitted transaction is rolled back on dispose.
                        throw new NotSupportedException("El tipo de prestación no esta soportado para validación de documentos.");
                }

                ActualizarEstadoProcesoPrestacion(data.CodProcesoPrestacionActual, (int)data.EstadoPaso, null);

                if (data.ProcesoPrestacion != null)
                    InsertarProcesoPrestacion(data.ProcesoPrestacion, null);

                // Only the sustanciación assignment (code 2) is made here, keyed by
                // data.CodPrestacion.
                if (!string.IsNullOrWhiteSpace(data.UsuarioSustanciacion))
                    GuardarAsignacionDte(data.CodPrestacion, 2, data.UsuarioSustanciacion, Motor.Certificado.Usuario);

                transaction.Commit();
            }
        }

        /// <summary>
        /// Same shape as TransaccionSiguientePasoValDoc, but it calls the Sus update for the type
        /// and assigns no user.
        /// </summary>
        public void TransaccionSiguientePasoSus(PrestacionHWOT_Guardar data)
        {
            using (DbContextTransaction transaction = _contexto.Database.BeginTransaction())
            {
                switch (data.TipoPrestacion)
                {
                    case "PEN":
                        ActualizarPrestacionSusPen(data);
                        break;
                    case "CES":
                        ActualizarPrestacionSusCes(data);
                        break;
                    case "AUX":
                        ActualizarPrestacionSusAux(data);
                        break;
                    default:
                        // Unknown types throw NotSupportedException before anything is saved, and
                        // the transaction is rolled back on dispose.
                        throw new NotSupportedException("El tipo de prestación no esta soportado para validación de documentos.");
                }

                ActualizarEstadoProcesoPrestacion(data.CodProcesoPrestacionActual, (int)data.EstadoPaso, null);

                if (data.ProcesoPrestacion != null)
                    InsertarProcesoPrestacion(data.ProcesoPrestacion, null);

                transaction.Commit();
            }
        }

        /// <summary>
        /// Payment step for CES or AUX only. When actualizarEstadoPrestacion is true it writes the
        /// entity state with the optional message, schedule and payment value, closes the current
        /// process step and inserts the next; when false, only the beneficiary update below runs.
        /// </summary>
        public void TransaccionSiguientePasoPagoOT(decimal codPrestacion, decimal codEstadoPrestacion, decimal codEstadoPaso, string tipoPrestacion, decimal codProcesoPrestacion,
            ProcesoPrestacionOT_MPE procesoprestacion, decimal? codBeneficiarioOT,
            string usuarioPagoGALBEDEX = null, bool actualizarCronograma = false, string cronograma = null,
            bool actualizarMensajePago = false, string mensajePago = null,
            bool actualizarValorPago = false, decimal? valorPago = null, bool actualizarEstadoPrestacion = false)
        {
            using (DbContextTransaction transaction = _contexto.Database.BeginTransaction())
            {
                if (actualizarEstadoPrestacion)
                {
                    switch (tipoPrestacion)
                    {
                        case "CES":
                            ActualizarEstadoCes(codPrestacion, codEstadoPrestacion, actualizarMensajePago, mensajePago, actualizarCronograma, cronograma, actualizarValorPago, valorPago);
                            break;
                        case "AUX":
                            ActualizarEstadoAux(codPrestacion, codEstadoPrestacion, actualizarMensajePago, mensajePago, actualizarCronograma, cronograma, actualizarValorPago, valorPago);
                            break;
                        default:
                            // PEN and any other type throw ApplicationException before any write,
                            // so nothing is committed.
                            throw new ApplicationException("El tipo de prestación " + tipoPrestacion + " no es válido para esta operación.");
                    }

                    ActualizarEstadoProcesoPrestacion(codProcesoPrestacion, codEstadoPaso, usuarioPagoGALBEDEX);

                    if (procesoprestacion != null)
                        InsertarProcesoPrestacion(procesoprestacion, usuarioPagoGALBEDEX);
                }

                // Actualizar o guardar beneficiario 
                if (codBeneficiarioOT != null && codBeneficiarioOT != -1)
                {
                    // The beneficiary receives codEstadoPrestacion as its state here, and this
                    // runs whether or not the state block ran; -1 again means no beneficiary.
                    ActualizarBeneficiario(cronograma, mensajePago, codBeneficiarioOT.Value, codEstadoPrestacion);
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Loads the Ces row through SeleccionarPrestacionCes and needs it to exist, as the state
        /// is assigned without a null check. Each call stamps FECHAESTADO with the local current
        /// time. The flags decide which optional columns are overwritten, so a true flag with a
        /// null value clears that column, and a payment value goes to both VALORPAGO and
        /// VALORFOMAG. Saves at once.
        /// </summary>
        public void ActualizarEstadoCes(decimal codPrestacion, decimal codEstadoPrestacion, bool actualizarMensajePago = false, string mensajePago = null, bool actualizarCronograma = false, string cronograma = null,
            bool actualizarValorPago = false, decimal? valorPago = null)
        {
            PrestacionOTCes_MPE entity = SeleccionarPrestacionCes(codPrestacion);
            entity.CODESTADOPRESTACION = codEstadoPrestacion;
            entity.FECHAESTADO = DateTime.Now;
            if (actualizarCronograma)
                entity.CRONOGRAMA = cronograma;
            if (actualizarMensajePago)
                entity.MENSAJEPAGO = mensajePago;
            if (actualizarValorPago)
            {
                entity.VALORPAGO = valorPago;
                entity.VALORFOMAG = valorPago;
            }
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Same rules as the Ces version, applied to the Pen row loaded by
        /// SeleccionarPrestacionPen.
        /// </summary>
        public void ActualizarEstadoPen(decimal codPrestacion, decimal codEstadoPrestacion, bool actualizarMensajePago = false, string mensajePago = null, bool actualizarCronograma = false, string cronograma = null,
            bool actualizarValorPago = false, decimal? valorPago = null)
        {
            PrestacionOTPen_MPE entity = SeleccionarPrestacionPen(codPrestacion);
            entity.CODESTADOPRESTACION = codEstadoPrestacion;
            entity.FECHAESTADO = DateTime.Now;
            if (actualizarCronograma)
                entity.CRONOGRAMA = cronograma;
            if (actualizarMensajePago)
                entity.MENSAJEPAGO = mensajePago;
            if (actualizarValorPago)
            {
                entity.VALORPAGO = valorPago;
                entity.VALORFOMAG = valorPago;
            }
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Same rules as the Ces version, applied to the Aux row; TransaccionSiguientePasoPagoOT
        /// uses it for AUX.
        /// </summary>
        public void ActualizarEstadoAux(decimal codPrestacion, decimal codEstadoPrestacion, bool actualizarMensajePago = false, string mensajePago = null, bool actualizarCronograma = false, string cronograma = null,
            bool actualizarValorPago = false, decimal? valorPago = null)
        {
            PrestacionOTAux_MPE entity = SeleccionarPrestacionAux(codPrestacion);
            entity.CODESTADOPRESTACION = codEstadoPrestacion;
            entity.FECHAESTADO = DateTime.Now;
            if (actualizarCronograma)
                entity.CRONOGRAMA = cronograma;
            if (actualizarMensajePago)
                entity.MENSAJEPAGO = mensajePago;
            if (actualizarValorPago)
            {
                entity.VALORPAGO = valorPago;
                entity.VALORFOMAG = valorPago;
            }
            _contexto.SaveChanges();
        }
    }
}
