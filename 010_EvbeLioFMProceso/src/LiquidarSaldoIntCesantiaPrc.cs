/*
 * Runs the liquidation of interest on severance (cesantías) for one employee of one entity and one
 * year, and reports progress through ProcesoEstadoPrc. Inicializar must run first, because it
 * stores the parameters that Ejecutar reads. Ejecutar takes one of two routes. If the entity is
 * flagged USARAPI "S", it sends the candidate to an HTTP endpoint. Otherwise it reads the
 * candidate from the entity's database, can refresh the death date, updates the balance, copies
 * the beneficiaries, and then hands the stored record to ProcesarAsignado.
 * LiquidarSaldoIntAsignado is a separate entry point that does the same work against the schema
 * that ObtenerMotorGALBEDEX connects to.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using ConexionBD = EVROLIN.HG.BD.ConexionBD;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;

namespace EvbeLio.FM.Proceso
{
	/// <summary>
	/// Proceso para generar la liquidacion de intereses de cesantias para los candidatos seleccionados
	/// </summary>
    public class LiquidarSaldoIntCesantiaPrc : BasePrc, IProcesoFM
	{
		/// <summary>
		/// Status helper owned by this instance: the constructor creates it and Dispose releases
		/// it. Every progress, end and error state of Ejecutar is written through it.
		/// </summary>
		private ProcesoEstadoPrc _procesoEstadoPrc;
		/// <summary>
		/// Process identifier passed to every EstadoSet call, so all status rows belong to the same
		/// run.
		/// </summary>
		private long _codProceso;
        /// <summary>
        /// Year to liquidate. Ejecutar turns it into January 1 of that year.
        /// </summary>
        private decimal _periodo;
		private decimal _codEntidad;
        private decimal _codEmpleado;
        /// <summary>
        /// When true, Ejecutar refreshes the death date from the registry, and ProcesarAsignado
        /// computes interest year by year from the death or retirement date.
        /// </summary>
        private bool _actualizarFallecido;

        /// <summary>
        /// Realiza la inicialización del proceso
        /// </summary>
        /// <param name="MotorBD">Motor de base de datos</param>
        public LiquidarSaldoIntCesantiaPrc(Motor MotorBD): base(MotorBD)
		{
			// The helper is built on the same Motor as the base class, so status writes go to the
			// main database.
			_procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
		}

        /// <summary>
        /// Libera las variables utilizadas
        /// </summary>
        /// <param name="disposing">Estado que indica que se debe liberar los objetos no administrados</param>
        protected override void Dispose(bool disposing)
		{
			// Only a managed dispose releases the helper; the reference is cleared on both paths
			// before the base class runs its own dispose.
			if (disposing)
			{
				_procesoEstadoPrc.Dispose();
			}
			_procesoEstadoPrc = null;
			base.Dispose(disposing);
		}

        /// <summary>
        /// Registra los parametros con los que se ejecutara el proceso
        /// </summary>
        /// <param name="parametros">Parametros de ejecución</param>
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            // The parameters are read by position: 0 is the year, 1 the entity code, 2 the
            // employee code and 3 the death-refresh flag.
            _codProceso = codProceso;
            _periodo = (decimal)parametros.ValorParametro(0);
            _codEntidad = (decimal)parametros.ValorParametro(1);
            _codEmpleado = (decimal)parametros.ValorParametro(2);
            // bool.Parse accepts only "True" or "False" (case-insensitive, surrounding spaces
            // allowed) and throws FormatException on any other text.
            _actualizarFallecido = bool.Parse(parametros.ValorParametro(3).ToString());
        }

        /// <summary>
        /// Ejecuta el proceso cuando es llamado por un hilo
        /// </summary>
        /// <param name="obj">Objeto generico</param>
        public void Ejecutar(object obj)
        {
            // Entry point with the signature a thread callback needs. The argument is ignored, and
            // all input comes from the fields set by Inicializar.
            Ejecutar();
        }

        /// <summary>
        /// Genera el calculo de liquidación de intereses de cesantias para los candidatos
        /// </summary>
        public void Ejecutar()
        {
            // Any exception below ends the run with status "E" and the progress set to 100.
            // ApplicationException messages are shown as they are, and other exceptions are also
            // logged through UtilHG.EventoCatch.
            try
            {
                string mensaje = "Calcular saldo y liquidar Int. Cesantias : " + _codEmpleado.ToString();
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensaje + ".", 0, false);

                // interesBD is built on the main Motor. It loads the full lists of external
                // entities and connections here, and the death and beneficiary writes in the local
                // branch also go through it.
                InteresesCesantiasBD interesBD = new InteresesCesantiasBD(Motor);
                List<Entidad_MH> lEntidadExterna = interesBD.SeleccionarEntidadLista();
                List<Conexion_MH> lConexionExterna = interesBD.SeleccionarConexionLista();
                Conexion_MH conexionEntidad;
                // Only the year is kept. For example, _periodo 2023 gives 2023-01-01, and that
                // date is passed to every candidate query.
                DateTime periodoInt = new DateTime((int)_periodo, 1, 1);

                // An entity code missing from the list, or any USARAPI value other than exactly
                // "S", sends control to the local branch.
                Entidad_MH entidadExterna = lEntidadExterna.FirstOrDefault(x =>x.CODENTIDAD == _codEntidad);
                if (entidadExterna != null && entidadExterna.USARAPI == "S")
                {
                    InteresesCesantiasPrc interesesCesPrc = new InteresesCesantiasPrc(Motor);
                    // In the API branch the candidate is read through the main Motor, not through
                    // an entity Motor.
                    AsignadoIntCesantias_MFM candidato = interesesCesPrc.ObtenerCandidatoSaldo(_codEntidad, _codEmpleado, periodoInt, false);
                    // The connection is matched on CODCONEXION. If there is no match, nothing is
                    // sent and the run still ends with status "T".
                    conexionEntidad = lConexionExterna.Where(x=>x.CODCONEXION == entidadExterna.CODCONEXION).FirstOrDefault();
                    if (conexionEntidad != null)
                    {
                        // The endpoint address comes from a configuration key, with an empty
                        // string as the default.
                        string urlController = Motor.LeerConfiguracion2EF("FMCES_LIQUIDARSALDOASIGNADO", "");
                        // The candidate goes out as the request body, and the entity's connection
                        // record travels with it to the HTTP client.
                        AsignadoIntCesantias_MFM respuesta = interesesCesPrc.ClienteHttpCesantias<AsignadoIntCesantias_MFM, AsignadoIntCesantias_MFM>(urlController, candidato, conexionEntidad);
                    }
                }
                else
                {
                    // Motor for the entity's own database. The using block disposes the helper
                    // built on it, not this Motor itself.
                    Motor motorBDEntidad = UtilHGPrc.ObtenerMotor(Motor, _codEntidad, true);
                    using (InteresesCesantiasPrc liqSaldoInteresesPrc = new InteresesCesantiasPrc(motorBDEntidad))
                    {
                        // Blocks on the asynchronous query. A failure inside it arrives wrapped in
                        // AggregateException, so it is handled by the general catch, not by the
                        // ApplicationException catch.
                        List<AsignadoIntCesantias_MFM> lCanditos = liqSaldoInteresesPrc.ObtenerCandidatosAsync(_codEntidad, _codEmpleado, periodoInt, false, true).Result;
                        mensaje = "Se Obtiene Info Candidato: " + _codEmpleado.ToString();
                        _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensaje + ".", 10, false);

                        // With no candidate for the employee and year, every step is skipped and
                        // the run still ends with status "T".
                        if (lCanditos != null && lCanditos.Any())
                        {
                            // Only the first candidate returned is liquidated.
                            AsignadoIntCesantias_MFM candidato = lCanditos.FirstOrDefault();
                            if (_actualizarFallecido)
                            {
                                RegistraduriaServicioPrc registServicio = new RegistraduriaServicioPrc(motorBDEntidad);
                                // The registry lookup uses the document number. If no record is
                                // found, FECHADEFUNCION becomes null, replacing any value the
                                // candidate already had.
                                Registraduria_MH registroPensionado = registServicio.SeleccionarRegistroPensionado(candidato.NUMERODOCUMENTO);
                                candidato.FECHADEFUNCION = registroPensionado?.FECHADEFUNCION;
                                interesBD.ActualizarAsignadoFallecidoGalbedex(candidato);
                                mensaje = "Se Actualiza Fallecido: " + _codEmpleado.ToString();
                                _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensaje + ".", 20, false);
                            }
                            // The balance must be updated before the next read, because
                            // ObtenerRegistroAsignado loads the stored record that this update has
                            // just written.
                            liqSaldoInteresesPrc.ActualizarSaldoAsignado(candidato);
                            mensaje = "Se Actualiza Saldo Asignado: " + _codEmpleado.ToString();
                            _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensaje + ".", 30, false);

                            AsignadoIntCesantias_MFM asignado = liqSaldoInteresesPrc.ObtenerRegistroAsignado(candidato.CODEMPLEADO, candidato.FECHA);
                            // Beneficiaries are copied only when the stored record has both
                            // FALLECIDO and PROCESARFALLECIDO set to "S".
                            if (asignado.FALLECIDO == "S" && asignado.PROCESARFALLECIDO == "S")
                            {
                                // CODPRESTACIONEPAGO must hold a value; reading .Value on a null
                                // nullable throws InvalidOperationException.
                                List<BeneficiarioEducacion> lBeneficiariosGALBEDEX = liqSaldoInteresesPrc.ObtenerBeneficiarios(asignado.CODPRESTACIONEPAGO.Value);
                                // The check runs before anything is saved, so one beneficiary
                                // without a percentage blocks saving the whole list.
                                bool ExisteBenInvalidos = lBeneficiariosGALBEDEX.Any(b => !b.PORCENTAJE.HasValue);
                                if (ExisteBenInvalidos)
                                    throw new ApplicationException("Beneficiarios con el porcentaje no definido");

                                // Each beneficiary keeps its raw percentage. ProcesarAsignado
                                // later scales these against their sum, so they need not add up to
                                // 100.
                                List<AsignadoIntCesBeneficiario_MFM> lBenInteresCes = lBeneficiariosGALBEDEX.Select(b => new AsignadoIntCesBeneficiario_MFM
                                {
                                    CODASIGNADO = asignado.CODASIGNADO,
                                    CODENTIDAD = asignado.CODENTIDAD,
                                    CODBENEFICIARIO = b.CODBENEFICIARIOSOLICITUD,
                                    PORCENTAJE = b.PORCENTAJE.Value
                                }).ToList();
                                // These rows are saved before ProcesarAsignado, which reads them
                                // back to split the interest among beneficiaries.
                                interesBD.GuardarBeneficiariosAsginadoIntCes(lBenInteresCes);

                                mensaje = "Se Obtienen Beneficiarios: " + _codEmpleado.ToString();
                                _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensaje + ".", 40, false);
                            }
                            // ProcesarAsignado rethrows every failure as ApplicationException, so
                            // its message reaches the "E" status without being logged through
                            // EventoCatch.
                            ProcesarAsignado(asignado);
                        }
                    }
                }
                // Success is recorded at progress 100 with status "T". The API branch and the
                // branch with no candidate also reach this line.
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", " Calculo de saldo y liquidar Int. Cesantias finalizada. Revise los resultados en el expediente", 100, false);
            }
            catch (ApplicationException aex)
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + aex.Message + ".", 100, false);
            }
            catch (Exception ex)
            {
                // The message is built from the exception text before the error is logged and
                // shown in the status.
                string msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + msg + ".", 100, false);
            }
        }

        /// <summary>
        /// Ejecuta el proceso y calcula el porcentaje de liquidacion de cada cubierto y calcula el valor liquidado por el periodo
        /// </summary>
        /// <param name="asignado">Informacion de candidato asginado</param>
        private void ProcesarAsignado(AsignadoIntCesantias_MFM asignado)
        {
            // Every failure in this method, including the validations below, is rethrown as
            // ApplicationException with the prefix "Error liquidando Empleado:".
            try
            {
                // interesBD runs on the main Motor and handles interest calculation and record
                // reloads. liqSaldoInteresesPrc runs on the entity's database and handles the
                // employment link, payments, candidates and every write.
                using (InteresesCesantiasPrc interesBD = new InteresesCesantiasPrc(Motor))
                {
                    Motor BDEntidad = UtilHGPrc.ObtenerMotor(Motor, asignado.CODENTIDAD, true);
                    InteresesCesantiasPrc liqSaldoInteresesPrc = new InteresesCesantiasPrc(BDEntidad);
                    AsignadoIntCesantias_MFM asigCalculo = new AsignadoIntCesantias_MFM();
                    
                    // The calculation route depends on the process flag _actualizarFallecido, not
                    // on the record's FALLECIDO flag.
                    if (_actualizarFallecido)
                    {
                        DateTime? fechaFallecimiento;
                        // If the loop processes no year, the balance, embargo discount and DTF are
                        // taken from this fresh, empty CalcularSaldo_M.
                        CalcularSaldo_M saldoIntAsigCalculo = new CalcularSaldo_M();
                        decimal sumatoriaIntereses = 0m;
                        Vinculacion_MPP vinculacion = liqSaldoInteresesPrc.SeleccionarVinculacion(asignado.NUMVINCULACION);
                        fechaFallecimiento = null;
                        // The last year to compute is the year of the record's date.
                        int periodoFin = asignado.FECHA.Year;
                        List<PagoCesantia_MCL> lPagosCesEmpFin = liqSaldoInteresesPrc.ObtenerPagoCesantiaEmpleados(new List<decimal>() { asignado.CODEMPLEADO }, asignado.CODENTIDAD);

                        // The start date is the death date, or the retirement date when there is
                        // none. With no employment link found, the start stays null and the next
                        // check throws.
                        if (vinculacion != null)
                            fechaFallecimiento = asignado.FECHADEFUNCION ?? vinculacion.RETIROFECHA;
                        if (!fechaFallecimiento.HasValue)
                            throw new ApplicationException(string.Format("El empleado no tiene fecha de defunción, ni fecha de retiro en la vinculación {0}, por favor validar.", asignado.NUMVINCULACION));

                        // Walks year by year from the start year to periodoFin, both included. For
                        // example, a death on 2021-06-15 with FECHA in 2023 covers 2021, 2022 and
                        // 2023.
                        while (fechaFallecimiento.HasValue && fechaFallecimiento.Value.Year <= periodoFin)
                        {
                            // A year that already has a severance payment of type 2 for this
                            // employee is skipped without computing interest.
                            if (lPagosCesEmpFin.Any(x => x.PERIODO == fechaFallecimiento.Value.Year && x.CODTIPOVALORCESANTIA == 2))
                            {
                                fechaFallecimiento = fechaFallecimiento.Value.AddYears(1);
                                continue;
                            }

                            // The final year reloads the stored record from the main database.
                            // Earlier years take that year's candidate from the entity database
                            // instead.
                            if (fechaFallecimiento.Value.Year == periodoFin)
                            {
                                asignado = interesBD.ObtenerRegistroAsignado(asignado.CODEMPLEADO, fechaFallecimiento.Value);
                            }
                            else
                            {
                                List<AsignadoIntCesantias_MFM> lCanditos = liqSaldoInteresesPrc.ObtenerCandidatosAsync(asignado.CODENTIDAD, asignado.CODEMPLEADO, fechaFallecimiento.Value, false, true).Result;
                                AsignadoIntCesantias_MFM candidatoAnio = lCanditos?.FirstOrDefault();
                                // Years with no candidate are skipped, so they add no interest.
                                if (candidatoAnio == null)
                                {
                                    fechaFallecimiento = fechaFallecimiento.Value.AddYears(1);
                                    continue;
                                }
                                asignado = candidatoAnio;
                            }
                            // Each year is calculated as of December 31 of that year, whatever
                            // date the loaded record had.
                            asignado.FECHA = new DateTime(fechaFallecimiento.Value.Year, 12, 31);
                     
                            // Interest is added up across the years, while the balance, embargo
                            // discount and DTF kept below come from the last year computed.
                            saldoIntAsigCalculo = interesBD.CalcularInteres(asignado);
                            sumatoriaIntereses += saldoIntAsigCalculo.ValorInteres;
                            // AddYears keeps the month and day, and February 29 becomes February
                            // 28 in a non-leap year. Either way the year moves forward by exactly
                            // one.
                            fechaFallecimiento = fechaFallecimiento.Value.AddYears(1);
                        }
                        // asignado is now the record of the last year processed, so the totals are
                        // written onto that record.
                        asignado.SALDOFINAL = saldoIntAsigCalculo.SaldoFinal;
                        asignado.VALORINTERES = sumatoriaIntereses;
                        asignado.VALORDESCUENTOEMBARGO = saldoIntAsigCalculo.ValorDescuentoEmbargo;
                        asignado.DTF = saldoIntAsigCalculo.DTF;
                        asigCalculo = asignado;
                    }
                    else
                    {
                        // When Item1 is true, the record in Item2 is stored as returned, and
                        // CalcularInteres does not run for it.
                        var periodosSinLiquidar = interesBD.ValidarPeriodosSinLiquidar(asignado);
                        if (periodosSinLiquidar.Item1)
                        {
                            asigCalculo = periodosSinLiquidar.Item2;
                        }
                        else
                        {
                            // Single-period route: one interest calculation for the record's own
                            // date.
                            CalcularSaldo_M saldoIntAsigCalculo = interesBD.CalcularInteres(asignado);
                            asignado.SALDOFINAL = saldoIntAsigCalculo.SaldoFinal;
                            asignado.VALORINTERES = saldoIntAsigCalculo.ValorInteres;
                            asignado.VALORDESCUENTOEMBARGO = saldoIntAsigCalculo.ValorDescuentoEmbargo;
                            asignado.DTF = saldoIntAsigCalculo.DTF;
                            asigCalculo = asignado;
                        }
                    }
                    // Stores the computed values in the entity database before the interest is
                    // split among beneficiaries.
                    liqSaldoInteresesPrc.ActualizarAsignadoLiquidado(asigCalculo);
                    // The flags are read from asignado. In the multi-year route this is the record
                    // loaded for the last year processed.
                    if (asignado.FALLECIDO == "S" && asignado.PROCESARFALLECIDO == "S")
                    {
                        List<AsignadoIntCesBeneficiario_MFM> lBeneficiarios = liqSaldoInteresesPrc.ObtenerBeneficiariosAsignadoIntCes(asignado.CODASIGNADO, asignado.CODENTIDAD);
                        decimal valorAsignado = Convert.ToDecimal(asignado.VALORINTERES.Value);
                        decimal valorLiquidado = 0;
                        int iBen = 0;
                        // Each share is the beneficiary's percentage divided by this sum. If every
                        // percentage is zero, decimal division by zero throws
                        // DivideByZeroException, and an empty list skips the split.
                        decimal sumatoriaPorcent = lBeneficiarios.Sum(b => b.PORCENTAJE);
                        
                        // Example: interest 1000.00 with percentages 50, 30 and 20 gives 500.00
                        // and 300.00, and the last beneficiary gets the remainder, 200.00.
                        foreach (var ben in lBeneficiarios)
                        {
                            iBen++;
                            decimal porcent = ben.PORCENTAJE / sumatoriaPorcent;
                            // Math.Round with two decimals uses banker's rounding, so a value
                            // exactly halfway between goes to the even cent.
                            decimal decLiquidar = Math.Round((valorAsignado * porcent), 2); 

                            // Every beneficiary except the last adds its rounded share to the
                            // running total.
                            if (iBen < lBeneficiarios.Count)
                            {
                                valorLiquidado += decLiquidar;
                            }
                            else
                            {
                                // The last beneficiary receives what is left, so the shares add up
                                // exactly to the interest. Example: 100.01 split three equal ways
                                // gives 33.34 and 33.34, and the remainder 33.33 is within 100 of
                                // 33.34, so the last beneficiary gets 33.33.
                                decimal pendiente = valorAsignado - valorLiquidado;
                                if (Math.Abs(pendiente - decLiquidar) <= 100)
                                    decLiquidar = pendiente;
                                else
                                    decLiquidar = Math.Round(pendiente, 2);
                            }
                            // A zero or negative share, including one caused by the remainder,
                            // stops the split with an error.
                            if(decLiquidar <= 0)
                                throw new ApplicationException("No se puede liquidar a un beneficiario con valor menor o igual a cero.");

                            liqSaldoInteresesPrc.ActualizarValorBeneficiario(ben, decLiquidar);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner message is rebuilt from the exception before being wrapped with the
                // employee prefix.
                string msgError = UtilPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error liquidando Empleado: " + msgError);
            }
        }

        /// <summary>
        /// LiquidarSaldoIntAsignado para una entidad externa (GALBEDEX)
        /// </summary>
        /// <param name="candidato"></param>
        public void LiquidarSaldoIntAsignado(AsignadoIntCesantias_MFM candidato)
        {
            // Unlike Ejecutar, this entry point reports no status and catches nothing, so every
            // exception goes to the caller.
            Motor motorGALBEDEX = UtilHGPrc.ObtenerMotor(Motor, candidato.CODENTIDAD, true);
            InteresesCesantiasBD interesBD = new InteresesCesantiasBD(motorGALBEDEX);
            InteresesCesantiasPrc liqSaldoInteresesPrc = new InteresesCesantiasPrc(motorGALBEDEX);

            // The balance update must happen before the record is read back on the next line.
            liqSaldoInteresesPrc.ActualizarSaldoAsignado(candidato);

            AsignadoIntCesantias_MFM asignado = liqSaldoInteresesPrc.ObtenerRegistroAsignado(candidato.CODEMPLEADO, candidato.FECHA);
            // Here the death-date refresh depends on the stored record's flags, not on
            // _actualizarFallecido.
            if (asignado.FALLECIDO == "S" && asignado.PROCESARFALLECIDO == "S")
            {

                RegistraduriaServicioPrc registServicio = new RegistraduriaServicioPrc(motorGALBEDEX);
                Registraduria_MH registroPensionado = registServicio.SeleccionarRegistroPensionado(candidato.NUMERODOCUMENTO);
                candidato.FECHADEFUNCION = registroPensionado?.FECHADEFUNCION;
                interesBD.ActualizarAsignadoFallecidoGalbedex(candidato);
                // The refreshed date is copied onto asignado, because ProcesarSaldoIntAsignado
                // takes its start date from asignado.FECHADEFUNCION.
                asignado.FECHADEFUNCION = candidato.FECHADEFUNCION;

                // The same percentage validation and beneficiary copy as in Ejecutar, written
                // through interesBD on this entity's Motor.
                List<BeneficiarioEducacion> lBeneficiariosGALBEDEX = liqSaldoInteresesPrc.ObtenerBeneficiarios(asignado.CODPRESTACIONEPAGO.Value);
                bool ExisteBenInvalidos = lBeneficiariosGALBEDEX.Any(b => !b.PORCENTAJE.HasValue);
                if (ExisteBenInvalidos)
                    throw new ApplicationException("Beneficiarios con el porcentaje no definido");

                List<AsignadoIntCesBeneficiario_MFM> lBenInteresCes = lBeneficiariosGALBEDEX.Select(b => new AsignadoIntCesBeneficiario_MFM
                {
                    CODASIGNADO = asignado.CODASIGNADO,
                    CODENTIDAD = asignado.CODENTIDAD,
                    CODBENEFICIARIO = b.CODBENEFICIARIOSOLICITUD,
                    PORCENTAJE = b.PORCENTAJE.Value
                }).ToList();
                interesBD.GuardarBeneficiariosAsginadoIntCes(lBenInteresCes);
            }

            // Receives the record read after the balance update, with the refreshed death date
            // when the flags apply.
            ProcesarSaldoIntAsignado(asignado);
        }


        /// <summary>
        /// Same interest calculation and beneficiary split as ProcesarAsignado. The year-by-year
        /// route is chosen by the FALLECIDO and PROCESARFALLECIDO flags, no unliquidated-period
        /// check runs, and the schema Motor comes from ObtenerMotorGALBEDEX rather than from the
        /// entity code.
        /// </summary>
        private void ProcesarSaldoIntAsignado(AsignadoIntCesantias_MFM asignado)
        {
            try
            {
                Motor BDEntidad = ObtenerMotorGALBEDEX(Motor);
                // Here interesBD runs on the GALBEDEX schema and liqSaldoInteresesPrc runs on the
                // main database, the reverse of ProcesarAsignado.
                using (InteresesCesantiasPrc interesBD = new InteresesCesantiasPrc(BDEntidad))
                {
                    InteresesCesantiasPrc liqSaldoInteresesPrc = new InteresesCesantiasPrc(Motor);
                    AsignadoIntCesantias_MFM asigCalculo = new AsignadoIntCesantias_MFM();

                    // The multi-year route runs only when both flags are "S", whatever the value
                    // of _actualizarFallecido.
                    if (asignado.FALLECIDO == "S" && asignado.PROCESARFALLECIDO == "S")
                    {
                        DateTime? fechaFallecimiento;
                        CalcularSaldo_M saldoIntAsigCalculo = new CalcularSaldo_M();
                        decimal sumatoriaIntereses = 0m;
                        Vinculacion_MPP vinculacion = liqSaldoInteresesPrc.SeleccionarVinculacion(asignado.NUMVINCULACION);
                        fechaFallecimiento = null;
                        int periodoFin = asignado.FECHA.Year;
                        // Payments of type 2 are read through the main Motor. Any year that
                        // already has one is skipped below.
                        List<PagoCesantia_MCL> lPagosCesEmpFin = liqSaldoInteresesPrc.ObtenerPagoCesantiaEmpleados(new List<decimal>() { asignado.CODEMPLEADO }, asignado.CODENTIDAD);

                        if (vinculacion != null)
                            fechaFallecimiento = asignado.FECHADEFUNCION ?? vinculacion.RETIROFECHA;
                        if (!fechaFallecimiento.HasValue)
                            throw new ApplicationException(string.Format("El empleado no tiene fecha de defunción, ni fecha de retiro en la vinculación {0}, por favor validar.", asignado.NUMVINCULACION));

                        while (fechaFallecimiento.HasValue && fechaFallecimiento.Value.Year <= periodoFin)
                        {
                            if (lPagosCesEmpFin.Any(x => x.PERIODO == fechaFallecimiento.Value.Year && x.CODTIPOVALORCESANTIA == 2))
                            {
                                fechaFallecimiento = fechaFallecimiento.Value.AddYears(1);
                                continue;
                            }

                            if (fechaFallecimiento.Value.Year == periodoFin)
                            {
                                // The final year is reloaded through the schema Motor, not the
                                // main one.
                                asignado = interesBD.ObtenerRegistroAsignado(asignado.CODEMPLEADO, fechaFallecimiento.Value);
                            }
                            else
                            {
                                List<AsignadoIntCesantias_MFM> lCanditos = liqSaldoInteresesPrc.ObtenerCandidatosAsync(asignado.CODENTIDAD, asignado.CODEMPLEADO, fechaFallecimiento.Value, false, true).Result;
                                AsignadoIntCesantias_MFM candidatoAnio = lCanditos?.FirstOrDefault();
                                if (candidatoAnio == null)
                                {
                                    fechaFallecimiento = fechaFallecimiento.Value.AddYears(1);
                                    continue;
                                }
                                asignado = candidatoAnio;
                            }
                            asignado.FECHA = new DateTime(fechaFallecimiento.Value.Year, 12, 31);

                            // Interest is added up for each year processed. The balance, embargo
                            // discount and DTF come from the last year computed.
                            saldoIntAsigCalculo = interesBD.CalcularInteres(asignado);
                            sumatoriaIntereses += saldoIntAsigCalculo.ValorInteres;
                            fechaFallecimiento = fechaFallecimiento.Value.AddYears(1);
                        }
                        asignado.SALDOFINAL = saldoIntAsigCalculo.SaldoFinal;
                        asignado.VALORINTERES = sumatoriaIntereses;
                        asignado.VALORDESCUENTOEMBARGO = saldoIntAsigCalculo.ValorDescuentoEmbargo;
                        asignado.DTF = saldoIntAsigCalculo.DTF;
                        asigCalculo = asignado;
                    }
                    else
                    {
                        // Otherwise a single calculation runs for the record's own date.
                        CalcularSaldo_M saldoIntAsigCalculo = interesBD.CalcularInteres(asignado);
                        asignado.SALDOFINAL = saldoIntAsigCalculo.SaldoFinal;
                        asignado.VALORINTERES = saldoIntAsigCalculo.ValorInteres;
                        asignado.VALORDESCUENTOEMBARGO = saldoIntAsigCalculo.ValorDescuentoEmbargo;
                        asignado.DTF = saldoIntAsigCalculo.DTF;
                        asigCalculo = asignado;
                    }
                    // The result is written through the main Motor.
                    liqSaldoInteresesPrc.ActualizarAsignadoLiquidado(asigCalculo);

                    if (asignado.FALLECIDO == "S" && asignado.PROCESARFALLECIDO == "S")
                    {
                        List<AsignadoIntCesBeneficiario_MFM> lBeneficiarios = liqSaldoInteresesPrc.ObtenerBeneficiariosAsignadoIntCes(asignado.CODASIGNADO, asignado.CODENTIDAD);
                        decimal valorAsignado = Convert.ToDecimal(asignado.VALORINTERES.Value);
                        decimal valorLiquidado = 0;
                        int iBen = 0;
                        // Shares are scaled against the sum of the percentages, and the last
                        // beneficiary receives the remainder, exactly as in ProcesarAsignado.
                        decimal sumatoriaPorcent = lBeneficiarios.Sum(b => b.PORCENTAJE);

                        foreach (var ben in lBeneficiarios)
                        {
                            iBen++;
                            decimal porcent = ben.PORCENTAJE / sumatoriaPorcent;
                            decimal decLiquidar = Math.Round((valorAsignado * porcent), 2);

                            if (iBen < lBeneficiarios.Count)
                            {
                                valorLiquidado += decLiquidar;
                            }
                            else
                            {
                                decimal pendiente = valorAsignado - valorLiquidado;
                                if (Math.Abs(pendiente - decLiquidar) <= 100)
                                    decLiquidar = pendiente;
                                else
                                    decLiquidar = Math.Round(pendiente, 2);
                            }
                            if (decLiquidar <= 0)
                                throw new ApplicationException("No se puede liquidar a un beneficiario con valor menor o igual a cero.");

                            liqSaldoInteresesPrc.ActualizarValorBeneficiario(ben, decLiquidar);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string msgError = UtilPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error liquidando Empleado: " + msgError);
            }
        }

        /// <summary>
        /// Builds a Motor for the GALBEDEX schema from the connection named by the CONEXION_FM
        /// setting. Any failure is rethrown as an ApplicationException prefixed with the connection
        /// error text.
        /// </summary>
        public static Motor ObtenerMotorGALBEDEX(Motor motor)
        {
            try
            {
                // The setting names the connection record to use, and it is read through the
                // caller's Motor. A blank value stops the method immediately.
                string cFondoCon = motor.LeerConfiguracion2("CONEXION_FM", "");
                if (string.IsNullOrWhiteSpace(cFondoCon))
                    throw new ApplicationException("No fue posible cargar la configuración para el esquema de GALBEDEX");

                // ConexionBD is used only to read the named connection record and is disposed when
                // the block ends.
                using (ConexionBD cBD = new ConexionBD(motor))
                {
                    EvbeLio.HG.Modelo.Conexion_MH oConexion = cBD.SeleccionarConexion(cFondoCon);
                    if (oConexion == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de GALBEDEX Externo");

                    string cEnc = "<ENCRYPTION_KEY>";
                    string usuarioBD = oConexion.USUARIOBD;
                    string claveBD = oConexion.CLAVEBD;
                    // The stored password is decrypted with the key held in cEnc before it goes
                    // into the Certificado.
                    claveBD = SeguridadBD.Desencriptar(claveBD, cEnc);
                    string cadenaConexion = oConexion.CADENACONEXION;
                    // The numeric database type and provider codes are cast straight to the enums.
                    // A C# enum cast accepts any integer, so an unknown code is not rejected at
                    // this point.
                    int iTipoBD = Convert.ToInt32(oConexion.TIPOBD);
                    int iProveedorBD = Convert.ToInt32(oConexion.PROVEEDORBD);
                    Certificado oCert = new Certificado(usuarioBD, claveBD, cadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, cFondoCon, "", "", "", 1);
                    Motor bd = new Motor(oCert);
                    // The new Motor keeps the user of the calling Motor and is marked as the
                    // GALBEDEX schema.
                    bd.Certificado.Usuario = motor.Certificado.Usuario;
                    // Marking the Motor this way keeps it apart from the Motors that
                    // UtilHGPrc.ObtenerMotor returns elsewhere in this class.
                    bd.EsEsquemaGALBEDEX = true;
                    return bd;
                }
            }
            catch (Exception ex)
            {
                // The two ApplicationExceptions thrown above are caught here too, so their
                // messages reach the caller behind the prefix "Error estableciendo la conexión:".
                string msgErr = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión: " + msgErr);
            }
        }
    }
}
