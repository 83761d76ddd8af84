/*
 * Confirms, loads and applies suspensions, activations and retirements of pension links,
 * dispatching each action code (1, 2 or 3) to the matching PensionadoPrc operation. Interactive
 * edits go through CargarParaEditar and Gestionar, while bulk confirmation goes through Confirmar,
 * which either runs Inicializar then Ejecutar in the same call or stores the list as XML in a new
 * process record that Inicializar(long, string) can read back. Inicializar must run before
 * Ejecutar because it sets the shared _lista and _codProceso. Ejecutar reports progress and the
 * final outcome through ProcesoEstadoPrc under that process code.
 */
namespace EvbeLio.PP.Proceso
{
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using Modelo;
    using EvbeLio.PP.BD;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;

    public class PensionadoActivacionSuspensionPrc : BasePrc, IProceso
    {
        #region Variables Globales

        /// <summary>
        /// Owned by this instance: created in the constructor and disposed in Dispose.
        /// </summary>
        PensionadoActivacionSuspensionBD _pensionadoActivacionSuspensionBD;
        /// <summary>
        /// Process record that every status update in Ejecutar writes to; either supplied to
        /// Inicializar or created there.
        /// </summary>
        private long _codProceso;
        private ProcesoEstadoPrc _procesoEstadoPrc;
        /// <summary>
        /// Items in the form "numVinculacion,codNovedad", set by Inicializar and consumed by
        /// Ejecutar.
        /// </summary>
        List<String> _lista;

        #endregion

        #region Constructores

        public PensionadoActivacionSuspensionPrc(Motor motor) : base(motor)
        {
            _pensionadoActivacionSuspensionBD = new PensionadoActivacionSuspensionBD(this.Motor);
            _procesoEstadoPrc = new ProcesoEstadoPrc(this.Motor);
        }

        #endregion

        #region Metodos override

        /// <summary>
        /// The two owned helpers are disposed only on the explicit path, but the references are
        /// cleared in both cases so later use fails rather than touching disposed objects.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pensionadoActivacionSuspensionBD.Dispose();
                _procesoEstadoPrc.Dispose();
            }

            _pensionadoActivacionSuspensionBD = null;
            _procesoEstadoPrc = null;

            base.Dispose(disposing);
        }

        #endregion

        public void CargarFiltro(PensionadoActivacionSuspensionFiltro_M modelo, out string sqlQuery)
        {
            modelo.FiltroLista = _pensionadoActivacionSuspensionBD.CargarFiltro(modelo, out sqlQuery);
        }

        /// <summary>
        /// Parses a comma-separated configuration value into decimals; the default "0" yields a
        /// single 0, "3,7" yields [3, 7], and any non-numeric entry makes Convert.ToDecimal throw.
        /// </summary>
        public List<decimal> SituacionesLaboralesSuspension()
        {
            var configVal = this.Motor.LeerConfiguracion2("PPNOMPEN_SITLABSUS", "0").Split(',');
            return configVal.Select(x => Convert.ToDecimal(x)).ToList();
        }

        /// <summary>
        /// Throws if the main record is missing, then attaches the link and detail lists and the
        /// e-mail flag. When a last applied action exists it becomes CodAccion, and an unconfirmed
        /// detail row prefills the suspension form (action 1) or the activation form (action 2);
        /// action 3 or no row leaves the forms as loaded.
        /// </summary>
        public PensionadoActivacionSuspension_M CargarParaEditar(decimal numVinculacion)
        {
            PensionadoActivacionSuspension_M resultado = _pensionadoActivacionSuspensionBD.CargarParaEditar(numVinculacion);
            if (resultado == null)
                throw new ApplicationException(String.Format("No fue posible cargar la información de la vinculación {0}", numVinculacion));

            resultado.ActivacionSuspensionVinculacion = _pensionadoActivacionSuspensionBD.CargarVinculacion(numVinculacion);
            resultado.ActivacionSuspensionVinculacionDet = _pensionadoActivacionSuspensionBD.CargarVinculacionDet(numVinculacion);
            resultado.TieneCorreo = this.ValidarExistenciaCorreoElectronico(resultado.CodEmpleado);

            using (PensionadoBD pensionadoBD = new PensionadoBD(this.Motor)) // Siempre creo el PensionadoBD, no el PensionadoPrc porque de lo contrario no hya punto de parda
            {
                if (resultado.UltimaNovedadAplicada.HasValue)
                {
                    resultado.CodAccion = resultado.UltimaNovedadAplicada.Value;

                    VinculacionDet_MPP vinculacionDet = pensionadoBD.SeleccionarVinculacionDetNoConfirmada(numVinculacion);

                    if (vinculacionDet != null)
                    {
                        if (resultado.CodAccion == 1)
                        {
                            // FECHAINI and FECHAINILIQ are read with .Value, so a detail row
                            // without them throws InvalidOperationException here and in the
                            // activation branch.
                            resultado.PensionadoSuspension.FechaSuspension = vinculacionDet.FECHAINI.Value;
                            resultado.PensionadoSuspension.FechaNomina = vinculacionDet.FECHAINILIQ.Value;
                            resultado.PensionadoSuspension.CodCausalSuspension = vinculacionDet.CODSITUACIONLABORAL;
                            resultado.PensionadoSuspension.CodNovedadSuspension = vinculacionDet.CODVINCULACIONNOVEDAD;
                            resultado.PensionadoSuspension.Observaciones = vinculacionDet.OBS;
                        }
                        else if (resultado.CodAccion == 2)
                        {
                            resultado.PensionadoActivacion.FechaActivacion = vinculacionDet.FECHAINI.Value;
                            resultado.PensionadoActivacion.FechaNomina = vinculacionDet.FECHAINILIQ.Value;
                            resultado.PensionadoActivacion.CodCausalActivacion = vinculacionDet.CODSITUACIONLABORAL;
                            resultado.PensionadoActivacion.CodNovedadActivacion = vinculacionDet.CODVINCULACIONNOVEDAD;
                            resultado.PensionadoActivacion.Observaciones = vinculacionDet.OBS;
                        }
                    }
                }
            }

            return resultado;
        }

        /// <summary>
        /// Dispatches on CodAccion: 1 suspends and 2 activates using the matching form, 3 retires,
        /// and any other value throws; ConfirmarRegistro is passed through unchanged.
        /// </summary>
        public void Gestionar(PensionadoActivacionSuspension_M modelo)
        {
            // Siempre creo el PensionadoPrc
            using (PensionadoPrc pensionadoPrc = new PensionadoPrc(this.Motor))
            {
                if (modelo.CodAccion == 1)
                    pensionadoPrc.SuspenderPension(modelo.NumVinculacion, modelo.PensionadoSuspension.FechaSuspension, modelo.PensionadoSuspension.CodCausalSuspension, modelo.PensionadoSuspension.CodNovedadSuspension, modelo.PensionadoSuspension.Observaciones, modelo.ConfirmarRegistro);
                else if (modelo.CodAccion == 2)
                    pensionadoPrc.ActivarPension(modelo.NumVinculacion, modelo.PensionadoActivacion.FechaActivacion, modelo.PensionadoActivacion.CodCausalActivacion, modelo.PensionadoActivacion.CodNovedadActivacion, modelo.PensionadoActivacion.Observaciones, modelo.ConfirmarRegistro);
                else if (modelo.CodAccion == 3)
                {
                    // Retirement is the only action whose date is checked here, before the link
                    // number is copied into the retirement model that RetirarPension receives.
                    if (!modelo.PensionadoRetiro.FechaRetiro.HasValue)
                        throw new ApplicationException("La fecha de retiro es requerida");
                    modelo.PensionadoRetiro.NumVinculacion = modelo.NumVinculacion;
                    pensionadoPrc.RetirarPension(modelo.PensionadoRetiro, modelo.ConfirmarRegistro);
                }
                else
                    throw new ApplicationException(String.Format("Acción desconocida. CodAccion: {0}", modelo.CodAccion));
            }
        }

        #region HG.Proceso.IProceso

        /// <summary>
        /// Entry point for a stored process: the XML has the shape that Confirmar serializes, and
        /// the existing process code is reused.
        /// </summary>
        public void Inicializar(long codProceso, string paramXML)
        {
            ParamConfirmarActivacionSuspension param = (ParamConfirmarActivacionSuspension)Xml.Deserializar(typeof(ParamConfirmarActivacionSuspension), paramXML);
            this.Inicializar(param.Lista, codProceso);
        }

        /// <summary>
        /// With a positive code the existing record is set to "P" at 0% with the item count; with 0
        /// a new "CAS" record is created. A null list counts as 0 items, and the returned code is
        /// also kept for Ejecutar.
        /// </summary>
        public long Inicializar(List<String> lista, long codProceso = 0)
        {
            _lista = lista;
            int contador = _lista?.Count() ?? 0;
            string mensaje = string.Format("Confirmación de activaciones y suspensiones. {0} registro(s) seleccionado(s)", contador);
            if (codProceso > 0)
            {
                _codProceso = codProceso;
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensaje, 0);
            }
            else
            {
                _codProceso = _procesoEstadoPrc.Nuevo(mensaje, "CAS");
            }
            return _codProceso;
        }

        /// <summary>
        /// The argument is ignored; the list and process code come from Inicializar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Processes each item and keeps going when one fails, recording the error on that link. A
        /// malformed item ("12,1,5" or "12,x") throws outside the inner try, so it ends the whole
        /// run with status "E". Per-item outcomes are tallied into the final "T" message.
        /// </summary>
        public void Ejecutar()
        {
            // Passed unchanged as NumeroAA on every automatic retirement.
            int numeroAAConfirmado = 9999;
            try
            {
                int registros = 0;
                int cumplieron = 0;
                int noCumplieron = 0;
                int porcentaje = 0;
                registros = _lista?.Count() ?? 0;

                // An empty or null list finishes the process before the permission check and the
                // audit entry are reached.
                if (registros == 0)
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay registros para procesar. Proceso Terminado.", 100);
                    return;
                }

                Motor.Seguridad.Permiso("ActivacionSuspension", "E");
                Motor.Auditoria.Pista("PP", "ActivacionSuspension", "E", "Confirmación de activaciones y suspensiones");

                int contador = 1;
                string[] actual = null;
                decimal numVinculacionActual = 0;
                decimal codNovedad = 0;
                using (PensionadoPrc pensionadoPrc = new PensionadoPrc(this.Motor))
                {
                    foreach (string item in _lista)
                    {
                        actual = item.Split(',');
                        if (actual.Length != 2 || !Validar.EsNumero(actual[0]) || !Validar.EsNumero(actual[1]))
                            throw new ApplicationException("No fue posible procesar el valor de entrada. Valor: " + item);
                        try
                        {
                            numVinculacionActual = Convert.ToDecimal(actual[0]);
                            codNovedad = Convert.ToDecimal(actual[1]);

                            // Integer division: with 250 items, item 1 gives 0%, item 100 gives
                            // 40% and item 250 gives 100%. Status is written only for the first
                            // item, every hundredth item and the last, which limits writes on
                            // large lists.
                            porcentaje = contador * 100 / registros;
                            if (contador == 1 || contador % 100 == 0 || contador == registros)
                                _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("Confirmación de activaciones y suspensiones. Procesando vinculación {0}.", numVinculacionActual), porcentaje);

                            Pensionado_MPP pensionado = pensionadoPrc.SeleccionarPensionado(numVinculacionActual);

                            // Counts the flags marked "S"; automatic confirmation is refused when
                            // more than one action is recommended, leaving that link to the manual
                            // path.
                            int acciones = 0;
                            if (pensionado.POSIBLESUSPENSION == "S") acciones++;
                            if (pensionado.POSIBLEACTIVACION == "S") acciones++;
                            if (pensionado.POSIBLERETIRO == "S") acciones++;

                            if (acciones > 1)
                                throw new ApplicationException("No puede usar esta opción para registros que tienen mas de una acción recomendada. Utilice la opción manual para decidir que acción aplicar");

                            // The novedad code from the input selects the action, and the dates
                            // and codes come from the stored pensioner record rather than from the
                            // caller.
                            switch (codNovedad)
                            {
                                case 1:
                                    if (!pensionado.SUSPENSIONFECHA.HasValue || !pensionado.SUSPENSIONCODSITUACION.HasValue || !pensionado.SUSPENSIONCODNOVEDAD.HasValue)
                                        throw new ApplicationException("No fue posible cargar la información requerida para confirmar el registro");
                                    pensionadoPrc.SuspenderPension(numVinculacionActual, pensionado.SUSPENSIONFECHA.Value, pensionado.SUSPENSIONCODSITUACION.Value, pensionado.SUSPENSIONCODNOVEDAD.Value, "Confirmado automáticamente", true);
                                    break;
                                case 2:
                                    if (!pensionado.ACTIVACIONFECHA.HasValue || !pensionado.ACTIVACIONCODSITUACION.HasValue || !pensionado.ACTIVACIONCODNOVEDAD.HasValue)
                                        throw new ApplicationException("No fue posible cargar la información requerida para confirmar el registro");
                                    pensionadoPrc.ActivarPension(numVinculacionActual, pensionado.ACTIVACIONFECHA.Value, pensionado.ACTIVACIONCODSITUACION.Value, pensionado.ACTIVACIONCODNOVEDAD.Value, "Confirmado automáticamente", true);
                                    break;
                                case 3:
                                    if (!pensionado.RETIROFECHA.HasValue || !pensionado.RETIROCODCAUSA.HasValue)
                                        throw new ApplicationException("No fue posible cargar la información requerida para confirmar el registro");

                                    decimal codTdoNumerico = Decimal.Parse(Motor.LeerConfiguracion2("PENACTSUS_CODTDAA", "0")); // Se usa porque acá no se hace validación del código de tipo de documento
                                    PensionadoRetiro_M modeloRetiro = new PensionadoRetiro_M()
                                    {
                                        NumVinculacion = numVinculacionActual,
                                        FechaRetiro = pensionado.RETIROFECHA.Value,
                                        CodCausalRetiro = pensionado.RETIROCODCAUSA.Value,
                                        FechaAA = pensionado.FECHACONSULTARNEC,
                                        NumeroAA = numeroAAConfirmado,
                                        CodTipoDocumento = pensionado.FECHACONSULTARNEC.HasValue ? codTdoNumerico : (decimal?)null,
                                        Observaciones = "Confirmado automáticamente"
                                    };
                                    pensionadoPrc.RetirarPension(modeloRetiro, confirmarRegistro: true);
                                    break;
                                default:
                                    throw new ApplicationException(String.Format("Acción desconocida. CodAccion: {0}", codNovedad));
                            }

                            contador++;
                            cumplieron++;
                        }
                        catch (Exception exc)
                        {
                            // Catches any failure for this item, including the
                            // ApplicationExceptions thrown above, so one bad link does not stop
                            // the rest.
                            string msgErrorActual = UtilHGPrc.ObtenerCadenaMensajeException(exc);
                            pensionadoPrc.ActualizarErrorSusActRet(numVinculacionActual, msgErrorActual);
                            noCumplieron++;
                        }
                    }
                }

                _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format(" Proceso Terminado. Se procesaron {0} prestaciones ({1} existosa(s) y {2} fallida(s)).", registros, cumplieron, noCumplieron), 100);
            }
            catch (ApplicationException exc)
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + exc.Message + ".", 100);
            }
            catch (Exception exc)
            {
                // Unexpected exceptions are also passed to UtilHG.EventoCatch before the status is
                // closed.
                string msgError = UtilHGPrc.ObtenerCadenaMensajeException(exc);
                UtilHG.EventoCatch(exc);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + msgError + ".", 100);
            }
        }

        #region Orquestador y Akka

        /// <summary>
        /// When configuration PENACTSUS_EJEHEP is not "S" (default "S"), the list is processed
        /// synchronously and the call returns only after Ejecutar ends. Otherwise it only inserts a
        /// "CAS" process record holding the serialized list and returns its code without processing
        /// anything.
        /// </summary>
        public long Confirmar(List<String> lista)
        {
            bool ejecutarEnHEP = this.Motor.LeerConfiguracion2("PENACTSUS_EJEHEP", "S") == "S";
            long codProceso = 0;
            if (!ejecutarEnHEP)
            {
                codProceso = this.Inicializar(lista);
                this.Ejecutar();
            }
            else
            {
                ParamConfirmarActivacionSuspension param = new ParamConfirmarActivacionSuspension()
                {
                    Lista = lista,
                };
                string paramXML = Xml.Serializar(param);
                using (ProcesoEstadoBD procesoEstadoBD = new ProcesoEstadoBD(this.Motor))
                {
                    codProceso = procesoEstadoBD.Insertar("Confirmación de activaciones y suspensiones", "CAS", paramXML);
                }
            }

            return codProceso;
        }

        #endregion

        #endregion

        /// <summary>
        /// Passes the link and action code straight to PensionadoBD.QuitarMarcaPensionado using a
        /// short-lived connection object.
        /// </summary>
        public void QuitarMarca(decimal numVinculacion, decimal codAccion)
        {
            using (PensionadoBD pensionadoBD = new PensionadoBD(this.Motor))
            {
                pensionadoBD.QuitarMarcaPensionado(numVinculacion, codAccion);
            }
        }

        private bool ValidarExistenciaCorreoElectronico(decimal codEmpleado)
        {
            return _pensionadoActivacionSuspensionBD.ValidarExisteCorreoElectronico(codEmpleado);
        }
    }
}
