/*
 * Validates and assembles new auxilio requests and checks the state of existing ones, reading data
 * through _auxiliosBD and configuration switches and aliases through Motor. Most checks are guard
 * clauses that stop at the first broken rule by throwing ApplicationException with a user-facing
 * message. Several rules only apply when a configuration value equals "S", so the same input can
 * pass or fail depending on configuration. Other processors (escalation, prestación info, economic
 * prestación) are opened in using blocks and disposed after a single call.
 */
using EvbeLio.PE.BD;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.HG.Modelo;
using FendaNo.Modelo.PE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using TipoTramiteAuxilioEnum = FendaNo.Modelo.PE.TO.TipoTramiteAuxilioEnum;

namespace EvbeLio.PE.Proceso
{
    public partial class AuxiliosPrc : BasePrc
    {
        #region liquidacion

        /// <summary>
        /// Returns the liquidation detail straight from _auxiliosBD, without the permission check
        /// the methods below call.
        /// </summary>
        public List<PrestacionLiquidacionDet_MPE> SeleccionarLiquidacion(decimal codPrestacion)
        {
            return _auxiliosBD.SeleccionarLiquidacion(codPrestacion);
        }

        public void EliminarHistoriaSalarial(decimal codPrestacion)
        {
            // The GestionarAuxilios permission check is called with "S" before any history is
            // removed.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, AuxilioAsignacionEnum.GestionarAuxilios.Nombre, "S");
            _auxiliosBD.EliminarHistoriaSalarial(codPrestacion);
        }

        /// <summary>
        /// When alias PREAUXHAORGE is not "S" every request counts as valid. Otherwise the request
        /// is valid only if it heads the user's filtered list. Example: list [101, 102] with
        /// codPrestacion 102 returns false.
        /// </summary>
        private bool EsOrdenValido(decimal codPrestacion)
        {
            PrestacionEconomicaPrc.ValidarPermiso(Motor, AuxilioAsignacionEnum.GestionarAuxilios.Nombre, "S");

            var usaReasig = CargarDatosAlias("PREAUXCONF", "PREAUXHAORGE") == "S";

            if (usaReasig)
            {

                var filtro = new AuxilioFiltroViewModel();
                // filtro is read afterwards, so its FiltroLista is whatever CargarFiltro leaves on
                // it.
                CargarFiltro(filtro);

                if (filtro.FiltroLista.Any())
                {

                    var usaEscalamiento = CargarDatosAlias("PREAUXCONF", "PREAUXHAGESU") == "S";

                    if (usaEscalamiento)
                    {

                        // With escalation enabled, the list is narrowed to the states listed under
                        // alias PREAUXLIORVA.
                        var listaOrden = ListaFiltroEstados("PREAUXLIORVA");

                        var filtroLista = filtro.FiltroLista.Where(x => listaOrden.Contains(x.CodEstadoPrestacion.Value))
                            .ToList();

                        // Each remaining row triggers its own escalation lookup through
                        // EsSuspendido.
                        foreach (var item in filtroLista)
                        {
                            item.Suspendido = EsSuspendido(item.CodPrestacion);
                        }

                        // Rows with an open escalation process lose their place in the queue.
                        filtro.FiltroLista = filtroLista.Where(x => x.Suspendido == "N").ToList();

                    }
                }

                // An empty or null list gives no first row, so the request is rejected.
                var orden = filtro.FiltroLista?.FirstOrDefault();

                if (orden == null || orden.CodPrestacion != codPrestacion) return false;
            }

            return true;
        }

        /// <summary>
        /// Answers "S" when the escalation lookup returns a tuple and "N" when it returns null.
        /// These strings are what EsOrdenValido compares against Suspendido.
        /// </summary>
        private string EsSuspendido(decimal codPrestacion)
        {
            PrestacionEconomicaPrc.ValidarPermiso(Motor, AuxilioAsignacionEnum.GestionarAuxilios.Nombre, "S");
            using (var prc = new EscalamientoPrc(Motor))
            {

                var tupleEscala = prc.TieneProcesoEscalamientoPrestacion(codPrestacion);

                return tupleEscala != null ? "S" : "N";
            }
        }

        #endregion

        #region Integracion con Software Contable - Tratamiento de conservar documentos administrativo

        /// <summary>
        /// With BUSVINDOC_AUX set to "S", any vinculación with Estado "1" passes. Otherwise only
        /// the last row returned counts. Example: Estado ["1","2"] passes with the switch on and
        /// fails with it off. An empty list always fails.
        /// </summary>
        private void ValidarAdministrativo(decimal? codEmpleado)
        {
            var listaVinculacionEstado = _auxiliosBD.ValidarAdministrativo(codEmpleado);

            bool documentosAdministrativo = false;
            if(Motor.LeerConfiguracion2("BUSVINDOC_AUX", "N") == "S")
                documentosAdministrativo =  listaVinculacionEstado.Any(x => x.Estado == "1");
            else
            {
                var vinculacionRegistro = listaVinculacionEstado.LastOrDefault();
                if (vinculacionRegistro != null)
                    documentosAdministrativo = (vinculacionRegistro.Estado == "1");
            }

            if (!documentosAdministrativo)
                throw new ApplicationException("No se puede procesar la solicitud para un usuario administrativo");
        }

        #endregion

        public AuxilioAsignacionDet_MPE ObtenerActualAsignacion(decimal codPrestacion, decimal codAuxilioAsignacion)
        {
            return _auxiliosBD.ObtenerActualAsignacion(codPrestacion, codAuxilioAsignacion);
        }

        #region crear prestacion plexus

        /// <summary>
        /// Runs the creation guards in order: the global switch 6447, the required codes, the
        /// docente subtype class, the optional vinculación-state check, pending requests, the
        /// optional retirement check, a known subtype, and the waiting period since the last normal
        /// payment.
        /// </summary>
        private void ValidarCrearAuxilio(CrearAuxilio modelo, bool esUsuarioExterno)
        {
            if (Motor.LeerConfiguracion(6447, "N") != "S") throw new ApplicationException("Esta deshabilitada la opción de crear un nuevo proceso");

            if (modelo.CodTipoPrestacion == 0) throw new ApplicationException("Debe seleccionar un tipo de prestación");
            if (modelo.CodSubTipoPrestacion == 0) throw new ApplicationException("Debe seleccionar un subtipo de prestación");
            if (modelo.CodTipoTramite == 0) throw new ApplicationException("Debe seleccionar un tipo de trámite");

            bool EsUsuarioDocenteFallecido = false;
            bool EsUsuarioDocenteActivo = false;

            // Subtypes in the deceased-docente list can only be requested by an external user.
            if (TipoPrestacionAuxilioEnum.ListaDocenteFallecido().Contains(modelo.CodSubTipoPrestacion))
            {
                EsUsuarioDocenteFallecido = true;

                if (!esUsuarioExterno) throw new ApplicationException("Este subtipo de prestación solo puede ser solicitada por un usuario externo");
            }

            if (TipoPrestacionAuxilioEnum.ListaDocenteVivo().Contains(modelo.CodSubTipoPrestacion))
            {
                EsUsuarioDocenteActivo = true;
            }

            var habilitaSolicitudVinActivo = Motor.LeerConfiguracion2("PREAUX_VALEMACT", "N");

            // With PREAUX_VALEMACT on, living-docente subtypes need a vinculación in estado 1 and
            // deceased-docente subtypes one in estado 2. Subtypes in neither list skip this check.
            if (habilitaSolicitudVinActivo == "S")
            {
                var EsUsuarioActivo = _auxiliosBD.ExisteEmpleadoXVinculacionEstado(modelo.CodEmpleado, 1);

                var EsUsuarioInactivo = _auxiliosBD.ExisteEmpleadoXVinculacionEstado(modelo.CodEmpleado, 2);


                if (EsUsuarioDocenteActivo && !EsUsuarioActivo) throw new ApplicationException("El funcionario debe estar activo para solicitar este tipo de prestación");
                if (EsUsuarioDocenteFallecido && !EsUsuarioInactivo) throw new ApplicationException("El funcionario debe tener una vinculación inactiva para solicitar este tipo de prestación");
            }

            var estados = ListaFiltroEstados("PREAUXLIOMEXES");

            // A request in one of the PREAUXLIOMEXES states, with the same employee, type and
            // subtype, blocks a new one.
            var EsProcesoPendiente = _auxiliosBD.ExisteSolicitudAuxilio(modelo.CodEmpleado, modelo.CodTipoPrestacion, modelo.CodSubTipoPrestacion, estados);

            if (EsProcesoPendiente) throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PEPROCUR", ""));

            var habilitaValidacionCausalRetiro = Motor.LeerConfiguracion2("PREAUX_VALREFAL", "N");

            if (habilitaValidacionCausalRetiro == "S")
            {
                using (ProcesoPrestacionPrc fp = new ProcesoPrestacionPrc(Motor))
                {
                    var TupleVinculacion = _auxiliosBD.TupleVinculacionCausaRetiro(modelo.CodEmpleado);

                    // Living-docente requests are refused when a retirement date exists, it is
                    // confirmed with 'S', and the cause code is 5.
                    if (EsUsuarioDocenteActivo && TupleVinculacion.RETIROFECHA.HasValue && TupleVinculacion.RETIROCONFIRMADO == 'S' && TupleVinculacion.CODCAUSARETIRO == 5) throw new ApplicationException("No puede solicitar este tipo de prestación. El docente presenta retiro por fallecimiento");

                    // Deceased-docente subtypes other than PagoMesadaHerederos are refused when
                    // there is no retirement date and the confirmation flag is null.
                    if (EsUsuarioDocenteFallecido && modelo.CodSubTipoPrestacion != (decimal)TipoPrestacionAuxilioEnum.PagoMesadaHerederos.Id && !TupleVinculacion.RETIROFECHA.HasValue && TupleVinculacion.RETIROCONFIRMADO == null) throw new ApplicationException("No puede solicitar este tipo de prestación. El docente no presenta retiro por fallecimiento");
                }
            }

            var TupleEstadoLista = TupleAuxilioEstadoLista(modelo.CodEmpleado);

            var listaSubtipo = TipoPrestacionAuxilioEnum.List().Select(x => (decimal)x.Id).ToList();

            // The subtype must match an Id from TipoPrestacionAuxilioEnum.List(). This runs after
            // the database checks above.
            if (!listaSubtipo.Contains(modelo.CodSubTipoPrestacion)) throw new ApplicationException("Subtipo de prestación desconocido");

            if (TupleEstadoLista != null && TupleEstadoLista.Any(x => x.Item2.CODTIPOTRAMITE == (decimal)TipoTramiteAuxilioEnum.TramiteNormal.Id))
            {
                // Takes the normal-trámite entry with the latest FECHAPAGO, treating a null date
                // as DateTime.MinValue.
                var lastTuple = TupleEstadoLista.Where(x => x.Item2.CODTIPOTRAMITE == (decimal)TipoTramiteAuxilioEnum.TramiteNormal.Id)
                    .OrderBy(x => x.Item2.FECHAPAGO ?? DateTime.MinValue)
                    .LastOrDefault();

                DateTime ultimoPago = lastTuple.Item2.FECHAPAGO ?? DateTime.MinValue;

                decimal anioSolicitud = lastTuple.Item4.ANIOSATRAS ?? 0;

                // Example: a payment three years ago with ANIOSATRAS 5 lands in the future after
                // adding five years, so it is rejected. A null payment date or null ANIOSATRAS
                // lets the request through once the date is past.
                if (ultimoPago.AddYears(Convert.ToInt32(anioSolicitud)) > DateTime.Now) throw new ApplicationException($"Deben pasar {anioSolicitud} años desde el ultimo pago de este tipo de prestación para poder aplicar una nueva solicitud");
            }
        }

        /// <summary>
        /// Only applies in the Liquidacion state and to subtypes in ListaParaBeneficiarios. Each
        /// share must exceed 1 and the shares must total 100. The set of parentesco codes must
        /// match one configured combination, and the control rows are then checked in ORDEN.
        /// </summary>
        private void ValidarPorcentajesBeneficiarios(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            if (codEstadoPrestacion == (decimal)EstadoPrestacionAuxilioEnum.Liquidacion.Id)
            {
                var auxilio = _auxiliosBD.SeleccionarAuxilio(codPrestacion);

                if (TipoPrestacionAuxilioEnum.ListaParaBeneficiarios().Contains(auxilio.CODSUBTIPOPRESTACION))
                {
                    var parentescosLista = new List<string>();

                    var beneficiarioLista = _auxiliosBD.CargarListaBeneficiarios(auxilio.CODPRESTACION, true);

                    // A null PORCENTAJEPAGO is not <= 1, so it passes here. The sum below counts
                    // it as 0.
                    if (beneficiarioLista.Any(x => x.PORCENTAJEPAGO <= 1)) throw new ApplicationException("No puede asignar porcentajes menores a 1%");

                    var porcentajeTotalAsignado = beneficiarioLista.Sum(x => x.PORCENTAJEPAGO ?? 0);

                    if (porcentajeTotalAsignado != 100) throw new ApplicationException("El porcentaje total asignado a los beneficiarios debe ser igual a 100%");

                    parentescosLista = beneficiarioLista.Select(x => x.CODPARENTESCO.ToString()).ToList();

                    var listaControl = _auxiliosBD.SeleccionarAuxilioPorcentajeControlLista();

                    // Control rows are grouped by COMBINACION. Each group joins its
                    // PARENTESCOLISTA values with commas and takes its lowest ORDEN.
                    var gruposDireccionados = listaControl
                        .GroupBy(x => x.COMBINACION)
                        .Select(x => new { combinacion = x.Key, orden = x.Min(y => y.ORDEN), parentescoLista = string.Join(",", x.Select(y => y.PARENTESCOLISTA)) });

                    var combinacionAplica = gruposDireccionados.FirstOrDefault(x =>
                    {
                        var parentescosArray = x.parentescoLista.Split(',');

                        // Matching is set equality that ignores order and duplicates. Example:
                        // beneficiary codes {1,1,3} match a group listing "3,1". The first
                        // matching group is taken.
                        return parentescosArray.All(parentescosLista.Contains) && parentescosLista.All(parentescosArray.Contains);
                    });

                    if (combinacionAplica == null) throw new ApplicationException("La combinación de parentescos agregados no ha sido configurada, por lo tanto no se pueden validar los porcentajes");

                    // Includes rows from any combination whose ORDEN is at or above the matched
                    // one, not only rows of the matched group.
                    var validaciones = listaControl.Where(x => x.ORDEN >= combinacionAplica.orden);

                    foreach (var item in validaciones)
                    {
                        var beneficiariosTipo = beneficiarioLista.Where(x => item.PARENTESCOLISTA.Split(',').Contains(x.CODPARENTESCO.ToString()));

                        // Sums the shares of beneficiaries whose parentesco appears in this row's
                        // list. The sum must equal PORCENTAJEVALIDO, and an empty match sums to 0.
                        var sumaValor = beneficiariosTipo.Sum(x => x.PORCENTAJEPAGO);

                        if (sumaValor != item.PORCENTAJEVALIDO) throw new ApplicationException($"El porcentaje asignado al tipo de beneficiario ({item.PARENTESCO}) no es válido");

                        if (item.PARTESIGUALES == "S")
                        {
                            // For equal parts, each share must lie within one point of the rounded
                            // average. Example: 100 over three beneficiaries averages 33.33,
                            // rounded to 33, so shares 33, 33 and 34 pass.
                            var promedio = Convert.ToInt32(sumaValor / beneficiariosTipo.Count());

                            var promedioMin = promedio - 1;

                            var promedioMax = promedio + 1;

                            if (beneficiariosTipo.Any(x => x.PORCENTAJEPAGO < promedioMin || x.PORCENTAJEPAGO > promedioMax)) throw new ApplicationException($"El porcentaje para los beneficiarios del tipo ({item.PARENTESCO}) debe ser equitativo");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches the entity whose CODCONEXION equals the certificate's entity. Only the employee
        /// and entity fields are set on the new prestación.
        /// </summary>
        private Prestacion_MPE CargarPrestacion(CrearAuxilio modelo)
        {
            var entidadLista = ListaEntidades();

            var entidad = entidadLista.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);

            if (entidad == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");

            var modeloPrestacion = new Prestacion_MPE()
            {
                CODEMPLEADO = modelo.CodEmpleado,
                CODENTIDAD = entidad.CODENTIDAD                
            };

            return modeloPrestacion;
        }

        public List<Entidad_MH> ListaEntidades()
        {
            // The empty list is replaced by whatever SeleccionarEntidadLista returns.
            List<Entidad_MH> entidadLista = new List<Entidad_MH>();

            using (PrestacionEconomicaPrc fp = new PrestacionEconomicaPrc(Motor))
            {
                entidadLista = fp.SeleccionarEntidadLista();
            }

            return entidadLista;
        }

        /// <summary>
        /// Works out who is requesting. An external user gets type 2 when its employee link has
        /// CODTIPOUSUARIOEXTERNO 1, and 4 otherwise, including when the link is null. An internal
        /// request gets type 1, with the employee as solicitante.
        /// </summary>
        private Auxilio_MPE CargarAuxilio(CrearAuxilio modelo, UsuarioExterno_M usuarioExterno)
        {
            decimal CodSolicitante;
            decimal CodTipoSolicitante;
            string Solicitante;
            if (usuarioExterno != null)
            {
                CodTipoSolicitante = usuarioExterno.UsuarioExternoEmpleado?.CODTIPOUSUARIOEXTERNO == 1 ? 2 : 4;

                var externo = usuarioExterno.UsuarioExterno;

                // A non-numeric document number leaves CodSolicitante at 0.
                if (Validar.EsNumero(externo.NUMERODOCUMENTO)) CodSolicitante = Convert.ToDecimal(externo.NUMERODOCUMENTO); else CodSolicitante = 0;

                // The replace runs a single pass. Example: one empty name part leaves a double
                // space that collapses to one, while two adjacent empty parts still leave a double
                // space.
                Solicitante = (externo.NOMBRE1 + " " + externo.NOMBRE2 + " " + externo.APELLIDO1 + " " + externo.APELLIDO2).Trim().Replace("  ", " ");
            }
            else
            {
                CodTipoSolicitante = 1;

                CodSolicitante = modelo.CodEmpleado;

                Solicitante = _auxiliosBD.ObtenerNombreEmpleado(modelo.CodEmpleado);
            }

            // Every new auxilio starts at the Solicitud step in the Iniciada state.
            var modeloAuxilio = new Auxilio_MPE()
            {
                CODTIPOPRESTACION = modelo.CodTipoPrestacion,
                CODSUBTIPOPRESTACION = modelo.CodSubTipoPrestacion,
                CODTIPOTRAMITE = modelo.CodTipoTramite,
                CODTIPOSOLICITANTE = CodTipoSolicitante,
                CODSOLICITANTE = CodSolicitante,
                SOLICITANTE = Solicitante,
                CODPROCESOPASO = (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
                CODESTADOPRESTACION = (decimal)EstadoPrestacionAuxilioEnum.Iniciada.Id
            };

            return modeloAuxilio;
        }

        private PrestacionInfo_MPE CargarPrestacionInfo(CrearAuxilio modelo)
        {
            using (PrestacionInfoPrc prcInfo = new PrestacionInfoPrc(Motor))
            {
                // Loads the employee's prestación info under the "Auxilio" label.
                return prcInfo.CargarPrestacionInfo(modelo.CodEmpleado, "Auxilio");
            }
        }

        /// <summary>
        /// A null code, or HOMO_REG_AUX not set to "S", returns the input unchanged. Otherwise
        /// alias HOMOREGAUX is looked up by the code. Example: regime 3 mapped to "7" returns 7,
        /// and a blank mapping keeps 3.
        /// </summary>
        private decimal? HomologarRegimenAuxilios(decimal? codRegimenPensiones)
        {
            if (!codRegimenPensiones.HasValue) return codRegimenPensiones;

            var habilita = Motor.LeerConfiguracion2("HOMO_REG_AUX", "N");

            if(habilita != "S") return codRegimenPensiones;

            var valor = Motor.LeerAliasNumero("HOMOREGAUX", codRegimenPensiones.ToString(), "");

            if (!string.IsNullOrWhiteSpace(valor)) return Convert.ToDecimal(valor);

            return codRegimenPensiones;
        }


        #endregion
    }
}
