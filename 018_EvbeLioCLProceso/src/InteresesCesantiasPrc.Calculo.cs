/*
 * Computes the yearly interest on an assignment's balance and manages the records around that
 * calculation. CalcularInteres adjusts the stored balance by the assignment's novelties and
 * applies the DTF rate for the date. It then nets out garnishment discounts, deducts pending
 * periodic garnishments in priority order, and adds the result of AjusteCesantias, which runs
 * CalcularInteresAjuste once per year over a paid adjustment benefit. Most other public methods
 * forward to _interesesCesantiasBD, checking the assignment's state before observations, documents
 * or novelties are added or removed. Death status comes from an online registry query or a stored
 * registry record, and each HTTP call first obtains a bearer token and then runs the async client
 * synchronously.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.AH.BD;
using EvbeLio.AH.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.EO.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using PrestacionOTCes_MPE = FendaNo.Modelo.PE.PrestacionOTCes_MPE;
using GenerarTokenEntrada = EVROLIN.HG.Proceso.ClienteHttp.GenerarTokenEntradaFM;
using Token = EVROLIN.HG.Proceso.ClienteHttp.LoginRespuestaFM;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;

namespace EvbeLio.CL.Proceso
{
    public partial class InteresesCesantiasPrc : BasePrc
    {
        #region Metodos Publicos
        /// <summary>
        /// Procesa el cálculo de los intereses de cesantias sobre el valor del saldo del colaborador, sea Fiduciaria, Pesnionado o Cesantias bancarias.
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns></returns>
        public CalcularSaldo_M CalcularInteres(AsignadoIntCesantias_MFM modelo)
        {
            // Novelties are loaded once and used twice: to decide whether a non-positive balance
            // may still be processed, and to adjust the balance further down.
            var novedadLista = _interesesCesantiasBD.ConsultarNovedadLista(modelo.CODENTIDAD, modelo.CODASIGNADO);
            // existeInferior is true when any novelty has TIPONOVEDAD "I", the type that adds to
            // the balance. It lets a zero or negative stored balance go on, because the novelty
            // may lift it above zero. For example, SALDO 0 with a fixed "I" novelty of 50,000
            // continues with a saldo of 50,000.
            var existeInferior = novedadLista != null && novedadLista.Any(x => x.TIPONOVEDAD == "I");

            //si el saldo es menor o igual a cero y no hay novedad tipo inferior, se actualizan los valores a cero para no ser procesado por el Intereses de Cesantias
            if (modelo.SALDO <= 0 && !existeInferior)
            {
                // The update is written before the exception is thrown, so it stays in place even
                // though this call ends in an error.
                _interesesCesantiasBD.ActualizarValoresSaldoCero(modelo.CODASIGNADO, modelo.CODENTIDAD); //se actualiza el asignado a procesado = true y fecha en null, el usuario no tendrá la oportunidad de editar el saldo.

                throw new ApplicationException(string.Format("El valor del saldo debe ser mayor a cero. Valor actual: {0}", modelo.SALDO));
            }

            //se busca el valor de la DTF asociado a la fecha
            var DTF = CargarValorVariable("DTF", modelo.FECHA, true);
            // A DTF of zero or less stops the calculation before any novelty or garnishment is
            // touched.
            if (DTF.Value <= 0)
                throw new ApplicationException(string.Format("El valor de la variable DTF debe ser mayor a cero. Valor actual: {0}", DTF.Value));

            // saldo is the working copy that novelties change. Percentage novelties still read
            // modelo.SALDO, so every percentage is taken from the stored balance and not from a
            // balance already adjusted by earlier novelties.
            var saldo = modelo.SALDO;
            decimal valorNovedad, valorTotalNovedad = 0, interes = 0;

            //Cálculo de la novedad del asignado
            if (novedadLista != null && novedadLista.Any())
            {
                // Each novelty is first turned into an amount and then given a sign. Any unknown
                // TIPOVALOR or TIPONOVEDAD code throws and aborts the whole calculation, so no
                // partial result is returned.
                foreach (var item in novedadLista)
                {
                    // "F" is a fixed amount. "P" is a percentage of the stored balance rounded to
                    // whole units: SALDO 1,000,000 with VALOR 2.5 gives Math.Round(1,000,000 ×
                    // 0.025, 0) = 25,000.
                    if (item.TIPOVALOR == "F")
                        valorNovedad = item.VALOR;
                    else if (item.TIPOVALOR == "P")
                        valorNovedad = Math.Round(modelo.SALDO * (item.VALOR / 100), 0);
                    else
                        throw new ApplicationException("Tipo de valor de la novedad desconocido. Tipo Valor: " + item.TIPOVALOR);

                    // "I" adds the amount and "D" subtracts it. An "I" of 25,000 and a "D" of
                    // 10,000 leave valorTotalNovedad at 15,000.
                    if (item.TIPONOVEDAD == "I")
                        valorTotalNovedad = valorTotalNovedad + valorNovedad;
                    else if (item.TIPONOVEDAD == "D")
                        valorTotalNovedad = valorTotalNovedad - valorNovedad;
                    else
                        throw new ApplicationException("Tipo de novedad desconocido. Tipo Novedad: " + item.TIPONOVEDAD);
                }

                // The signed total is applied once after the loop, so the order of the novelties
                // does not change the result.
                saldo = saldo + valorTotalNovedad;
            }


            //Se valida el saldo después de aplicar novedad
            if (saldo <= 0)
                throw new ApplicationException(string.Format("El valor del saldo final debe ser mayor a cero. Valor actual: {0}", saldo));

            //Cálculo de intereses
            interes = Math.Round(saldo * (DTF.Value / 100), 2);

            //Se resta el valor de embargo de la fecha actual
            interes -= modelo.VALORDESCUENTOEMBARGO.GetValueOrDefault();
            // Before this line the interest is saldo × DTF/100 rounded to two decimals, so
            // 1,015,000 at DTF 4.5 gives 45,675.00. The current garnishment discount has then been
            // taken off it, and that same amount starts totalDescuentoEmbargos.
            var totalDescuentoEmbargos = modelo.VALORDESCUENTOEMBARGO.GetValueOrDefault();

            //Se buscan los dscuentos anteriores por embargos del asignado en los periodos anteriores
            var embargoDescuentoLista = _interesesCesantiasBD.ObtenerNovEmbargoLiquidadoLista(modelo.CODEMPLEADO);
            // A null or empty result becomes an empty list, so the two filters below run without
            // null checks.
            if (embargoDescuentoLista == null || !embargoDescuentoLista.Any())
                embargoDescuentoLista = new List<NovEmbargoIntCesantias_M>();

            // The query is by employee, so its rows can belong to several assignments. Only the
            // discounts stored for this exact assignment and entity are taken here.
            var descuentos = embargoDescuentoLista.Where(x => x.DescuentosEmbargos.CODASIGNADO == modelo.CODASIGNADO && x.DescuentosEmbargos.CODENTIDAD == modelo.CODENTIDAD)
                                                    .Select(x => x.DescuentosEmbargos).ToList();

            if (descuentos.Any()) //se procesan los descuentos a devolver
            {
                // The stored discounts are deleted and their amounts given back to the interest.
                // New discount rows are then written in the loop below, so running the calculation
                // again replaces these rows instead of adding to them.
                _interesesCesantiasBD.EliminarDescuentosIntCesantias(descuentos); //se eliminan los descuentos usados para volver a generarlos

                //se agrega al interés el valor de embargo
                var valorDecuentoEmbargo = descuentos.Sum(X => X.VALOR);
                // With stored discounts of 5,000 and 3,000, interes rises by 8,000 and
                // totalDescuentoEmbargos falls by 8,000.
                interes = interes + valorDecuentoEmbargo;

                //Se disminuye el valor de descuento de embargo utilizado
                totalDescuentoEmbargos = totalDescuentoEmbargos - valorDecuentoEmbargo;
            }

            //Procesamiento de novedades liquidadas
            embargoDescuentoLista = embargoDescuentoLista.Where(x => x.DescuentosEmbargos.CODASIGNADO != modelo.CODASIGNADO || x.DescuentosEmbargos.CODENTIDAD != modelo.CODENTIDAD).ToList();
            // The rows left over, those of the employee's other assignments or entities, go to
            // AplicarDesembargos with false. This happens before the pending garnishments are
            // deducted.
            AplicarDesembargos(embargoDescuentoLista, false);

            //Procesamiento de descuento por embargo
            //se verifican todas las novedades periodicas sin liquidar que tengan asociado un embargo
            var embargosAsociados = _interesesCesantiasBD.ObtenerNovPeriodicaInfoNoLiquidadaLista(modelo.CODASIGNADO, modelo.CODENTIDAD);
            if (embargosAsociados != null && embargosAsociados.Any())
            {
                // Both accumulator fields are reset before the loop, so values left by an earlier
                // call on this instance do not carry into this assignment.
                _acumuladoEmbargos = new Dictionary<decimal, decimal>();
                _valorAcumuladoEmbargos = 0;
                //se recorren las novedades descuentos
                foreach (var embargoAsociado in embargosAsociados.OrderBy(x => x.SubtipoEmbargo?.PRIORIDAD ?? 9999).ThenBy(x => x.Embargo?.FECHACREACION ?? DateTime.MaxValue))
                {
                    // Garnishments are taken by subtype PRIORIDAD, then by embargo FECHACREACION.
                    // A missing subtype sorts last through 9999, and a missing embargo sorts last
                    // through DateTime.MaxValue. Once the interest is used up, the loop stops and
                    // later garnishments get nothing.
                    if (interes <= 0)
                        break;
                    
                    // ProcesarNovedadNoLiquidada receives the interest still available and returns
                    // the amount to deduct. A result of zero or less records nothing for that
                    // novelty.
                    var valorDesembargo = ProcesarNovedadNoLiquidada(embargoAsociado, interes);
                    if (valorDesembargo > 0)
                    {
                        // The deduction is capped at the remaining interest. With interes 20,000
                        // and valorDesembargo 30,000, 20,000 is stored and interes drops to 0, so
                        // the next pass breaks out.
                        if (valorDesembargo >= interes)
                        {
                            valorDesembargo = interes;
                            interes = 0;
                        }
                        else
                        {
                            interes = interes - valorDesembargo;
                        }

                        // Only the amount actually taken, after the cap, is added to the returned
                        // discount total.
                        totalDescuentoEmbargos = totalDescuentoEmbargos + valorDesembargo;

                        //se guarda el descuento asociado al asignado
                        var descuentoEmbargo = new DescuentoEmbargoIntCesantia_MFM()
                        {
                            CODASIGNADO = modelo.CODASIGNADO,
                            CODENTIDAD = modelo.CODENTIDAD,
                            CODNOVPERIODICA = embargoAsociado.Novedad.CODNOVPERIODICA,
                            VALOR = valorDesembargo,
                        };

                        // One row is stored per garnishment novelty that took money, holding its
                        // CODNOVPERIODICA and the capped amount.
                        _interesesCesantiasBD.InsertarDescuentoEmbargoIntCesantia(descuentoEmbargo);
                    }
                }
            }

            //AJUSTE CESANTIAS
            var valorAjusteCesantias = AjusteCesantias(modelo);
            // The adjustment is added after all garnishments, so garnishments never reduce it.
            // ValorInteres includes it, while ValorDescuentoEmbargo does not.
            interes = interes + valorAjusteCesantias;

            // SaldoFinal is the balance after novelties, not the stored SALDO.
            var modeloRetornar = new CalcularSaldo_M()
            {
                SaldoFinal = saldo,
                ValorInteres = interes,
                DTF = DTF.Value,
                ValorDescuentoEmbargo = totalDescuentoEmbargos,
            };

            return modeloRetornar;
        }

        /// <summary>
        /// propcesa la prestación de ajuste sobre las cesantias pagadas por prestacion economica, siempre que existan
        /// </summary>
        /// <param name="asignado">Modelo con la información necesaria para el cálculo del ajuste de cesantias</param>
        /// <returns>Retorna el valor de liquidación del ajuste de cesantias</returns>
        public decimal AjusteCesantias(AsignadoIntCesantias_MFM asignado)
        {
            // A second instance is built on the engine for the assignment's entity, so both
            // benefit lookups run against that entity's data.
            var entidad = UtilHGPrc.ObtenerMotor(this.Motor, asignado.CODENTIDAD);
            var interesesCesantiasPrc = new InteresesCesantiasPrc(entidad);
            // A null result means there is no adjustment benefit for the employee in FECHA's year,
            // and the method returns 0.
            var prestacionPensionada = interesesCesantiasPrc.ObtenerPrestacionOTCes(asignado.CODEMPLEADO, asignado.FECHA.Year);
            var valorLiquidacion = 0M;
            var saldo = 0M;
            if (prestacionPensionada != null)
            {
                // An adjustment benefit without a reference code, or with no positive paid value,
                // is treated as bad data and throws.
                if (!prestacionPensionada.CODPRESTACIONREF.HasValue)
                    throw new ApplicationException($@"No se encontró el código de prestacion referencia en la prestación de ajuste de cesantia {prestacionPensionada.CODPRESTACION}");
                if (prestacionPensionada.VALORPAGO == null || prestacionPensionada.VALORPAGO <= 0)
                    throw new ApplicationException($@"No se encontró el valor pagado en la prestación de ajuste de cesantia {prestacionPensionada.CODPRESTACION}");

                var prestacionEconomicaRef = interesesCesantiasPrc.ObtenerPrestacionEconomicaRef(prestacionPensionada.CODPRESTACIONREF.Value);
                if (prestacionEconomicaRef == null)
                    throw new ApplicationException($@"No se encontró la prestación economica con el código {prestacionPensionada.CODPRESTACIONREF}");

                // FECHAFIN is used when present and FECHANURF otherwise. If both are null, the
                // loop never runs and the result is 0.
                var fechaLiquidacion = prestacionEconomicaRef.FECHAFIN.HasValue ? prestacionEconomicaRef.FECHAFIN : prestacionEconomicaRef.FECHANURF;
                // The paid value is the balance for every year, since saldo is not changed inside
                // the loop.
                saldo = prestacionPensionada.VALORPAGO.Value;

                // There is one pass per calendar year, from the liquidation year through FECHA's
                // year inclusive. A liquidation date three years before FECHA's year gives four
                // passes, each dated December 31 of its year.
                while (fechaLiquidacion.HasValue && fechaLiquidacion.Value.Year <= asignado.FECHA.Year)
                {
                    // Each pass sets FECHA to the year-end and SALDO to the paid value on the
                    // object returned by Clone, so each year uses that year-end's DTF.
                    var newAsignado = asignado.Clone();
                    newAsignado.FECHA = new DateTime(fechaLiquidacion.Value.Year, 12, 31);
                    newAsignado.SALDO = saldo;
                    // Each year's interest is summed: 1,000,000 at DTF 5 and then 4 adds 50,000 +
                    // 40,000 = 90,000.
                    var saldoCalculado = CalcularInteresAjuste(newAsignado);
                    valorLiquidacion += saldoCalculado.ValorInteres;
                    fechaLiquidacion = fechaLiquidacion.Value.AddYears(1);
                }
            }

            return valorLiquidacion;
        }

        /// <summary>
        /// Procesa el cálculo de los intereses de cesantias SIN aplicar las novedades y embargos sobre el valor del saldo del colaborador, sea Fiduciaria, Pensionado o Cesantias bancarias.
        /// </summary>
        /// <param name="modelo">Modelo con la información necesaria para el cálculo de intereses de cesantias para la prestación de ajuste</param>
        /// <returns></returns>
        public CalcularSaldo_M CalcularInteresAjuste(AsignadoIntCesantias_MFM modelo)
        {
            //se busca el valor de la DTF asociado a la fecha
            var DTF = CargarValorVariable("DTF", modelo.FECHA, true);
            // Same DTF rule as CalcularInteres, but no novelties, garnishments or adjustment are
            // applied here.
            if (DTF.Value <= 0)
                throw new ApplicationException(string.Format("El valor de la variable DTF debe ser mayor a cero. Valor actual: {0}", DTF.Value));

            // For example, 2,000,000 at DTF 3.25 gives 65,000.00. ValorDescuentoEmbargo is not set
            // in the returned model.
            var interes = Math.Round(modelo.SALDO * (DTF.Value / 100), 2);

            var modeloRetornar = new CalcularSaldo_M()
            {
                SaldoFinal = modelo.SALDO,
                ValorInteres = interes,
                DTF = DTF.Value,
            };

            return modeloRetornar;
        }

        /// <summary>
        /// Used by AjusteCesantias on the entity-specific instance to find the adjustment benefit
        /// for an employee and year.
        /// </summary>
        public PrestacionOTCes_MPE ObtenerPrestacionOTCes(decimal codSolicitante, decimal periodo)
        {
            return _interesesCesantiasBD.ObtenerPrestacionOTCes(codSolicitante, periodo);
        }

        /// <summary>
        /// Used by AjusteCesantias to fetch the benefit that an adjustment benefit points to
        /// through CODPRESTACIONREF.
        /// </summary>
        public PrestacionEconomica_MPE ObtenerPrestacionEconomicaRef(decimal codPrestacion)
        {
            return _interesesCesantiasBD.ObtenerPrestacionEconomicaRef(codPrestacion);
        }

        public (bool fallecido, DateTime? feFechaDefuncion) EsAsignadoFallecido(Motor motor, String numeroDocumento, decimal numVinculacion, bool consultarEnLinea = false)
        {
            using (var regProc = new RegistraduriaServicioPrc(motor))
            using (var proc = new InteresesCesantiasPrc(motor))
            {
                var fallecido = false;
                DateTime? fechaDefuncion = null;
                // The setting is a comma-separated list of ESTADOCEDULA codes that count as
                // deceased. Each entry goes through decimal.Parse, which throws on any non-numeric
                // entry.
                var estadosFallecido = Motor.LeerConfiguracion2("RNEC_COD_FALLECIDO", "21").Split(',').Select(decimal.Parse).ToArray();

                // The online registry is queried only when the caller asks for it and the entity
                // setting INTCES_VALFALREG is "S". Otherwise the stored registry record is read,
                // so with the setting off consultarEnLinea has no effect.
                if (consultarEnLinea && motor.LeerConfiguracion2EF("INTCES_VALFALREG", "N") == "S")
                {
                    var regEnLinea = regProc.ConsultaRegistraduriaIndividual(numeroDocumento, false, false);

                    if (regEnLinea is not null)
                    {
                        // Online, a FechaDefuncion other than "" or a listed status code marks the
                        // person deceased. The date is parsed only when it is not blank, in
                        // dd/MM/yyyy form; ParseExact throws on any other format.
                        fallecido = regEnLinea.FechaDefuncion != "" || estadosFallecido.Contains(Convert.ToDecimal(regEnLinea.EstadoCedula));

                        fechaDefuncion = !String.IsNullOrWhiteSpace(regEnLinea.FechaDefuncion) ?
                                DateTime.ParseExact(regEnLinea.FechaDefuncion, "dd/MM/yyyy", CultureInfo.InvariantCulture) : null;
                    }
                }
                else
                {
                    // Offline, the stored record is looked up by document number only.
                    var regCol = regProc.SeleccionarRegistroPensionado(numeroDocumento);
                    if (regCol is not null)
                    {
                        // A stored defunct date or a listed status code marks the person deceased.
                        // The date stays null when only the status matched.
                        fallecido = regCol.FECHADEFUNCION.HasValue || estadosFallecido.Contains(Convert.ToDecimal(regCol.ESTADOCEDULA));
                        fechaDefuncion = regCol.FECHADEFUNCION.HasValue ? regCol.FECHADEFUNCION : null;
                    }
                }

                // When neither source finds a record, the result is (false, null).
                return (fallecido, fechaDefuncion);
            }
        }

        /// <summary>
        /// esError is passed through unchanged to the data layer, which decides how the liquidated
        /// state is recorded.
        /// </summary>
        public void ActualizarAsignadoLiquidado(AsignadoIntCesantias_MFM asignado, bool esError = false)
        {
            _interesesCesantiasBD.ActualizarAsignadoLiquidado(asignado, esError);
        }

        public void ActualizarAsignadoReportado(AsignadoIntCesantias_MFM asignado, bool esReverso = false)
        {
            // esReverso is passed through unchanged, so the same call both marks and reverses the
            // reported state.
            _interesesCesantiasBD.ActualizarAsignadoReportado(asignado, esReverso);
        }

        public void ActualizarAsignadoConsulta(AsignadoIntCesantias_MFM asignado, decimal? estado = null, string respuesta = "", DateTime? fechaPago = null)
        {
            // The optional state, response text and payment date are handed to the data layer as
            // given, including their null or empty defaults.
            _interesesCesantiasBD.ActualizarAsignadoConsulta(asignado, estado, respuesta, fechaPago);
        }

        //vinculaciones
        public List<Vinculacion_MPP> SeleccionarVinculacionLista(decimal codEmpleado)
        {
            return _interesesCesantiasBD.SeleccionarVinculacionLista(codEmpleado);
        }
        public Vinculacion_MPP SeleccionarVinculacion(decimal numVinculacion)
        {
            return _interesesCesantiasBD.SeleccionarVinculacion(numVinculacion);
        }

        //Conexión
        public List<Banco_MPE> SeleccionarBancoLista()
        {
            return _interesesCesantiasBD.SeleccionarBancoLista();
        }

        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            return _interesesCesantiasBD.SeleccionarConexion(codConexion);
        }

        public TSalida ClienteHttpCesantias<TSalida, TEntrada>(string urlSolicitud, TEntrada objeto, Conexion_MH conexion)
        {

            // The full URL is ApiFMUrl joined to urlSolicitud by plain concatenation, so one of
            // the two must carry the separating slash.
            var datosApi = ConfigurationManager.AppSettings["ApiFMUrl"];
            var uri = new Uri(datosApi + urlSolicitud);
            var uriApi = string.Format(CultureInfo.InvariantCulture, datosApi);
            // The client is created for the base URL, while the full uri is passed with the
            // request itself.
            var clienteHttp = new ClienteHttpGeneral(uriApi);

            // Retry count and wait come from the IntentosMaximos and TiempoEsperaPolly settings.
            // Convert.ToInt32 turns a missing setting into 0.
            var pollyConfig = new PollyConfig
            {
                IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"])
            };
            // The retry policy is stored on the same config object that is passed to both the
            // login and the request.
            pollyConfig.PoliticaReintentos = pollyConfig.ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);



            // A new token is requested on every call, before the main POST.
            var bearerToken = ObtenerToken(clienteHttp, pollyConfig, conexion);

            TSalida resultado = default;
            // The request runs on a thread-pool task, away from the caller's synchronization
            // context, and GetAwaiter().GetResult() blocks until it ends. Errors reach the caller
            // as the original exception rather than an AggregateException.
            Task.Run(async () =>
            {
                resultado = await clienteHttp.EjecutarSolicitud<TSalida, TEntrada>(
                    HttpMethod.Post,
                    uri,
                    objeto,
                    conexion.CODCONEXION,
                    bearerToken,
                    pollyConfig
                ).ConfigureAwait(false);

            }).GetAwaiter().GetResult();


            return resultado;
        }

        private string ObtenerToken(ClienteHttpGeneral clienteHttp, PollyConfig pollyConfig, Conexion_MH conexion)
        {
            var datosApi = ConfigurationManager.AppSettings["ApiFMUrl"];
            var datosUriAuthentication = ConfigurationManager.AppSettings["ApiFMUriAutenticacionLogin"];

            // The login URL is ApiFMUrl joined to ApiFMUriAutenticacionLogin, using the same
            // concatenation rule as the request URL.
            var uriAuthenticacionLogin = new Uri(datosApi + datosUriAuthentication);

            GenerarTokenEntrada dataModelAuthentication;

            // The login body carries the connection's database settings and provider and type as
            // text, a fixed user name, and CODCONEXION as Entidad.
            dataModelAuthentication = new GenerarTokenEntrada
            {
                CadenaConexion = conexion.CADENACONEXION,
                UsuarioBD = conexion.USUARIOBD,
                ClaveBD = conexion.CLAVEBD,
                ProveedorBD = conexion.PROVEEDORBD.ToString(),
                TipoBD = conexion.TIPOBD.ToString(),
                Usuario = "humano",
                Entidad = conexion.CODCONEXION,
            };

            Token respuesta = null;
            Task.Run(async () =>
            {
                // No connection code and no bearer token are sent with the login request. Only the
                // retry config is shared with the main call.
                respuesta = await clienteHttp.EjecutarSolicitud<Token, GenerarTokenEntrada>(
                    HttpMethod.Post,
                    uriAuthenticacionLogin,
                    dataModelAuthentication,
                    null, null,
                    pollyConfig
                );
            }).GetAwaiter().GetResult();

            // Only access_token is kept from the response. A null response ends here with a
            // NullReferenceException.
            return respuesta.access_token;
        }
        
        /// <summary>
        /// Se registrán las observaciones de los registros
        /// </summary>
        /// <param name="codEntidad"></param>
        /// <param name="codAsignado"></param>
        /// <param name="observacion"></param>
        public void InsertarObservacion(decimal codEntidad, decimal codAsignado, string observacion, bool confirmar)
        {
            // The state check applies only to confirming observations. Plain observations can be
            // added in any state.
            if (confirmar)
            {
                var asignadoTem = _interesesCesantiasBD.SeleccionarAsignado(codEntidad, codAsignado);
                // Confirming is allowed only in the seleccionado, documento and archivado states.
                // The decimal state is cast to the enum so the message shows its name.
                if (asignadoTem.CODESTADOASIGNADO != (decimal)EnumEstadoAsignado.seleccionado &&
                    asignadoTem.CODESTADOASIGNADO != (decimal)EnumEstadoAsignado.documento &&
                    asignadoTem.CODESTADOASIGNADO != (decimal)EnumEstadoAsignado.archivado)
                        throw new ApplicationException(String.Format("Solo puede confirmar un registro asignado o devuelto. Estado actual: {0}", (EnumEstadoAsignado)(int)asignadoTem.CODESTADOASIGNADO));
            }

            var observacionNueva = new AsignadoObservacion_MFM
            {
                CODENTIDAD = codEntidad,
                CODASIGNADO = codAsignado,
                OBSERVACION = observacion,
            };

            // confirmar is passed on, so the data layer gets the same flag that chose whether the
            // check above ran.
            _interesesCesantiasBD.InsertarObservacion(observacionNueva, confirmar);
        }

        /// <summary>
        /// Se consultan las observaciones de los registros
        /// </summary>
        /// <param name="codEntidad"></param>
        /// <param name="codAsignado"></param>
        public List<AsignadoObservacion_MFM> ConsultarObservacionLista(decimal codEntidad, decimal codAsignado)
        {
            return _interesesCesantiasBD.ConsultarObservacionLista(codEntidad, codAsignado);
        }

        /// <summary>
        /// Se obtiene el nombre final del archivo a mapear
        /// </summary>
        /// <param name="nombreActual"></param>
        /// <param name="entidadAsignado"></param>
        /// <returns></returns>
        public string ObtenerNuevoNombreArchivo(string nombreActual, string entidadAsignado)
        {
            // The extension is the text after the last dot; a name without a dot uses the whole
            // name. For example, "soporte.final.pdf" with entity "12" becomes INTCES-12FH followed
            // by the local time to the second and then ".pdf".
            var partes = nombreActual.Split('.');
            var extension = partes[partes.Length - 1];
            return $"INTCES-{entidadAsignado}FH{DateTime.Now:yyyyMMddHHmmss}.{extension}";
        }

        /// <summary>
        /// Se registran los documentos soporte de los registros
        /// </summary>
        /// <param name="codEntidad"></param>
        /// <param name="codAsignado"></param>
        /// <param name="nombre"></param>
        /// <param name="nombreOriginal"></param>
        /// <param name="ruta"></param>
        public void InsertarDocumento(decimal codEntidad, decimal codAsignado, string nombre, string nombreOriginal, string ruta)
        {
            // The insert permission on SustaciarIntCesan is checked before the assignment is read.
            ValidarPermiso(this.Motor, "SustaciarIntCesan", "I");

            var asignadoTem = _interesesCesantiasBD.SeleccionarAsignado(codEntidad, codAsignado);
            // Documents follow the same three-state rule as confirmed observations.
            if (asignadoTem.CODESTADOASIGNADO != (decimal)EnumEstadoAsignado.seleccionado &&
                asignadoTem.CODESTADOASIGNADO != (decimal)EnumEstadoAsignado.documento &&
                asignadoTem.CODESTADOASIGNADO != (decimal)EnumEstadoAsignado.archivado)
                    throw new ApplicationException(String.Format("Solo puede agregar documentos a un registro asignado o devuelto. Estado actual: {0}", (EnumEstadoAsignado)(int)asignadoTem.CODESTADOASIGNADO));

            var documentoNuevo = new AsignadoDocumento_MFM
            {
                CODENTIDAD = codEntidad,
                CODASIGNADO = codAsignado,
                NOMBRE = nombre,
                NOMBREORIGINAL = nombreOriginal,
                RUTA = ruta,
            };

            _interesesCesantiasBD.InsertarDocumento(documentoNuevo);
        }

        /// <summary>
        /// Se consultan los documentos soporte de los registros
        /// </summary>
        /// <param name="codEntidad"></param>
        /// <param name="codAsignado"></param>
        public List<AsignadoDocumento_MFM> ConsultarDocumentoLista(decimal codEntidad, decimal codAsignado)
        {
            return _interesesCesantiasBD.ConsultarDocumentoLista(codEntidad, codAsignado);
        }

        /// <summary>
        /// Se consulta el documento a visualizar de los registros
        /// </summary>
        /// <param name="codAsignadoDocumento"></param>
        public AsignadoDocumento_MFM SeleccionarDocumento(decimal codAsignadoDocumento)
        {
            return _interesesCesantiasBD.SeleccionarDocumento(codAsignadoDocumento);
        }

        /// <summary>
        /// Se consultan las novedades
        /// </summary>
        /// <param name="codEntidad"></param>
        /// <param name="codAsignado"></param>
        public List<AsignadoNovedad_MFM> ConsultarNovedadLista(decimal codEntidad, decimal codAsignado)
        {
            return _interesesCesantiasBD.ConsultarNovedadLista(codEntidad, codAsignado);
        }

        /// <summary>
        /// Se consulta la cesantía definitiva pagada a beneficiario del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        public PrestacionEconomica_MPE ObtenerCesantiaDefinitivaABeneficiarioPagada(decimal codEmpleado)
        {
            return _interesesCesantiasBD.ObtenerCesantiaDefinitivaABeneficiarioPagada(codEmpleado);
        }

        /// <summary>
        /// Actualiza asignado por fallecimiento
        /// </summary>
        /// <param name="asignado"></param>
        public (bool fallecido, DateTime? feFechaDefuncion) ActualizarAsignadoFallecido(Motor motorEntidad, AsignadoIntCesantias_MFM asignado, bool consultarEnLinea)
        {
            // The online-or-stored choice is made inside EsAsignadoFallecido from consultarEnLinea
            // and the entity setting.
            var (fallecido, feFechaDefuncion) = EsAsignadoFallecido(motorEntidad, asignado.NUMERODOCUMENTO, asignado.NUMVINCULACION, consultarEnLinea);

            if (fallecido)
            {
                // Only a deceased result is written. The date is set on the caller's object before
                // the update and may be null when only the status code matched.
                asignado.FECHADEFUNCION = feFechaDefuncion;
                _interesesCesantiasBD.ActualizarAsignadoFallecido(asignado);
            }

            return (fallecido, feFechaDefuncion);
        }

        /// <summary>
        /// Se registra una novedad al asignado seleccionado
        /// </summary>
        /// <param name="codEntidad"></param>
        /// <param name="codAsignado"></param>
        /// <param name="tipoNovedad"></param>
        /// <param name="novedad"></param>
        /// <param name="tipoValor"></param>
        /// <param name="valor"></param>
        public void InsertarNovedad(decimal codEntidad, decimal codAsignado, string tipoNovedad, string novedad, string tipoValor, string valor)
        {
            // The insert permission on SustaciarIntCesan is checked before the value is parsed.
            ValidarPermiso(this.Motor, "SustaciarIntCesan", "I");

            // A value containing a dot is parsed with the invariant culture, so "2.5" reads as 2.5
            // in any locale. Other text goes through Convert.ToDecimal with the current culture.
            // Parsing comes before Util.ValidarNumero, so text that cannot be parsed throws here.
            var valorTem = valor.Contains(".") ? decimal.Parse(valor, CultureInfo.InvariantCulture.NumberFormat) : Convert.ToDecimal(valor);

            if (!Util.ValidarNumero(valor))
                throw new ApplicationException("El campo valor no es válido");

            // Values must be positive and percentages at most 100 inclusive. These are the VALOR
            // figures that CalcularInteres reads as a fixed amount or a percentage of the balance.
            if (valorTem <= 0)
                throw new ApplicationException("El valor no puede ser menor o igual a cero");

            if (tipoValor == "P" && valorTem > 100)
                throw new ApplicationException("Un valor de tipo porcentaje no puede ser mayor a 100");

            var asignadoVar = _interesesCesantiasBD.SeleccionarAsignado(codEntidad, codAsignado);
            // Only the procesado state blocks new novelties.
            if (asignadoVar.CODESTADOASIGNADO == (decimal)EnumEstadoAsignado.procesado)
                throw new ApplicationException(String.Format("No se pueden agregar novedades en el estado actual del registro. Estado actual: {0}", (EnumEstadoAsignado)(int)asignadoVar.CODESTADOASIGNADO));

            var novedadNueva = new AsignadoNovedad_MFM
            {
                CODENTIDAD = codEntidad,
                CODASIGNADO = codAsignado,
                TIPONOVEDAD = tipoNovedad,
                NOVEDAD = novedad,
                TIPOVALOR = tipoValor,
                VALOR = valorTem,
            };

            _interesesCesantiasBD.InsertarNovedad(novedadNueva);
        }

        /// <summary>
        /// Se consulta la novedad a visualizar de los registros
        /// </summary>
        /// <param name="codAsignadoNovedad"></param>
        public AsignadoNovedad_MFM SeleccionarNovedad(decimal codAsignadoNovedad)
        {
            return _interesesCesantiasBD.SeleccionarNovedad(codAsignadoNovedad);
        }

        /// <summary>
        /// Se elimina la novedad seleccionada
        /// </summary>
        /// <param name="codAsignadoNovedad"></param>
        public void EliminarNovedad(decimal codAsignadoNovedad)
        {
            // Deleting a novelty needs the "D" permission on SustaciarIntCesan.
            ValidarPermiso(this.Motor, "SustaciarIntCesan", "D");

            // The novelty is read first to get its entity and assignment. The same procesado check
            // as InsertarNovedad then applies.
            var novedad = this.SeleccionarNovedad(codAsignadoNovedad);
            var asignadoVar = _interesesCesantiasBD.SeleccionarAsignado(novedad.CODENTIDAD, novedad.CODASIGNADO);

            if (asignadoVar.CODESTADOASIGNADO == (decimal)EnumEstadoAsignado.procesado)
                throw new ApplicationException(String.Format("Solo puede eliminar novedades de un registro confirmado. Estado actual: {0}", (EnumEstadoAsignado)(int)asignadoVar.CODESTADOASIGNADO));

            _interesesCesantiasBD.EliminarNovedad(codAsignadoNovedad);
        }
        #endregion
    }
}
