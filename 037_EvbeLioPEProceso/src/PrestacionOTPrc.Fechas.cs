/*
 * Derives the dates and pension amounts of an OT pension benefit from the pension benefit it
 * references, then stores them. Both public entry points follow the same path. They load the
 * referenced pension record and its pensioner, and take base dates from the pensioner with the
 * record as fallback. Configured retirement and dictamen rules can then override those dates, and
 * a computed prescription date can replace the effective date. Finally the pension amounts are
 * copied and the status date is saved with GuardarDiasDivididos. CalcularFechasPensionOT does all
 * of this inline and also calls ActualizarRadicadosPensionRefOT, while ObtenerFechasPensionOT
 * splits the steps into helpers and returns the result; every helper opens its own Prc object in a
 * using block.
 */
using Microsoft.SharePoint.Client;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using static Microsoft.SharePoint.Client.ClientContext;
using Bd = EvbeLio.FM.BD;
using Fm = EvbeLio.FM.Modelo;
using Cl = EvbeLio.CL.Modelo;
using Cl1 = EvbeLio.CL.Proceso;
using Pp = EvbeLio.PP.Proceso;
using Hg = EvbeLio.HG.Modelo;
using BdPE = EvbeLio.PE.BD;
using MpePE = EvbeLio.PE.Modelo;


namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Tipos de Prcesos de Generacion o Calculo
    /// </summary>
    public partial class PrestacionOTPrc : BasePrc
    {
        /// <summary>
        /// Fills a PrestacionOTData_M for the given benefit and persists it, returning without
        /// saving anything when the reloaded OT record has no reference code (null or 0). The
        /// tramite and prestacion type codes come from the record reloaded by
        /// SeleccionarPrestacionOT, while CODMOTIVO and FECHADICTAMEN come from the argument.
        /// </summary>
        public void CalcularFechasPensionOT(FendaNo.Modelo.PE.PrestacionOTPen_MPE prestacion)
        {
            var respuesta = new MpePE.PrestacionOTData_M()
            {
                CodPrestacion = prestacion.CODPRESTACION,
                Tipo = "PEN"
            };

            var PrestacionOT = SeleccionarPrestacionOT(prestacion.CODPRESTACION);

            // pensionado starts as a new object rather than null, so if neither lookup below runs,
            // the pension data block at the end still copies values from this empty object.
            var pensionado = new MpePE.PensionadoOTDatos();
            var prestacionpension = new FendaNo.Modelo.PE.PrestacionPension_MPE();

            if ((PrestacionOT.CODPRESTACIONREF == null) || (PrestacionOT.CODPRESTACIONREF == 0))
            { return; }

            using (var prestacionpensionPrc = new PrestacionPensionPrc(Motor))
            {
                prestacionpension = prestacionpensionPrc.SeleccionarPrestacionPension((decimal)PrestacionOT.CODPRESTACIONREF);

                // The NUMVINCULACIONREF lookup is preferred; NUMERORADICADO is used only when
                // there is no NUMVINCULACIONREF and it is not blank.
                if (prestacionpension?.NUMVINCULACIONREF != null)
                {
                    pensionado = ConsultarPensionadosOT((decimal)prestacionpension.NUMVINCULACIONREF);
                }

                if ((prestacionpension?.NUMVINCULACIONREF == null) && (!string.IsNullOrWhiteSpace(prestacionpension?.NUMERORADICADO)))
                {
                    pensionado = ConsultarPensionadosOT(prestacionpension.NUMERORADICADO);
                }
            }

            // Pensioner dates win and the pension record's dates are the fallback; the Ref fields
            // keep these base values even after later steps overwrite FechaStatus and
            // FechaEfectividad.
            respuesta.FechaStatus = pensionado?.FechaStatus ?? prestacionpension?.FECHASTATUS;
            respuesta.FechaEfectividad = pensionado?.FechaEfectividad ?? prestacionpension?.FECHAEFECTIVIDAD;

            respuesta.FechaStatusRef = pensionado?.FechaStatus ?? prestacionpension?.FECHASTATUS;
            respuesta.FechaEfectividadRef = pensionado?.FechaEfectividad ?? prestacionpension?.FECHAEFECTIVIDAD;
            respuesta.FechaPrescripcionRef = prestacionpension?.FECHAPRESCRIPCION;

            // >> Fecha Retiro <<

            var lstFechaRetiro = (from d in Motor.LeerConfiguracion2("PREOT_TRA_FECRET", "3").Split(',')
                                  select decimal.Parse(d)).ToList();

            // PREOT_TRA_FECRET (default "3") lists tramite type codes whose retirement date
            // replaces both the status and the effective date; a null retirement date leaves both
            // as they were. Every comma-separated entry must parse as a decimal, or decimal.Parse
            // throws.
            if (lstFechaRetiro.Contains(PrestacionOT.CODTIPOTRAMITE))
            {
                // Asignar las fechas de retiro as Status y efectividad
                using (var solicitudprestacionpensionPrc = new SolicitudPrestacionPensionPrc(Motor))
                {
                    var fecharetiro = solicitudprestacionpensionPrc.ObtenerFechaRetiro(PrestacionOT.CODPRESTACION);

                    respuesta.FechaStatus = fecharetiro ?? respuesta.FechaStatus;
                    respuesta.FechaEfectividad = fecharetiro ?? respuesta.FechaEfectividad;
                }
            }
            
            // >> Fecha Dictamen <<

            var lstFechaDictamen = (from d in Motor.LeerConfiguracion2("PREOT_MOT_FECEFE", "0").Split(',')
                                    select decimal.Parse(d)).ToList();

            // PREOT_MOT_FECEFE defaults to "0". This runs after the retirement rule, so for a
            // listed motive a non-null dictamen date overrides the effective date even when a
            // retirement date was just set.
            if (prestacion.CODMOTIVO != null  && lstFechaDictamen.Contains((decimal)prestacion.CODMOTIVO))
            {
                using (var solicitudprestacionpensionPrc = new SolicitudPrestacionPensionPrc(Motor))
                {
                    respuesta.FechaEfectividad = prestacion.FECHADICTAMEN ?? respuesta.FechaEfectividad;
                }
            }

            // >> Fecha Presentación <<
            var fechapresentacionXTipoPresTipoTra = decimal.Parse(Motor.LeerConfiguracion2($"PREOT_FPRE_{PrestacionOT.CODTIPOPRESTACION}{PrestacionOT.CODTIPOTRAMITE}", "0"));
            // The key joins the two type codes with no separator: prestacion type 5 with tramite
            // 12 gives PREOT_FPRE_512, as does type 51 with tramite 2. A value of 1 picks the
            // status date, 2 picks the effective date, and anything else uses today; a missing
            // date also falls back to today.
            var fechaDefinida = DateTime.Today;

            switch (fechapresentacionXTipoPresTipoTra)
            {
                case var p when p == 1:
                    fechaDefinida = respuesta.FechaStatus ?? DateTime.Today;
                    break;
                case var p when p == 2:
                    fechaDefinida = respuesta.FechaEfectividad ?? DateTime.Today;
                    break;
                default:
                    fechaDefinida = DateTime.Today;
                    break;
            }

            // A non-null prescription date replaces the effective date, and null leaves it
            // unchanged.
            respuesta.FechaPrescripcion = ObtenerFechaPrescripcionOT(PrestacionOT, fechaDefinida);
            respuesta.FechaEfectividad = respuesta.FechaPrescripcion ?? respuesta.FechaEfectividad;

            // >> Datos de la Pensión <<
            if (pensionado != null)
            {
                // The status amount pairs with the status date and ValorMesada with the effective
                // date, and the Ref fields receive the same values.
                respuesta.ValorMesadaStatus = pensionado.ValorStatus;
                respuesta.ValorMesadaEfectividad = pensionado.ValorMesada;

                respuesta.ValorMesadaStatusRef = pensionado.ValorStatus;
                respuesta.ValorMesadaEfectividadRef = pensionado.ValorMesada;
                respuesta.NumVinculacionRef = pensionado.NumVinculacionRef;
                respuesta.Identificador = pensionado.IdentificadorRef;
            }

            // Actualizar fechas en prestacionOT
            ActualizarRadicadosPensionRefOT(respuesta);

            // Guardar fecha en la prestacionOT
            GuardarDiasDivididos(respuesta.CodPrestacion, respuesta.FechaStatus ?? DateTime.Now);

        }

        /// <summary>
        /// Returns a limit date when fechaDefinida is older than the prescription window, and null
        /// otherwise. It also returns null when the referenced pension record is missing; a null
        /// reference is sent as 0. The window length N comes from PREOTFECHAPRESANIOS, which
        /// defaults to 3.
        /// </summary>
        private DateTime? ObtenerFechaPrescripcionOT(MpePE.PrestacionOT_VPE prestacionOT, DateTime fechaDefinida)
        {
            using (var prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                var prestacion = prestacionPensionPrc.SeleccionarPrestacionPension(prestacionOT.CODPRESTACIONREF ?? 0);
                if (prestacion == null)
                    return null;

                // CALCULAR LA FECHA DE PRESCRIPCION
                int antiguedadPRESCRIPCION = Convert.ToInt32(Motor.LeerConfiguracion2("PREOTFECHAPRESANIOS", "3"));
                // The window initially begins N years before today.
                DateTime fechalimite = DateTime.Today.AddYears(antiguedadPRESCRIPCION * -1);
                var estado_respuesta = (from d in Motor.LeerAliasNumero("PREOTCONF", "ESTPRESCRIPCION", "0").Split(',')
                        select decimal.Parse(d)).ToList();
                var prestaciones = _prestacionOTBD.PrestacionOTLista(prestacion.CODPRESTACION);
                // Only OT benefits of the same pension whose state appears in ESTPRESCRIPCION
                // count, and the newest request is taken first.
                prestaciones = (from d in prestaciones where estado_respuesta.Contains(d.CODESTADOPRESTACION) orderby d.FECHASOLICITUD descending select d).ToList();

                // If fechaDefinida already lies inside the last N years, no request can change the
                // outcome and the result is null.
                if (fechaDefinida < fechalimite)
                {
                    foreach (var item in prestaciones)
                    {
                        // Each request on or after the current limit pushes the limit back to N
                        // years before that request. Example with N=3: the limit starts at today
                        // minus 3 years. A request 1 year ago moves it to today minus 4 years, and
                        // a request 3.5 years ago is then inside that range and moves it to today
                        // minus 6.5 years.
                        if (item.FECHASOLICITUD >= fechalimite)
                        {
                            fechalimite = item.FECHASOLICITUD;
                            fechalimite = fechalimite.AddYears(antiguedadPRESCRIPCION * -1);
                        }
                    }

                    // The value returned is the extended limit itself, not fechaDefinida, and only
                    // a fechaDefinida older than that limit produces it.
                    if (fechaDefinida < fechalimite)
                    {
                        return fechalimite;
                    }
                }
                return null;
            }
        }

        // Funciones

        public MpePE.PrestacionOTData_M ObtenerFechasPensionOT(FendaNo.Modelo.PE.PrestacionOTPen_MPE prestacionOT)
        {
            // Unlike CalcularFechasPensionOT, this reads every code from the argument without
            // reloading it, returns the result, and does not call ActualizarRadicadosPensionRefOT.
            // With no reference code it returns a result holding only CodPrestacion and Tipo and
            // saves nothing.
            var respuesta = new MpePE.PrestacionOTData_M()
            {
                CodPrestacion = prestacionOT.CODPRESTACION,
                Tipo = "PEN"
            };

            if ((prestacionOT.CODPRESTACIONREF == null) || (prestacionOT.CODPRESTACIONREF == 0))
            { return respuesta; }

            var datosPension = ObtenerDatosPension((decimal) prestacionOT.CODPRESTACIONREF);

            var prestacionpension = datosPension.prestacionpension;
            var pensionado = datosPension.pensionado;

            // The order matters. Base dates come first, then the overrides. The prescription step
            // reads the overridden dates and may replace FechaEfectividad, and the amounts are
            // copied last.
            AsignarFechasBase(respuesta, prestacionpension, pensionado);
            AsignarFechaStatusXFechaEfectividad(prestacionOT, respuesta);
            CalcularPrescripcion(prestacionOT, respuesta);
            AsignarValoresPension(respuesta, pensionado);

            // When no status date was found, the current date and time are saved instead.
            GuardarDiasDivididos(respuesta.CodPrestacion, respuesta.FechaStatus ?? DateTime.Now);

            return respuesta;
        }

        /// <summary>
        /// pensionado stays null when the pension record is missing or has neither
        /// NUMVINCULACIONREF nor a non-blank NUMERORADICADO, and in that case AsignarValoresPension
        /// does nothing.
        /// </summary>
        private (FendaNo.Modelo.PE.PrestacionPension_MPE prestacionpension, MpePE.PensionadoOTDatos pensionado) ObtenerDatosPension(decimal codPrestacionRef)
        {
            FendaNo.Modelo.PE.PrestacionPension_MPE prestacionpension = null;
            MpePE.PensionadoOTDatos pensionado = null;

            using (var prestacionpensionPrc = new PrestacionPensionPrc(Motor))
            {
                prestacionpension = prestacionpensionPrc.SeleccionarPrestacionPension(codPrestacionRef);

                if (prestacionpension?.NUMVINCULACIONREF != null)
                    pensionado = ConsultarPensionadosOT((decimal)prestacionpension.NUMVINCULACIONREF);
                else if (!string.IsNullOrWhiteSpace(prestacionpension?.NUMERORADICADO))
                    pensionado = ConsultarPensionadosOT(prestacionpension.NUMERORADICADO);
            }

            return (prestacionpension, pensionado);
        }

        private void AsignarFechasBase(MpePE.PrestacionOTData_M respuesta, FendaNo.Modelo.PE.PrestacionPension_MPE prestacionpension, MpePE.PensionadoOTDatos pensionado)
        {
            // When both sources are null, every date in the result stays null.
            respuesta.FechaStatus = pensionado?.FechaStatus ?? prestacionpension?.FECHASTATUS;
            respuesta.FechaEfectividad = pensionado?.FechaEfectividad ?? prestacionpension?.FECHAEFECTIVIDAD;

            respuesta.FechaStatusRef = pensionado?.FechaStatus ?? prestacionpension?.FECHASTATUS;
            respuesta.FechaEfectividadRef = pensionado?.FechaEfectividad ?? prestacionpension?.FECHAEFECTIVIDAD;
            respuesta.FechaPrescripcionRef = prestacionpension?.FECHAPRESCRIPCION;
        }

        /// <summary>
        /// Applies the retirement rule and then the dictamen rule, using the same configuration
        /// keys and precedence as the inline steps of CalcularFechasPensionOT.
        /// </summary>
        private void AsignarFechaStatusXFechaEfectividad(FendaNo.Modelo.PE.PrestacionOTPen_MPE prestacionOT, MpePE.PrestacionOTData_M respuesta)
        {
            var lstFechaRetiro = (from d in Motor.LeerConfiguracion2("PREOT_TRA_FECRET", "3").Split(',') select decimal.Parse(d)).ToList();

            if (lstFechaRetiro.Contains(prestacionOT.CODTIPOTRAMITE))
            {
                using (var solicitudrestacionpensionPrc = new SolicitudPrestacionPensionPrc(Motor))
                {
                    var fecharetiro = solicitudrestacionpensionPrc.ObtenerFechaRetiro(prestacionOT.CODPRESTACION);

                    respuesta.FechaStatus = fecharetiro ?? respuesta.FechaStatus;
                    respuesta.FechaEfectividad = fecharetiro ?? respuesta.FechaEfectividad;
                }
            }

            var lstFechaDictamen = (from d in Motor.LeerConfiguracion2("PREOT_MOT_FECEFE", "0").Split(',') select decimal.Parse(d)).ToList();

            if (prestacionOT.CODMOTIVO != null && lstFechaDictamen.Contains((decimal)prestacionOT.CODMOTIVO))
            {
                using (var solicitudrestacionpensionPrc = new SolicitudPrestacionPensionPrc(Motor))
                {
                    respuesta.FechaEfectividad = prestacionOT.FECHADICTAMEN ?? respuesta.FechaEfectividad;
                }
            }
        }

        private void CalcularPrescripcion(FendaNo.Modelo.PE.PrestacionOTPen_MPE prestacionOT, MpePE.PrestacionOTData_M respuesta)
        {
            DateTime fechaDefinida;

            // The criterio key is built the same way as in CalcularFechasPensionOT: 1 selects the
            // status date, 2 the effective date, and any other value uses today.
            var criterio = decimal.Parse(Motor.LeerConfiguracion2($"PREOT_FPRE_{prestacionOT.CODTIPOPRESTACION}{prestacionOT.CODTIPOTRAMITE}", "0"));

            if (criterio == 1)
            {
                fechaDefinida = respuesta.FechaStatus ?? DateTime.Today;
            }
            else if (criterio == 2)
            {
                fechaDefinida = respuesta.FechaEfectividad ?? DateTime.Today;
            }
            else
            {
                fechaDefinida = DateTime.Today;
            }

            // A null reference becomes 0 and is passed on to SeleccionarPrestacionPension, which
            // must then find no record for the result to be null.
            respuesta.FechaPrescripcion = ObtenerFechaPrescripcionOT(prestacionOT.CODPRESTACIONREF ?? 0, fechaDefinida);
            respuesta.FechaEfectividad = respuesta.FechaPrescripcion ?? respuesta.FechaEfectividad;
        }

        /// <summary>
        /// Performs the same window calculation as the overload that takes a PrestacionOT_VPE, but
        /// receives only the reference code.
        /// </summary>
        private DateTime? ObtenerFechaPrescripcionOT(decimal codPrestacionRef, DateTime fechaDefinida)
        {
            using (var prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                var prestacion = prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacionRef);
                if (prestacion == null)
                    return null;

                int antiguedadPRESCRIPCION = Convert.ToInt32(Motor.LeerConfiguracion2("PREOTFECHAPRESANIOS", "3"));
                DateTime fechalimite = DateTime.Today.AddYears(antiguedadPRESCRIPCION * -1);

                var estado_respuesta = (from d in Motor.LeerAliasNumero("PREOTCONF", "ESTPRESCRIPCION", "0").Split(',') select decimal.Parse(d)).ToList();
                var prestaciones = _prestacionOTBD.PrestacionOTLista(prestacion.CODPRESTACION);

                prestaciones = (from d in prestaciones where estado_respuesta.Contains(d.CODESTADOPRESTACION) orderby d.FECHASOLICITUD descending select d).ToList();

                if (fechaDefinida < fechalimite)
                {
                    foreach (var item in prestaciones)
                    {
                        if (item.FECHASOLICITUD >= fechalimite)
                        {
                            fechalimite = item.FECHASOLICITUD;
                            fechalimite = fechalimite.AddYears(antiguedadPRESCRIPCION * -1);
                        }
                    }

                    if (fechaDefinida < fechalimite)
                    {
                        return fechalimite;
                    }
                }

                return null;
            }
        }

        private void AsignarValoresPension(MpePE.PrestacionOTData_M respuesta, MpePE.PensionadoOTDatos pensionado)
        {
            // Without a pensioner, the amount fields and identifiers are left unset.
            if (pensionado == null)
                return;

            respuesta.ValorMesadaStatus = pensionado.ValorStatus;
            respuesta.ValorMesadaEfectividad = pensionado.ValorMesada;

            respuesta.ValorMesadaStatusRef = pensionado.ValorStatus;
            respuesta.ValorMesadaEfectividadRef = pensionado.ValorMesada;
            respuesta.NumVinculacionRef = pensionado.NumVinculacionRef;
            respuesta.Identificador = pensionado.IdentificadorRef;
        }



        // Lista todas los procesos de la prestacion
        public List<FendaNo.Modelo.PE.ProcesoPrestacionOT_MPE> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            // Passes straight through to _prestacionOTBD, which supplies the list contents and
            // their order.
            return _prestacionOTBD.SeleccionarProcesoPrestacion(codPrestacion);
        }

        public FendaNo.Modelo.PE.ProcesoPrestacionOT_MPE ProcesoPrestacion(decimal codProcesoPrestacion)
        {
            return _prestacionOTBD.ProcesoPrestacion(codProcesoPrestacion);
        }

        public FendaNo.Modelo.PE.ProcesoPrestacionOT_MPE SeleccionarProcesoPrestacionOT(decimal codProceso)
        {
            return _prestacionOTBD.SeleccionarProcesoPrestacionOT(codProceso);
        }



        public FendaNo.Modelo.PE.ProcesoPrestacionOT_MPE SeleccionarUltimoProcesoPrestacion(decimal codPrestacion)
        {
            // Which process counts as the last one is decided by _prestacionOTBD.
            return _prestacionOTBD.SeleccionarUltimoProcesoPrestacion(codPrestacion);
        }


        public string SelectTipoPresXCodTipoPrestacion(decimal codTipoPrestacion)
        {
            // Delegates to TipoPresXCodTipoPrestacion and returns its string unchanged.
            return TipoPresXCodTipoPrestacion(codTipoPrestacion);
        }


    }
}
