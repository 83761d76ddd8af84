using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using ClosedXML.Excel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polly;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using FendaNo.Modelo.PE;
using SolicitudPrestacionPensionViewModel = EvbeLio.PE.Modelo.SolicitudPrestacionPensionViewModel;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;
using HistoriaLabConsolidadaViewModel = FendaNo.Modelo.PE.HistoriaLabConsolidadaViewModel;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionPensionPrc : BasePrc
    {
        /// <summary>
        /// This returns null when the web service gives no pension type, when no subtype matches,
        /// or when any exception is raised by the call.
        /// </summary>
        public decimal? DefinirSubTipoPension(SolicitudPrestacionPensionViewModel solicitudPrestacionPension)
        {
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    // Action 4 of the pensioner service is queried by the employee's document type
                    // and number.
                    AccionEsquemaPensionadosResult resultado = prestacionPrc.AccionEsquemaPensionadosApi(4,
                     new AccionEsquemaPensionados_M
                     {
                         CodTipoDocumento = solicitudPrestacionPension.Empleado.CODTIPODOCUMENTO,
                         NumeroDocumento = solicitudPrestacionPension.Empleado.NUMDOCUMENTO
                     });

                    if (resultado.CodPensionTipo == null)
                        return null;

                    return _prestacionPensionBD.ObtenerSubTipoXTipoPension(solicitudPrestacionPension.CodTipoPension, resultado.CodPensionTipo.Value)?.CODSUBTIPOPENSION;
                }

            }
            catch
            {
                // Error al invocar el servicio WebApi EsquemaPensionado
                return null;
            }

        }


        /// <summary>
        /// Obtener días de cotización con base en la información de la prestación
        /// Maneja el fondo privado con vendedores exceptuados de manera independiente de la historaia laboral
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codPrestacion"></param>
        /// <param name="fechaDesde"></param>
        /// <param name="contarDelistaFondoPrivado"> Banderas para contar el tiempo acumulado por fondo privado y que no se registra en
        /// la historia laboral</param>
        /// <param name="contarColpenPublico"></param>
        /// <param name="contarCetil"></param>
        /// <param name="fechaCorte"></param>
        /// <returns></returns>
        public int ObtenerDiasTotal(decimal codEmpleado, decimal codPrestacion, DateTime? fechaDesde = null, bool? contarDelistaFondoPrivado = true,
            bool? contarColpenPublico = true,
            bool? contarCetil = true,
            DateTime? fechaCorte = null)
        {
            // The new calculation is the default. It takes the employee from the request record
            // and ignores codEmpleado.
            if (Motor.LeerConfiguracion2("PREPEN_CALDIANEW", "S") == "S")
                return ObtenerDiasTotalNew(codPrestacion, fechaDesde, contarDelistaFondoPrivado, contarColpenPublico, contarCetil, fechaCorte);
            string codFondoColpensiones = ConfiguracionPrestacionPension(Motor, "CODFONCOLPENSIONES", "");

            PrestacionInfo_MPE preser = SeleccionarPrestacionInfo(codPrestacion);
            // When no cut-off date is passed, the pension request's own cut-off is used.
            fechaCorte = fechaCorte.HasValue ? fechaCorte : SeleccionarPrestacionPension(codPrestacion).FECHACORTE;

            //Consultamos Lista de Regimenes 793
            decimal[] codRegLey33de1985 = ObtenerArrayDecimal("LEY33DE1985", "202");

            //Consultamos Lista de fondos A.F.P 793 
            decimal[] fondosprivados = ObtenerArrayDecimal("CODFONPRIVADO", "");

            //SLTM-2502: Se consulta el valor de codigos de fondo privado manejados por la entidad para colpensiones
            if (string.IsNullOrWhiteSpace(codFondoColpensiones))
                throw new ApplicationException("Debe configurar el código de fondo que identifica a colpensiones. Alias: PREPENCONF, CodEntrada: CODFONCOLPENSIONES");

            // Every comma-separated entry must parse as a decimal. A trailing comma leaves an
            // empty entry, and Convert.ToDecimal throws on it.
            var codFondoColpensionesLista = codFondoColpensiones.Split(',').ToList().Select(x => Convert.ToDecimal(x));

            //SLTM-2502: Se valida que el listado de fondos manejados por la entidad este configurado
            if (fondosprivados.ToList().Count < 1)
                throw new ApplicationException("Debe configurar los códigos de fondos que identifican a Fondos Privados. Alias: PREPENCONF, CodEntrada: CODFONPRIVADO");

            int diasCotizados = 0;


            // Solo se tiene encuenta los cargues de fondos privados y el vendedor exceptuado
            List<HistoriaFondoPrivado_M> listaFondosprivados = new List<HistoriaFondoPrivado_M>();

            // 1. Ley 33
            if (contarDelistaFondoPrivado.Value)
            {
                // In this path the fund history is normalized before the Law 33 filter. The new
                // path filters first and normalizes afterwards.
                listaFondosprivados = CargarHistoriaFondosNormalizadas(
                                            this.CargarHistoriaFondosPrivados(codPrestacion, fechaDesde), fechaCorte.Value);

                // Si el régimen es ley 33, sólo se cuenta colpensiones, fondo privado y vendedor exceptuado
                if (preser.CODREGIMENPENSION != null && codRegLey33de1985.Contains(preser.CODREGIMENPENSION.Value))
                {
                    var nuevaLista = new List<HistoriaFondoPrivado_M>();

                    if (contarColpenPublico.Value)
                        nuevaLista.AddRange(listaFondosprivados.FindAll(x => (codFondoColpensionesLista.Contains(x.CodFondoPrivado))));

                    // Los fondos que no son privados ni son los generados por los vendedores exceptuados corresponen a colpensiones privado.
                    if (contarCetil.Value)
                        nuevaLista.AddRange(listaFondosprivados.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado)
                                                                            && !codFondoColpensionesLista.Contains(x.CodFondoPrivado)));

                    listaFondosprivados = nuevaLista;
                }

            }

            using (HistoriaLabConsolidadaPrc historiaLabPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                // Se filtro la lista solamente con los registros en TL_HISTORIALABORALCONSOLIDADA en el que se inicio o finalizo un contrato. Estos
                // registros son los que generan tiempo cotizado
                var informacionCargadaPrestacion = historiaLabPrc.SeleccionarListaXEmpleado(codEmpleado, fechaDesde)
                                                                 .FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);

                // Se unifica en la misma lista los dos objetos de HL y los Fondos Privados y se carga de esta manera la historia laboral definitiva
                // con respecto a los registros que deben ser tenidos en cuenta
                foreach (HistoriaFondoPrivado_M lista in listaFondosprivados)
                    informacionCargadaPrestacion.Add(new HistoriaLabConsolidada_MPP
                    {
                        FECHAINI = lista.FechaIni,
                        FECHAFIN = lista.FechaFin
                    });

                // Se filtra y se cargan los registros correspondientes en la nueva historia laboral consolidada
                // Se agrega en la nueva colección para simular consolidación en TL_HISTORIALABORALCONSOLIDADA
                // SLTM-2338 Consolida la Historia laboral consolidada con indentificador de cotizacion y se procesa. 
                var historiaFiltrada = historiaLabPrc.CargarHistoriaLabNormalizada(informacionCargadaPrestacion, fechaCorte);

                // Se calculan los días cotizados
                foreach (HistoriaLabConsolidada_MPP registro in historiaFiltrada)
                {
                    // The start is clamped to fechaDesde when one is given. An open-ended record
                    // runs to the cut-off date, and the record's absence days are subtracted.
                    // Unlike the new path, the result is not floored at zero.
                    diasCotizados += EVROLIN.HG.Comun.Fecha.DiferenciaDias((fechaDesde != null) ? ((registro.FECHAINI > fechaDesde) ? registro.FECHAINI : fechaDesde.Value) : registro.FECHAINI,
                                                                      (registro.FECHAFIN == null) ? fechaCorte.Value : registro.FECHAFIN.GetValueOrDefault()) - Convert.ToInt32(registro.DIASAUSENCIAS.GetValueOrDefault());

                }

            }
            return diasCotizados;
        }

        public int ObtenerDiasTotalNew(decimal codPrestacion, DateTime? fechaDesde = null, bool? contarDelistaFondoPrivado = true,
                                    bool? contarColpenPublico = true,
                                    bool? contarCetil = true,
                                    DateTime? fechaCorte = null)
        {
            using (HistoriaLabConsolidadaPrc historiaLabPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                fechaCorte = fechaCorte.HasValue ? fechaCorte.Value : SeleccionarPrestacionPension(codPrestacion).FECHACORTE;
                PrestacionInfo_MPE prestacion = SeleccionarPrestacionInfo(codPrestacion);
                PrestacionPension_MPE prestacionpension = SeleccionarPrestacionPension(codPrestacion);
                // Se filtro la lista solamente con los registros en TL_HISTORIALABORALCONSOLIDADA en el que se inicio o finalizo un contrato. Estos
                // registros son los que generan tiempo cotizado
                var informacionCargadaPrestacion = historiaLabPrc.SeleccionarListaXEmpleado(prestacion.CODEMPLEADO, fechaDesde)
                                                                 .FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);
                // Se encaserilla la data por fincluir aqui por vendedor ...
                List<HistoriaFondoPrivado_M> listaFondosprivados = new List<HistoriaFondoPrivado_M>();
                //Consultamos el codigo de fondos privados de colpensiones
                var codFondoColpensionesLista = CodigosFondoColpensiones(Motor);

                //Realiza el conteo de los fondos privados.
                if (contarDelistaFondoPrivado.Value)
                {
                    listaFondosprivados = CargarHistoriaFondosPrivados(codPrestacion, fechaDesde);

                    //Consultamos Lista de Regimenes 793
                    decimal[] codRegLey33de1985 = ObtenerArrayDecimal("LEY33DE1985", "202");

                    //Consultamos Lista de fondos A.F.P 793
                    decimal[] fondosprivados = ObtenerArrayDecimal("CODFONPRIVADO", "");

                    // Si el régimen es ley 33, sólo se cuenta colpensiones, fondo privado y vendedor exceptuado
                    if (prestacion.CODREGIMENPENSION != null && codRegLey33de1985.Contains(prestacion.CODREGIMENPENSION.Value))
                    {
                        var nuevaLista = new List<HistoriaFondoPrivado_M>();
                        nuevaLista.AddRange(listaFondosprivados.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado) && !codFondoColpensionesLista.Contains(x.CodFondoPrivado)));

                        if (contarColpenPublico.Value)
                            nuevaLista.AddRange(listaFondosprivados.FindAll(x => (codFondoColpensionesLista.Contains(x.CodFondoPrivado))));

                        listaFondosprivados = nuevaLista;
                    }

                }

                // CETIL history is loaded only when contarCetil is set. Otherwise it stays null,
                // and both later uses are guarded by the same flag.
                var listaHlCetil = contarCetil.Value ? CargarHistoriaLaboralCetil(prestacion.CODEMPLEADO) : null;

                // Normalización registros HL consolidada
                var informacionCargadaPrestacionHLC = historiaLabPrc.CargarHistoriaLabNormalizada(informacionCargadaPrestacion, fechaCorte);

                // Normalización de vendedores exceptuados
                var informacionCargadaFondosPrestacionHLC = CargarHistoriaFondosNormalizadas(listaFondosprivados, fechaCorte.Value);

                // Normalización CETIL
                var informacionCargadaPrestacionCetilHLC = contarCetil.Value
                                                            ? CargarHistoriaCetilNormalizada(listaHlCetil, fechaCorte.Value)
                                                            : null;

                /// Se unifica en la misma lista los objetos de HL y los Fondos Privados normalizados
                List<HistoriaLabConsolidada_MPP> informacionNormalizada = new List<HistoriaLabConsolidada_MPP>();
                informacionNormalizada.AddRange(informacionCargadaPrestacionHLC);
                informacionNormalizada.AddRange(HistoriaFondoAHistoriaLab(informacionCargadaFondosPrestacionHLC));
                if (contarCetil.Value) informacionNormalizada.AddRange(HistoriaCetilAHistoriaLab(informacionCargadaPrestacionCetilHLC));

                // Se consolida la información normalizada
                var informacionFinalCargada = historiaLabPrc.CargarHistoriaLabNormalizada(informacionNormalizada, fechaCorte);

                int diasCotizados = 0;
                // Se calculan los días cotizados
                foreach (HistoriaLabConsolidada_MPP registro in informacionFinalCargada.OrderBy(x => x.FECHAINI))
                {
                    DateTime inicio = fechaDesde != null ? registro.FECHAINI > fechaDesde.Value ? registro.FECHAINI : fechaDesde.Value : registro.FECHAINI;
                    DateTime fin = registro.FECHAFIN != null ? registro.FECHAFIN.GetValueOrDefault() : fechaCorte.Value;
                    int dias;

                    // Colpensiones records are counted from their reported weeks times seven, not
                    // from their dates, and their absences are not subtracted. Convert.ToInt32
                    // rounds half to even, so 52.5 weeks gives 367.5 and then 368, and 52.14 weeks
                    // gives 364.98 and then 365.
                    if (registro.CodFondoPrivado != null && codFondoColpensionesLista.Contains(registro.CodFondoPrivado.Value))
                        dias = Convert.ToInt32(registro.Semanas.GetValueOrDefault() * 7);
                    else
                        dias = EVROLIN.HG.Comun.Fecha.DiferenciaDias(inicio, fin) - Convert.ToInt32(registro.DIASAUSENCIAS.GetValueOrDefault());


                    // A period that starts after the cut-off adds nothing, and a negative result
                    // (more absences than elapsed days) is counted as zero.
                    diasCotizados += (inicio > fechaCorte) ? 0 : (dias > 0 ? dias : 0);
                }

                return diasCotizados;
            }
        }

        /// <summary>
        /// Obtener Días de ausencias con base en la información de la prestación
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codPrestacion"></param>
        /// <param name="fechaDesde"></param>
        /// <param name="fechaCorte"></param>
        /// <returns></returns>
        public decimal ObtenerDiasAusTotal(decimal codEmpleado, decimal codPrestacion, DateTime? fechaDesde = null, DateTime? fechaCorte = null)
        {
            decimal diasAusencia = 0;
            fechaCorte = fechaCorte.HasValue ? fechaCorte : SeleccionarPrestacionPension(codPrestacion).FECHACORTE;
            using (HistoriaLabConsolidadaPrc historiaLabPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                // Unlike the contributed-day count, this load keeps retirement records, and fund
                // and CETIL records are never included.
                List<HistoriaLabConsolidada_MPP> listaHL = historiaLabPrc.SeleccionarListaXEmpleado(codEmpleado, fechaDesde)
                                      .FindAll(x => x.ESNOVEDADVINCULACION == "S");
                List<HistoriaLabConsolidada_MPP> historiaFiltrada = historiaLabPrc.CargarHistoriaLabNormalizada(listaHL, fechaCorte);

                foreach (HistoriaLabConsolidada_MPP registro in historiaFiltrada)
                {
                    diasAusencia += registro.DIASAUSENCIAS.GetValueOrDefault();
                }
            }
            return diasAusencia;
        }

        public string ObtenerUsuarioDocumentos(decimal codPrestacion, decimal codTipoPension)
        {
            var usuarioAsignado = _prestacionPensionBD.SeleccionarAsignacionDetalle(codPrestacion, 1);
            
            // Valida si hay alguien asignado, y si el usuario esta activo, retorna este usuario como asignado a la preseatacion.
            if (usuarioAsignado != null)
                if (usuarioAsignado.CODPENSIONASIGNACION == 1)
                {
                    var usuarioActivo = UsuariosSED(usuarioAsignado.USUARIO);
                    if (usuarioActivo.INACTIVO == "N")
                        return usuarioAsignado.USUARIO;
                }

            // Obtener el usuario a quién se le va a asignar la prestación
            PrestacionPension_MPE prestacionPension = SeleccionarPrestacionPension(codPrestacion);

            // The permission object is keyed by pension type and procedure type, for example
            // GestionarPensionDocumentos-3-2 for pension type 3 and procedure type 2.
            string codObjeto = "GestionarPensionDocumentos-" + codTipoPension + "-" + prestacionPension.CODTIPOTRAMITEPENSION;
            string codPermiso = "U";
            // The list of eligible states is read from configuration as a comma-separated list of
            // decimals, "2" by default.
            var codEstadosPrestacion = Motor.LeerConfiguracion2EF("PENREP_ESTVALDOC", "2").Split(',').Select(x => Convert.ToDecimal(x)).ToList();
            decimal codAsignacion = 1; // Validación de documentos
            string usuarioAsignar = _prestacionPensionBD.ObtenerUsuarioAsignar(codObjeto, codPermiso, codEstadosPrestacion, codAsignacion);
            if (String.IsNullOrWhiteSpace(usuarioAsignar))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al objeto " + codObjeto + ", permiso " + codPermiso);
            return usuarioAsignar;
        }

        public string ObtenerUsuarioAsignar(decimal codPrestacion)
        {
            #region Se obtiene el ultimo usuario al que se le pasó la prestación por la gestión de pensionados, si el usuario esta activo se asigna
            var usuarioAsignado = _prestacionPensionBD.SeleccionarAsignacionDetalle(codPrestacion, 2);

            // Type 2 is the management assignment. Reuse follows the same rule as the
            // document-validation assignment.
            if (usuarioAsignado != null)
                if (usuarioAsignado.CODPENSIONASIGNACION == 2)
                {
                    var usuarioActivo = UsuariosSED(usuarioAsignado.USUARIO);
                    if (usuarioActivo.INACTIVO == "N")
                        return usuarioAsignado.USUARIO;
                }
            #endregion
            // Obtener el usuario a quién se le va a asignar la prestación
            PrestacionPension_MPE prestacionPension = SeleccionarPrestacionPension(codPrestacion);
            string codObjeto = "GestionarPension-" + prestacionPension.CODTIPOPENSION + "-" + prestacionPension.CODTIPOTRAMITEPENSION; // Financiera

            string codPermiso = "U";
            // By default, only cases in states 3, 4 and 5 are eligible for this assignment.
            var codEstadosPrestacion = Motor.LeerConfiguracion2EF("PENREP_ESTSUS", "3,4,5").Split(',').Select(x => Convert.ToDecimal(x)).ToList();

            string usuarioAsignar = _prestacionPensionBD.ObtenerUsuarioAsignar(codObjeto, codPermiso, codEstadosPrestacion, 2);
            if (String.IsNullOrWhiteSpace(usuarioAsignar))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al objeto " + codObjeto + ", permiso " + codPermiso + ".");
            return usuarioAsignar;

        }

        public string ObtenerUsuarioAsignarGALBEDEX(decimal codPrestacion)
        {
            #region Se obtiene el ultimo usuario al que se le pasó la prestación por la gestión de pensionados, si el usuario esta activo se asigna
            // Any previous type 3 assignment is reused while that user exists in the GALBEDEX user
            // list and is not inactive. The assignment code is not checked here.
            var usuarioAsignado = _prestacionPensionBD.SeleccionarAsignacionDetalle(codPrestacion, 3);

            if (usuarioAsignado != null)
            {
                var usuarioActivo = UsuariosGalbedex(usuarioAsignado.USUARIO);
                if (usuarioActivo != null && usuarioActivo.INACTIVO == "N")
                    return usuarioAsignado.USUARIO;
            }
            #endregion

            // Obtener el usuario a quién se le va a asignar la prestación
            PrestacionPension_MPE prestacionPension = SeleccionarPrestacionPension(codPrestacion);
            string codObjeto = "GestionarPension-" + prestacionPension.CODTIPOPENSION + "-" + prestacionPension.CODTIPOTRAMITEPENSION; // Financiera

            var activarRepartirGALBEDEX = Motor.LeerConfiguracion2Galbedex("PREPEN_REPMAN_HF", "N");

            //para que reparta la prestacion hacia Listado de Hojas de Galbedex 
            if (usuarioAsignado == null && activarRepartirGALBEDEX == "S")
                codObjeto = "CoordinadorPEPension";

            // By default, only cases in state 9 are eligible for the GALBEDEX assignment.
            var codEstadosPrestacion = Motor.LeerConfiguracion2EF("PENREP_ESTFOM", "9").Split(',').Select(x => Convert.ToDecimal(x)).ToList();

            string usuarioAsignar = _prestacionPensionBD.ObtenerUsuarioAsignarGALBEDEX(codObjeto, codEstadosPrestacion, 3);//Lo asignan
            if (String.IsNullOrWhiteSpace(usuarioAsignar))
                throw new ApplicationException("Error asignando usuario GALBEDEX a la prestación. No existen usuarios asignados al rol " + codObjeto + ".");
            return usuarioAsignar;
        }

        public void InsertarPrestacionObservacion(decimal codPrestacion, string observacion)
        {
            _prestacionPensionBD.InsertarPrestacionObservacion(codPrestacion, observacion);
        }


        /*
         2.7. Cálculo tiempo de servicio
                2.7.1.	CR1: Para la consulta de historia laboral se definen los siguientes criterios:
                •	Fecha: <= Fecha corte certificación
                •	Tipo de registro: Novedad
                •	Nivel: Entidad
                2.7.2.	CR2: Para el cálculo del tiempo de servicio, la historia laboral debe encontrarse previamente normalizada. 
                La normalización es un proceso mediante el cual, a partir de la historia laboral inicial, se consolidan los registros que no tienen cortes (is consecutivos). La definición del proceso se muestra en el ANEXO XLSX "DefinicionNormalizacion.xlsx"
                2.7.3.	CR3: Para el cálculo del tiempo de servicio, de acuerdo a los efectos sobre la relación laboral, los registros de la historia laboral se clasifican en: 
                a.	Tiempo de servicio: Si el motivo de la novedad sumado tiempo de servicio. Lo cual el backoffice está en condiciones de asignar por cada motivo identificado en el parámetro de motivos de novedades.
                b.	Ausencia Justificada: Si el motivo de la novedad no suma tiempo de servicio, pero suspende la relación laboral. Lo cual el backoffice está en condiciones de asignar por cada motivo identificado en el parámetro de motivos de novedades.
                Este modelo se encuentra calificado (suma tiempo de servicio o causa ausencia) en el ANEXO PPT "Matriz de Novedades y Efectos". 
                Se debe modificar el esquema del backoffice, en el parámetro de motivos para reflejar esta nueva variable que tiene el efecto sobre el tiempo del servicio de la novedad.
         */
        /// <summary>
        /// Obtiene totales de tiempo de servicio, ausencia y total de la prestación
        /// con base en la información básica y la información de certificacion (HistoriaLabConsolidada)
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns>TiemposDeServicioViewModel</returns>
        public TiemposDeServicioViewModel ObtenerModeloTiemposDeServicio(decimal codPrestacion)
        {
            TiemposDeServicioViewModel modelo = new TiemposDeServicioViewModel();
            #region Recolección Información
            modelo.CodPrestacion = codPrestacion;
            var prestacionpension = SeleccionarPrestacionPension(codPrestacion);
            var prestacion = SeleccionarPrestacionInfo(codPrestacion);

            ValidarCertificacion(prestacionpension.CODCERTIFICACION);

            // The request must have a vinculation number, because .Value throws when it is null.
            modelo.DatosEmpleadoInfo = CargarDatosEmpleadoInfoTiemposServicio(prestacion.NUMVINCULACION.Value);
            modelo.DatosEmpleadoInfo.FechaNacimiento = SeleccionarFechaNacimiento(codPrestacion);
            modelo.DatosEmpleadoInfo.TipoPrestacion = SeleccionarTipoPension(prestacionpension.CODTIPOPENSION).TIPOPENSION;
            modelo.DatosEmpleadoInfo.TipoTramite = SeleccionarTipoTramite(prestacionpension.CODTIPOTRAMITEPENSION).TIPOTRAMITEPENSION;

            modelo.SituacionesAdministrativas = CargarSituacionesAdministrativasViewModel(prestacion.CODEMPLEADO, prestacionpension.FECHACORTE);

            modelo.Novedades = CargarHistoriaLaboralConsolidadaViewModel(prestacion.CODEMPLEADO, prestacionpension.FECHACORTE);
            modelo.EntidadesPrivadas = CargarEntidadesPrivadasViewModel(prestacionpension.CODPRESTACION);
            #endregion

            //SLTM-2357 SE modifica para totales de tiempo del servicio pensionados.
            modelo.TiempoServicioDiasSE = prestacionpension.DIASCOTIZADOS.GetValueOrDefault() + prestacionpension.DIASAUS.GetValueOrDefault();
            modelo.TiempoAusenciaDiasSE = prestacionpension.DIASAUS.GetValueOrDefault();
            // Dividing by 7m keeps two decimals: 3650 days give 521.43 weeks.
            modelo.TiempoServicioSemanasSE = Decimal.Round((int)modelo.TiempoServicioDiasSE / 7m, 2);
            modelo.TiempoAusenciaSemanasSE = Decimal.Round((int)modelo.TiempoAusenciaDiasSE / 7m, 2);
            modelo.TiempoTotalDiasSE = prestacionpension.DIASCOTIZADOS.GetValueOrDefault();
            modelo.TiempoTotalSemanasSE = Decimal.Round((int)modelo.TiempoTotalDiasSE / 7m, 2);

            // DIASCOTIZADOSTOTAL must be set on the request, because .Value throws when it is
            // null.
            modelo.TiempoServicioTotalDias = prestacionpension.DIASCOTIZADOSTOTAL.Value;
            modelo.TiempoServicioTotalSemanas = Decimal.Round((int)modelo.TiempoServicioTotalDias / 7m, 2);

            //SLTM-2618 - Los usuarios que solo tenga el permiso FiltroVerificarDocumento, deben ver habilitado los botones del modal de tiempos de servicio
            bool puedeEditarLabo = false;

            // Any exception from this permission check sets the flag. When the flag is set, only
            // the user of the latest type 2 assignment may reload the times. When no exception
            // occurs, reloading is always allowed.
            try
            {
                Motor.Seguridad.Permiso("FiltroPensionSustanciacion", "S");
            }
            catch (Exception)
            {
                puedeEditarLabo = true;
            }

            if (puedeEditarLabo)
            {
                using (PensionRespuestaBD bdPesResp = new PensionRespuestaBD(Motor))
                {
                    var pensionAsigna = bdPesResp.SeleccionarPensionAsignacionDet(codPrestacion, 2);
                    modelo.PuedeRecargarTiempos = (pensionAsigna?.USUARIO ?? "") == Motor.Certificado.Usuario;
                }
            }
            else
            {
                modelo.PuedeRecargarTiempos = true;
            }

            modelo.NuevaCertificacionEnCurso = ExisteNuevaCertificacionEnCurso(codPrestacion, prestacion.CODEMPLEADO);
            modelo.MensajeNuevaCertificacionEnCurso = PrestacionPrc.ObtenerMensaje(Motor, "EXINUECER", "");

            return modelo;
        }

        public TiemposDeServicioViewModel ObtenerModeloTiemposDeServicioOT(decimal codPrestacion, decimal codPrestacionRef)
        {
            TiemposDeServicioViewModel modelo = new TiemposDeServicioViewModel();
            #region Recolección Información
            modelo.CodPrestacion = codPrestacion;
            modelo.CodPrestacionRef = codPrestacionRef;
            using (PrestacionOTPrc prestacionOTPensionPrc = new PrestacionOTPrc(Motor))
            {
                var prestacionpension = SeleccionarPrestacionPension(codPrestacionRef);
                var prestacion = SeleccionarPrestacionInfo(codPrestacion);
                var prestacionOT = prestacionOTPensionPrc.SeleccionarPrestacionPen(codPrestacion);
                var tipoTramite = prestacionOTPensionPrc.SeleccionarTipoTramite(prestacionOT.CODTIPOTRAMITE).TIPOTRAMITE;
                decimal codTipoPrestacionHomolo = prestacionOTPensionPrc.SeleccionarTipoPrestacionOT(prestacionOT.CODTIPOPRESTACION).CODHOMOLOGO ?? 0;
                // Without a reference request, the OT record's certification is validated, and 0
                // is used when it has none.
                ValidarCertificacion(prestacionpension == null ? (prestacionOT.CODCERTIFICACION ?? 0) : prestacionpension.CODCERTIFICACION);
                // The OT status date takes precedence. The reference request's cut-off date is
                // used only when the OT record gives none.
                DateTime FechaCorteCertificacion = prestacionOT?.FECHASTATUS ?? prestacionpension.FECHACORTE;

                modelo.DatosEmpleadoInfo = CargarDatosEmpleadoInfoTiemposServicio(prestacion.NUMVINCULACION.Value);
                modelo.DatosEmpleadoInfo.FechaNacimiento = SeleccionarFechaNacimiento(codPrestacion);
                modelo.DatosEmpleadoInfo.TipoPrestacion = SeleccionarTipoPension(codTipoPrestacionHomolo).TIPOPENSION;
                modelo.DatosEmpleadoInfo.TipoTramite = tipoTramite;

                modelo.SituacionesAdministrativas = CargarSituacionesAdministrativasViewModel(prestacion.CODEMPLEADO, FechaCorteCertificacion);

                modelo.Novedades = CargarHistoriaLaboralConsolidadaViewModel(prestacion.CODEMPLEADO, FechaCorteCertificacion);
                modelo.EntidadesPrivadas = CargarEntidadesPrivadasViewModel(codPrestacionRef);
                modelo.EntidadesPrivadasOT = prestacionOTPensionPrc.CargarEntidadesPrivadasOTViewModel(codPrestacion);
                #endregion
                // Figures from the OT record take precedence, then those of the reference request,
                // then zero.
                modelo.TiempoServicioDiasSE = (prestacionOT?.DIASCOTIZADOS ?? prestacionpension?.DIASCOTIZADOS ?? 0) + (prestacionOT?.DIASAUS ?? prestacionpension?.DIASAUS ?? 0);
                modelo.TiempoAusenciaDiasSE = prestacionOT?.DIASAUS ?? prestacionpension?.DIASAUS ?? 0;
                // Service weeks come from the service days above, absences included.
                modelo.TiempoServicioSemanasSE = decimal.Round((int)modelo.TiempoServicioDiasSE / 7m, 2);
                modelo.TiempoAusenciaSemanasSE = decimal.Round((int)modelo.TiempoAusenciaDiasSE / 7m, 2);
                // Service minus absence leaves the contributed days, so the total equals the
                // contributed days chosen above.
                modelo.TiempoTotalDiasSE = modelo.TiempoServicioDiasSE - modelo.TiempoAusenciaDiasSE;
                modelo.TiempoTotalSemanasSE = modelo.TiempoServicioSemanasSE - modelo.TiempoAusenciaSemanasSE;

                modelo.TiempoServicioTotalSemanas = decimal.Round((int)(prestacionOT?.DIASCOTIZADOSTOTAL ?? prestacionpension?.DIASCOTIZADOSTOTAL ?? 0) / 7m, 2);
                modelo.TiempoServicioTotalDias = prestacionOT.DIASCOTIZADOSTOTAL ?? prestacionpension?.DIASCOTIZADOSTOTAL ?? 0;

                // Procedure type 1 marks the case as a ruling.
                modelo.EsFallo = prestacionOT.CODTIPOTRAMITE == 1;

                //SLTM-3065 - Los usuarios que solo tenga el permiso FiltroOTValDoc, deben ver habilitado los botones del modal de tiempos de servicio
                if (new decimal(3) == prestacionOT.CODESTADOPRESTACION || new decimal(7) == prestacionOT.CODESTADOPRESTACION)
                {
                    bool puedeEditarLabo = false;

                    try
                    {
                        Motor.Seguridad.Permiso("FiltroOTValDoc", "S");
                    }
                    catch (Exception)
                    {
                        puedeEditarLabo = true;
                    }

                    if (puedeEditarLabo)
                    {
                        using (PresOTRespuestaBD bdPresOTRes = new PresOTRespuestaBD(Motor))
                        {
                            var presOTAsigna = bdPresOTRes.SeleccionarPresOTAsignacionDet(codPrestacion, 2);
                            modelo.PuedeRecargarTiempos = (presOTAsigna?.USUARIO ?? "") == Motor.Certificado.Usuario;
                        }
                    }
                    else
                    {
                        modelo.PuedeRecargarTiempos = true;
                    }
                }
            }
            return modelo;
        }
    }
}
