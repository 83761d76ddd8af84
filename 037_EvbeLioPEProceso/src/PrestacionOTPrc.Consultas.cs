/*
 * Reads OT prestación records through the _prestacionOTBD data layer and turns them into
 * decisions: which user receives a case, which step and state follow a step that ended as
 * finished, returned, expired or desisted, and whether an action is allowed in the current state.
 * The three assignment methods share one pattern. Each reuses the user already recorded for a
 * numbered assignment slot while that user is active. Otherwise it asks the data layer for a user
 * under a role and an object key built from the prestación's codes, and throws when none is found.
 * The state checks compare CODESTADOPRESTACION, as text, against comma-separated lists read from
 * configuration or aliases, so list entries must match the decimal's ToString form exactly. Most
 * other public methods hand straight through to the data layer, and the static validators open
 * their own PrestacionOTBD so they can run without an instance.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using FendaNo.Modelo.PE;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using HistoriaOTFondoPrivado_M = EvbeLio.PE.Modelo.HistoriaOTFondoPrivado_M;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using TipoPrestacionOT_MPE = EvbeLio.PE.Modelo.TipoPrestacionOT_MPE;
using DesistirOTViewModel = FendaNo.Modelo.PE.TO.DesistirOTViewModel_TO;
using ProcesoAccionOT_M = FendaNo.Modelo.PE.TO.ProcesoAccionOT_M_TO;
using FendaNo.Modelo.Particular.PE;
using EnumTipoPrestacion = EvbeLio.PE.Modelo.EnumTipoPrestacion;
using EstadoPrestacionOT_MPE = EvbeLio.PE.Modelo.EstadoPrestacionOT_MPE;
using AliasNumeroDet_MH = EvbeLio.PP.Modelo.AliasNumeroDet_MH;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionOTPrc : EVROLIN.HG.Proceso.BasePrc
    {
        // 1 - ConvertAPresOTFondoPrivado
        public List<HistoriaOTFondoPrivado_M> ConvertAPresOTFondoPrivado(decimal codPrestacion, List<HistoriaFondoPrivado_M> listobjeto)
        {
            // Copies each private-fund history row into the OT model. Every row is stamped with
            // the given codPrestacion and EsPrevio "S", and SemanasStr is the text form of
            // Semanas. An empty input list yields an empty list.
            var list = listobjeto.Select(fp => new HistoriaOTFondoPrivado_M
            {
                CodPensionFondoPrivado = fp.CodPensionFondoPrivado,
                CodPrestacion = codPrestacion,
                CodFondoPrivado = fp.CodFondoPrivado,
                FechaIni = fp.FechaIni,
                FechaFin = fp.FechaFin,
                Dias = fp.Dias,
                FondoPrivado = fp.FondoPrivado,
                Semanas = fp.Semanas,
                Salario = fp.Salario,
                DiasDivididos = fp.DiasDivididos,
                SemanasStr = fp.Semanas.ToString(),
                EsPrevio = "S"
            }).ToList();
            return list;
        }


        // 2 - ObtenerUsuarioDocumentos
        public string ObtenerUsuarioDocumentos(decimal codPrestacion, decimal codTipoPrestacion)
        {
            // Looks up the assignment recorded for slot 1. The same slot number is later passed to
            // ObtenerUsuarioAsignar, so the reuse check and the fresh assignment refer to the same
            // slot.
            PresOTAsignacionDet_MPE asigna = _prestacionOTBD.SeleccionarAsignaDte(codPrestacion, 1);
            if (asigna != null)
            {
                // The earlier user is reused only when the record belongs to slot 1 and
                // UsuariosSED reports INACTIVO as "N". Any other flag value, null included, falls
                // through to a fresh assignment.
                if (asigna.CODASIGNACION == 1)
                {
                    Usuario_MH usua = UsuariosSED(asigna.USUARIO);
                    if (usua.INACTIVO == "N")
                        return asigna.USUARIO;
                }
            }
            // A fresh user comes from role 2 under the key
            // GestionarDocumentosOT-{codTipoPrestacion}-{CODTIPOTRAMITE}. For example, type 4 with
            // procedure 7 gives GestionarDocumentosOT-4-7. The type part comes from the argument,
            // while the procedure part comes from the loaded prestación.
            PrestacionOT_VPE prestacionOT = SeleccionarPrestacionOT(codPrestacion);
            var objeto = "GestionarDocumentosOT-" + codTipoPrestacion + "-" + prestacionOT.CODTIPOTRAMITE;
            var tipoAsigna = "U";
            List<decimal> listRoles = new List<decimal> { 2 };
            string usuaAsignar = _prestacionOTBD.ObtenerUsuarioAsignar(objeto, tipoAsigna, listRoles, 1);
            // A blank or null result from the data layer becomes an exception that names the
            // object key, so callers never receive an empty user.
            if (String.IsNullOrWhiteSpace(usuaAsignar))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + objeto + ".");

            return usuaAsignar;
        }

        // 3 - ObtenerUsuarioAsignar
        public string ObtenerUsuarioAsignar(decimal codPrestacion)
        {
            // Follows the same reuse-then-assign pattern for slot 2 and role 3. Here the key
            // GestionarOT-{CODTIPOPRESTACION}-{CODTIPOTRAMITE} is built entirely from the stored
            // prestación.
            PresOTAsignacionDet_MPE asigna = _prestacionOTBD.SeleccionarAsignaDte(codPrestacion, 2);
            if (asigna != null)
            {
                // Checking CODASIGNACION keeps a record that belongs to another slot from being
                // reused.
                if (asigna.CODASIGNACION == 2)
                {
                    Usuario_MH usua = UsuariosSED(asigna.USUARIO);
                    if (usua.INACTIVO == "N")
                        return asigna.USUARIO;
                }
            }
            PrestacionOT_VPE prestacionOT = SeleccionarPrestacionOT(codPrestacion);
            var objeto = "GestionarOT-" + prestacionOT.CODTIPOPRESTACION + "-" + prestacionOT.CODTIPOTRAMITE;
            var tipoAsigna = "U";
            List<decimal> listRoles = new List<decimal> { 3 };
            string usuaAsignar = _prestacionOTBD.ObtenerUsuarioAsignar(objeto, tipoAsigna, listRoles, 2);
            if (String.IsNullOrWhiteSpace(usuaAsignar))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + objeto + ".");

            return usuaAsignar;
        }

        // 4 - ObtenerUsuarioAsignarGALBEDEX
        public string ObtenerUsuarioAsignarGALBEDEX(decimal codPrestacion)
        {
            // Slot 3 is resolved against the GALBEDEX user source instead of UsuariosSED. A null
            // user is tolerated and treated as not reusable, and no CODASIGNACION check is made on
            // the returned record.
            PresOTAsignacionDet_MPE asigna = _prestacionOTBD.SeleccionarAsignaDte(codPrestacion, 3);
            if (asigna != null)
            {
                Usuario_MFM usuaGALBEDEX = UsuariosGalbedex(asigna.USUARIO);
                if (usuaGALBEDEX != null && usuaGALBEDEX.INACTIVO == "N")
                    return asigna.USUARIO;
            }
            PrestacionOT_VPE prestacionOT = SeleccionarPrestacionOT(codPrestacion);
            var objeto = "GestionarOT-" + prestacionOT.CODTIPOPRESTACION + "-" + prestacionOT.CODTIPOTRAMITE;
            // The key becomes CoordinadorPEOT only when configuration PREOT_REPMAN_HF reads "S"
            // (default "N") and no slot 3 assignment existed at all. A recorded but inactive user
            // keeps the GestionarOT key.
            var repoManual = Motor.LeerConfiguracion2Galbedex("PREOT_REPMAN_HF", "N");
            if (asigna == null && repoManual == "S")
                objeto = "CoordinadorPEOT";

            List<decimal> listRoles = new List<decimal> { 9 };
            // Role 9 and slot 3 go to the GALBEDEX-specific lookup, which takes no assignment
            // type.
            string usuaAsignar = _prestacionOTBD.ObtenerUsuarioAsignarGALBEDEX(objeto, listRoles, 3);
            if (String.IsNullOrWhiteSpace(usuaAsignar))
                throw new ApplicationException("Error asignando usuario GALBEDEX a la prestación. No existen usuarios asignados al rol " + objeto + ".");

            return usuaAsignar;
        }

        // 5 - SeleccionarProcesoAccion
        public ProcesoAccionOT_M SeleccionarProcesoAccion(decimal codPrestacion, decimal codProcesoPaso, EnumEstadoPaso estadoPaso, string respuestaNegada = "N")
        {
            // Maps the step just completed, and how it ended, to the next step and the new
            // prestación state. The prestación is loaded first because several branches also
            // depend on its current state, procedure type, parent type or payment type.
            var prestacion = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);

            if (prestacion == null)
                throw new ApplicationException("No se encontro una prestación para definir el siguiente paso");

            // The code is cast straight to the enum. A value with no matching member reaches no
            // case and ends in the exception below.
            var pasoActual = (EnumProcesoPasoOT)codProcesoPaso;

            switch (pasoActual)
            {
                // When radication finishes from RadicadaOT or PteInfoOT, the case goes to
                // validation. From RechazadaPreOT it skips straight to post-validation. Any other
                // state, or any non-finished outcome, falls to the exception.
                case EnumProcesoPasoOT.RadicaOT:
                    if (estadoPaso == EnumEstadoPaso.Finalizado)
                    {
                        if (prestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacionOT.RadicadaOT || prestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacionOT.PteInfoOT)
                            return NuevoProcesoAccion(EnumProcesoPasoOT.ValidaSolicitudOT, EnumEstadoPrestacionOT.EnValidacionOT);
                        else if (prestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacionOT.RechazadaPreOT)
                            return NuevoProcesoAccion(EnumProcesoPasoOT.PostValidaSolicitudOT, EnumEstadoPrestacionOT.EnPostValidacionOT);
                    }
                    break;

                // A return here sends the case back to RadicaOT with PteInfoOT, one of the states
                // RadicaOT accepts on its next finish, so this loop can repeat.
                case EnumProcesoPasoOT.ValidaSolicitudOT:
                    if (estadoPaso == EnumEstadoPaso.Finalizado)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoOT.PostValidaSolicitudOT, EnumEstadoPrestacionOT.EnPostValidacionOT);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Devuelto)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoOT.RadicaOT, EnumEstadoPrestacionOT.PteInfoOT);
                    }
                    break;

                // A finish branches on the current state. AjusteReintegroOT goes to the pension
                // letter, AjustePagoOT goes to new settlement data, and every other state goes to
                // resolution.
                case EnumProcesoPasoOT.PostValidaSolicitudOT:
                    if (estadoPaso == EnumEstadoPaso.Finalizado)
                    {
                        if (prestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacionOT.AjusteReintegroOT)
                            return NuevoProcesoAccion(EnumProcesoPasoOT.ExpedirCartaPensionOT, EnumEstadoPrestacionOT.EmitiendoCartaPensionOT);
                        else if (prestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacionOT.AjustePagoOT)
                            return NuevoProcesoAccion(EnumProcesoPasoOT.NuevaInfoLiquidacion, EnumEstadoPrestacionOT.EnInfoLiquidacionOT);
                        else
                            return NuevoProcesoAccion(EnumProcesoPasoOT.ResolucionOT, EnumEstadoPrestacionOT.EnResolucionOT);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Devuelto)
                    {
                        // Returning sets RechazadaPreOT, so the next RadicaOT finish comes
                        // straight back to post-validation without passing ValidaSolicitudOT.
                        return NuevoProcesoAccion(EnumProcesoPasoOT.RadicaOT, EnumEstadoPrestacionOT.RechazadaPreOT);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Expirada)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoOT.RegistroNominaOT, EnumEstadoPrestacionOT.PtePagoOT);
                    }
                    break;

                // The order of checks matters on finish: EsSancionMora first, then NegadaOT, then
                // substitution with cuota parte, then the default. NegadaOT yields the same result
                // as the default, so its only effect is to skip the substitution check. For
                // example, a Sustitucion child whose pension row has ESCUOTAPARTE "S", not sanción
                // and not NegadaOT, goes to CobrarCartaOT.
                case EnumProcesoPasoOT.ResolucionOT:
                    if (estadoPaso == EnumEstadoPaso.Finalizado)
                    {
                        if (EsSancionMora(prestacion.CODTIPOTRAMITE))
                            return NuevoProcesoAccion(EnumProcesoPasoOT.RegistroNominaOT, EnumEstadoPrestacionOT.ActivadaConsignaSancionOT);
                        else if (prestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacionOT.NegadaOT)
                            return NuevoProcesoAccion(EnumProcesoPasoOT.RegistroNominaOT, EnumEstadoPrestacionOT.AprobadaResolucionOT);

                        if (prestacion.CODTIPOPRESTACIONPADRE == (decimal)EnumTipoPrestacion.Sustitucion)
                        {
                            // The pension row is read only for substitution children, and only its
                            // ESCUOTAPARTE flag is used.
                            var prestacionPen = _prestacionOTBD.SeleccionarPrestacionPen(codPrestacion);
                            if (prestacionPen.ESCUOTAPARTE == "S")
                                return NuevoProcesoAccion(EnumProcesoPasoOT.CobrarCartaOT, EnumEstadoPrestacionOT.CobrarCartaOT);
                        }

                        return NuevoProcesoAccion(EnumProcesoPasoOT.RegistroNominaOT, EnumEstadoPrestacionOT.AprobadaResolucionOT);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Devuelto)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoOT.PostValidaSolicitudOT, EnumEstadoPrestacionOT.EnPostValidacionOT);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Expirada)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoOT.RegistroNominaOT, EnumEstadoPrestacionOT.PromotorInfoCompletaOT);
                    }
                    break;

                case EnumProcesoPasoOT.CobrarCartaOT:
                    if (estadoPaso == EnumEstadoPaso.Finalizado)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoOT.RegistroNominaOT, EnumEstadoPrestacionOT.AprobadaResolucionOT);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Devuelto)
                    {
                        // A return sends the case back to ResolucionOT with state CobrarCarta,
                        // which differs from the CobrarCartaOT state set on the way in.
                        return NuevoProcesoAccion(EnumProcesoPasoOT.ResolucionOT, EnumEstadoPrestacionOT.CobrarCarta);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Expirada)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoOT.RegistroNominaOT, EnumEstadoPrestacionOT.PromotorInfoCompletaOT);
                    }
                    break;

                // For sanción mora procedures a finish jumps to the pension letter, and every
                // other type goes to new settlement data. Expiry is handled only for sanción mora;
                // other types reach the exception.
                case EnumProcesoPasoOT.RegistroNominaOT:
                    if (estadoPaso == EnumEstadoPaso.Finalizado)
                    {
                        if (EsSancionMora(prestacion.CODTIPOTRAMITE))
                            return NuevoProcesoAccion(EnumProcesoPasoOT.ExpedirCartaPensionOT, EnumEstadoPrestacionOT.EmitiendoCartaPensionOT);

                        return NuevoProcesoAccion(EnumProcesoPasoOT.NuevaInfoLiquidacion, EnumEstadoPrestacionOT.EnInfoLiquidacionOT);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Expirada)
                    {
                        if (EsSancionMora(prestacion.CODTIPOTRAMITE))
                            return NuevoProcesoAccion(EnumProcesoPasoOT.ActivacionNominaOT, EnumEstadoPrestacionOT.RegistroNominasOT);
                    }
                    break;

                case EnumProcesoPasoOT.NuevaInfoLiquidacion:
                    if (estadoPaso == EnumEstadoPaso.Finalizado)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoOT.ValidacionNominaOT, EnumEstadoPrestacionOT.PteAprobacionNominaOT);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Devuelto)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoOT.PostValidaSolicitudOT, EnumEstadoPrestacionOT.InfoLiquidacionDevueltaOT);
                    }
                    break;

                // Payment type 1 skips payroll activation and goes straight to the pension letter.
                case EnumProcesoPasoOT.ValidacionNominaOT:
                    if (estadoPaso == EnumEstadoPaso.Finalizado)
                    {
                        if (prestacion.CODTIPOPAGO == 1)
                            return NuevoProcesoAccion(EnumProcesoPasoOT.ExpedirCartaPensionOT, EnumEstadoPrestacionOT.EmitiendoCartaPensionOT);

                        return NuevoProcesoAccion(EnumProcesoPasoOT.ActivacionNominaOT, EnumEstadoPrestacionOT.PteIngresoNominaOT);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Devuelto)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoOT.PostValidaSolicitudOT, EnumEstadoPrestacionOT.ValidacionNominaDevueltaOT);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Desistida)
                    {
                        // respuestaNegada defaults to "N" and is read only in this desisted
                        // branch. Both outcomes move to ActivacionNominaOT and differ only in the
                        // state they set.
                        if (respuestaNegada == "S")
                            return NuevoProcesoAccion(EnumProcesoPasoOT.ActivacionNominaOT, EnumEstadoPrestacionOT.NegadaAprobacionNominaOT);

                        return NuevoProcesoAccion(EnumProcesoPasoOT.ActivacionNominaOT, EnumEstadoPrestacionOT.RegistroNominasOT);
                    }
                    break;

                // The letter steps form a chain: expedite, then notify, then OnBase. A return from
                // notification goes back to expediting, and a return from OnBase goes back to
                // notification.
                case EnumProcesoPasoOT.ExpedirCartaPensionOT:
                    if (estadoPaso == EnumEstadoPaso.Finalizado)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoOT.NotificarCartaPensionOT, EnumEstadoPrestacionOT.NotificarCartaPensionOT);
                    }
                    break;

                case EnumProcesoPasoOT.NotificarCartaPensionOT:
                    if (estadoPaso == EnumEstadoPaso.Finalizado)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoOT.OnBaseCartaPensionOT, EnumEstadoPrestacionOT.OnBaseCartaPensionOT);
                    }
                    else if (estadoPaso == EnumEstadoPaso.Devuelto)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoOT.ExpedirCartaPensionOT, EnumEstadoPrestacionOT.NotificacionCartaPensionDevueltaOT);
                    }
                    break;

                case EnumProcesoPasoOT.OnBaseCartaPensionOT:
                    // OnBaseCartaPensionOT handles only a return. A finish there has no next step
                    // and reaches the exception.
                    if (estadoPaso == EnumEstadoPaso.Devuelto)
                    {
                        return NuevoProcesoAccion(EnumProcesoPasoOT.NotificarCartaPensionOT, EnumEstadoPrestacionOT.NotificarCartaPensionOT);
                    }
                    break;
            }

            // Every combination not matched above, including break-outs and steps absent from the
            // switch, ends here. The method therefore either returns a next action or throws, and
            // the message gives both names and numeric codes for the step and the state.
            throw new ApplicationException($"El escenario de la prestación {codPrestacion} para el paso {pasoActual} ({codProcesoPaso}) y el estado de paso {estadoPaso} ({(decimal)estadoPaso}) no está contemplado en el flujo de la prestación");

        }

        /// <summary>
        /// Packs the two enum values as decimals into the result. Other fields of the model keep
        /// their defaults.
        /// </summary>
        private ProcesoAccionOT_M NuevoProcesoAccion(EnumProcesoPasoOT siguientePaso, EnumEstadoPrestacionOT nuevoEstado)
        {
            return new ProcesoAccionOT_M
            {
                CODPROCESOPASOSIGUIENTE = (decimal)siguientePaso,
                CODESTADOPRESTACION = (decimal)nuevoEstado,
            };
        }
        
        // 6 - Selecciones y auxiliares
        public PrestacionOT_VPE SeleccionarPrestacionOT(decimal codPrestacion)
        {
            // These selectors return whatever the data layer returns, null included, without
            // further checks.
            return _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
        }

        public PrestacionOTPen_MPE SeleccionarPrestacionPen(decimal codPrestacion)
        {
            return _prestacionOTBD.SeleccionarPrestacionPen(codPrestacion);
        }
        
        public TipoPrestacionOT_MPE SeleccionarTipoPrestacionOT(decimal codTipoPrestacion)
        {
            return _prestacionOTBD.SeleccionarTipoPrestacionOT(codTipoPrestacion);
        }

        public TipoTramiteOT_MPE SeleccionarTipoTramite(decimal codTipoTramite)
        {
            return _prestacionOTBD.SeleccionarTipoTramite(codTipoTramite);
        }

        public DatosEmpleadoOT SeleccionarEmpleadoOT(decimal codPrestacion)
        {
            return _prestacionOTBD.SeleccionarEmpleadoOT(codPrestacion);
        }

        public PrestacionOTRepresenta_MPE SeleccionarRepresentante(decimal codPrestacion)
        {
            return _prestacionOTBD.SeleccionarRepresentante(codPrestacion);
        }

        public bool ExisteApoderado(decimal codPrestacion)
        {
            return _prestacionOTBD.ExisteApoderado(codPrestacion);
        }

        // 7 - Actualizaciones
        public FalloOT SeleccionarFalloOT(decimal codPrestacion)
        {
            // A missing ruling gives an empty FalloOT rather than null. Null compliance and
            // mandate dates become DateTime.MinValue, and AplicaValorCostas is true only for "S".
            var fallo = _prestacionOTBD.SeleccionarFalloOT(codPrestacion);
            if (fallo == null) return new FalloOT();

            return new FalloOT
            {
                Juzgado = fallo.JUZGADO,
                CodTipoFallo = fallo.CODTIPOFALLO,
                NumProceso = fallo.NUMPROCESO,
                FechaEjecutoria = fallo.FECHAEJECUTORIA,
                CodTipoDocumentoDemte = fallo.CODTIPODOCUMENTODEMTE,
                Nombre1Demte = fallo.NOMBRE1DEMTE,
                Nombre2Demte = fallo.NOMBRE2DEMTE,
                Apellido1Demte = fallo.APELLIDO1DEMTE,
                Apellido2Demte = fallo.APELLIDO2DEMTE,
                NumdocumentoDemte = fallo.NUMDOCUMENTODEMTE,
                FechaCumplimiento = fallo.FECHACUMPLIMIENTO ?? DateTime.MinValue,
                FechaMandamiento = fallo.FECHAMANDAMIENTO ?? DateTime.MinValue,
                CodInstancia = fallo.CODINSTANCIA,
                FechaInstancia = fallo.FECHAINSTANCIA,
                AplicaValorCostas = fallo.APLICAVALORCOSTAS == "S"
            };
        }

        public decimal ObtenerBasico(string numDocumento, decimal codTipoDocumento, DateTime fecha)
        {
            // Calls AccionEsquemaPensionadosApi with action code 3 through a PrestacionPrc that
            // shares this Motor and is disposed afterwards. A null Basico becomes 0, so callers
            // cannot tell a missing value from a zero.
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                AccionEsquemaPensionadosResult respuesta = prestacionPrc.AccionEsquemaPensionadosApi(3, new AccionEsquemaPensionados_M
                {
                    CodTipoDocumento = codTipoDocumento,
                    NumeroDocumento = numDocumento,
                    Fecha = fecha
                });

                return respuesta.Basico ?? 0;
            }
        }

        /// <summary>
        /// These update methods hand their arguments unchanged to the data layer.
        /// </summary>
        public void ActualizarDiasFondosPrivados(decimal codPrestacion, decimal? totalDiasPrivados)
        {
            _prestacionOTBD.ActualizarDiasFondosPrivados(codPrestacion, totalDiasPrivados);
        }

        public void ActualizarPensionRefOT(PrestacionOTPen_MPE prestacion)
        {
            _prestacionOTBD.ActualizarPensionRefOT(prestacion);
        }

        public void ActualizarFechaStatus(decimal codPrestacion, DateTime? fechaStatus)
        {
            _prestacionOTBD.ActualizarFechaStatus(codPrestacion, fechaStatus);
        }

        /// <summary>
        /// This overload takes the reference fields one by one, and the next one takes them as a
        /// PrestacionOTData_M. Both pass tipo through unchanged.
        /// </summary>
        public void ActualizarRadicadosRefOT(decimal codPrestacion, decimal? codPrestacionRef, string numeroRadicadoRef, DateTime? fechaRadicadoRef, string numeroActoRef, DateTime? fechaActoRef, DateTime? fechaNotificacionRef, DateTime? fechaPagoRef, decimal? valorPagoRef, string tipo)
        {
            _prestacionOTBD.ActualizarRadicadosRefOT(codPrestacion, codPrestacionRef, numeroRadicadoRef, fechaRadicadoRef, numeroActoRef, fechaActoRef, fechaNotificacionRef, fechaPagoRef, valorPagoRef, tipo);
        }

        public void ActualizarRadicadosRefOT(PrestacionOTData_M respuesta)
        {
            _prestacionOTBD.ActualizarRadicadosRefOT(respuesta);
        }

        public void ActualizarRadicadosPensionRefOT(PrestacionOTData_M respuesta)
        {
            _prestacionOTBD.ActualizarRadicadosPensionRefOT(respuesta);
        }

        // 8 - Desistir
        public DesistirOTViewModel CargarDesistir(decimal codPrestacion)
        {
            // Builds the desistance screen text from message DESISOTP1 by replacing the
            // {TIPOPRESTACION}, {NUMERORADICADO} and {CODPRESTACION} placeholders.
            var viewModel = new DesistirOTViewModel();

            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                viewModel.CodPrestacion = codPrestacion;

                var prestacionOT = SeleccionarPrestacionOT(codPrestacion);
                var tipoPrestacion = _prestacionOTBD.SeleccionarTipoPrestacionOT(prestacionOT.CODTIPOPRESTACION);
                string paramTipoPrestacion = tipoPrestacion.TIPOPRESTACION.ToString();

                // The message code is quoted through Motor.Sql.Cadena before being joined into the
                // query text.
                var mensaje = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("DESISOTP1"), "Configurar mensaje DESISOTP1");
                string mensajeStr = mensaje.ToString();

                // {NUMERORADICADO} falls back to the prestación code when the radicado is blank.
                // For example, a blank radicado with CODPRESTACION 1500 puts "1500" in both
                // placeholders.
                viewModel.DesistirParte1 = mensajeStr.Replace("{TIPOPRESTACION}", paramTipoPrestacion)
                                                    .Replace("{NUMERORADICADO}", (!String.IsNullOrWhiteSpace(prestacionOT.NUMERORADICADO) ? prestacionOT.NUMERORADICADO : prestacionOT.CODPRESTACION.ToString()))
                                                    .Replace("{CODPRESTACION}", prestacionOT.CODPRESTACION.ToString());
            }
            return viewModel;
        }

        public void Desistir(DesistirOTViewModel desistirModelo, string usuarioDesiste = "")
        {
            var prestacion = SeleccionarPrestacionOT(desistirModelo.CodPrestacion);

            // The allowed states come from configuration PREOTESTDES as a comma list of decimals,
            // with default "0". With "3,5", a prestación in state 5 may desist and one in state 4
            // throws.
            var codEstadosDes = Motor.LeerConfiguracion2EF("PREOTESTDES", "0").Split(',').Select(x => Convert.ToDecimal(x)).ToList();
            if (!codEstadosDes.Contains(prestacion.CODESTADOPRESTACION))
                throw new ApplicationException("No puede desistir esta prestación");

            // The recorded desistance carries the type code, motive, observation and user.
            // usuarioDesiste defaults to an empty string.
            _prestacionOTBD.ProcesoActualizarDesistimiento(desistirModelo.CodPrestacion, prestacion.CODTIPOPRESTACION, desistirModelo.CodMotivoDesistimiento, desistirModelo.ObsDesistimiento, usuarioDesiste);
        }

        // 9 - Tiempos y listados
        public List<ValidarSolicitudOT_M> SeleccionarPrestacionOTXEstado(decimal estadoTiempo)
        {
            return _prestacionOTBD.SeleccionarPrestacionOTXEstado(estadoTiempo);

        }

        public bool EsOrdenValido(decimal codPrestacion)
        {
            // With HABORDGES at "S" (the default), a prestación may be worked only if it is first
            // in the "G" filter list. With any other value, every prestación is accepted.
            var permitirOrdenGestionar = ConfiguracionOtrosTramites(Motor, "HABORDGES", "S") == "S";

            if (permitirOrdenGestionar)
            {
                PrestacionOTFiltroViewModel modeloFiltro = new PrestacionOTFiltroViewModel { TipoConsulta = "G" };
                CargarFiltro(modeloFiltro);

                var prestacionOTVM = modeloFiltro.FiltroLista?.FirstOrDefault();

                // A null or empty filter list also rejects, since there is no first item to
                // compare.
                if (prestacionOTVM == null || prestacionOTVM.CodPrestacion != codPrestacion)
                    return false;
            }

            return true;
        }

        public void ActualizarLiquidar(decimal codPrestacion, decimal codTipoPrestacion, string liquidar)
        {
            _prestacionOTBD.ActualizarLiquidar(codPrestacion, codTipoPrestacion, liquidar);
        }

        // Métodos Privados
        private int CalcularEdad(DateTime fechaNacimiento, DateTime hoy)
        {
            // Takes the year difference and subtracts one when hoy falls before the birthday
            // within that year. For example, a birthday one day after hoy's month and day, with a
            // 24-year difference, gives 23.
            int edad = hoy.Year - fechaNacimiento.Year;
            if (hoy.Month < fechaNacimiento.Month || (hoy.Month == fechaNacimiento.Month && hoy.Day < fechaNacimiento.Day))
                edad--;
            return edad;
        }

        public static void ValidarAccionXPrestacion(Motor motor, decimal codPrestacion, string codAccion)
        {
            PrestacionOT_VPE prestacion;

            // This static entry point opens its own PrestacionOTBD, disposes it once the state is
            // read, and then delegates with that state code.
            using(var prestacionOTBD = new PrestacionOTBD(motor))
            {
                prestacion = prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
            }

            ValidarAccionXEstado(motor, prestacion.CODESTADOPRESTACION, codAccion);
        }

        public static void ValidarAccionXEstado(Motor motor, decimal codEstadoPrestacion, string codAccion)
        {
            EstadoPrestacionOT_MPE estado;

            using (var prestacionOTBD = new PrestacionOTBD(motor))
            {
                // The state record is used only for the error message. The ?. operator leaves the
                // name blank when no record exists.
                estado = prestacionOTBD.SeleccionarEstadoOT(codEstadoPrestacion);
            }

            // Allowed states for the action come from alias PREOTCONF/codAccion as a comma list
            // and are compared as strings. With the default "0", only state 0 passes.
            var codigosEstados = motor.LeerAliasNumero("PREOTCONF", codAccion, "0").Split(',');

            if (!codigosEstados.Contains(codEstadoPrestacion.ToString()))
                throw new ApplicationException("Esta acción no esta permitida para el estado actual en el que se encuentra la prestación. Estado: " + estado?.ESTADOPRESTACION);
        }

        public bool ValidarEstadoEfecto(decimal codPrestacion, string codEntrada)
        {
            var prestacion = SeleccionarPrestacionOT(codPrestacion);

            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                // Alias OTESTEFE/codEntrada lists, in CODSALIDA, the states in which the action
                // takes effect. A missing alias throws, because no default list is assumed.
                AliasNumeroDet_MH aliasEstado = prestacionPrc.SeleccionarAlias("OTESTEFE", codEntrada);

                if (aliasEstado == null)
                    throw new ApplicationException("Debe parametrizar el alias OTESTEFE-" + codEntrada + " para identificar si puede ejecutar la acción con el estado actual de la prestación");

                var codigoEstadosEfecto = aliasEstado.CODSALIDA.Split(',');

                // Unlike ValidarAccionXEstado, this returns false instead of throwing when the
                // state is not listed.
                return codigoEstadosEfecto.Any(x => x == prestacion.CODESTADOPRESTACION.ToString());
            }
        }

        /// <summary>
        /// A static variant that loads the prestación through its own data layer. It throws on a
        /// mismatch only when retornarError is true and otherwise returns the result.
        /// </summary>
        public static bool ValidarEstadoEfecto(Motor motor, decimal codPrestacion, string codEntrada, bool retornarError)
        {
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(motor))
            {
                using (var prestacionOTBD = new PrestacionOTBD(motor))
                {
                    var prestacion = prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);

                    AliasNumeroDet_MH aliasEstado = prestacionPrc.SeleccionarAlias("OTESTEFE", codEntrada);

                    if (aliasEstado == null)
                        throw new ApplicationException("Debe parametrizar el alias OTESTEFE-" + codEntrada + " para identificar si puede ejecuar la acción con el estado actual de la prestación");

                    var codigoEstadosEfecto = aliasEstado.CODSALIDA.Split(',');

                    var efecta = codigoEstadosEfecto.Any(x => x == prestacion.CODESTADOPRESTACION.ToString());

                    if (!efecta && retornarError)
                        throw new ApplicationException("El estado actual de la prestación no permite la ejecución de esta acción");

                    return efecta;
                }
            }
        }
    }
}
