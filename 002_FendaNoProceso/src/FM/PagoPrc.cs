/*
 * Turns a user's selection of benefits into payment assignments on a payment schedule, and queues
 * the background jobs that carry out assignment, removal, payment, queries and reports. Most
 * public methods follow the same path: split each selected entry into fields, check the fields,
 * write or update one row through the schedule helper, then build a ProcesoFM with positional
 * parameters and a target class name. That ProcesoFM is serialized with Json.NET into the PARAMXML
 * of a Proceso_MH and handed to ProcesoPrc.InsertarPFM. Several payment methods skip the per-entry
 * work and only queue the job. ResultadosPagoPrestacion gathers results per entity, from an HTTP
 * API or a per-entity data layer. ValidarIntCesantias works out which yearly period a deceased
 * worker's record belongs to, then inserts or updates it.
 */
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.Proceso.PE;
using FendaNo.Proceso.Particular.PE;
using Newtonsoft.Json;
using Polly;

namespace FendaNo.Proceso.FM
{
    /// <summary>
    /// Every helper this class creates is built from the same Motor that the constructor passes to
    /// the base class, so they all share its settings, its configuration reader and its current
    /// user.
    /// </summary>
    public class PagoPrc : BasePrc
    {
        /// <summary>
        /// Used only to queue background processes. Every public method here except
        /// ResultadosPagoPrestacion, AsignarPagoOT, RemoverPagoOT and ValidarIntCesantias ends by
        /// calling its InsertarPFM.
        /// </summary>
        private readonly AH.ProcesoPrc _procesoPrc;
        /// <summary>
        /// Loads schedules by their text code and inserts or updates the rows that assign benefits,
        /// aids and OT payments to a schedule.
        /// </summary>
        private readonly CronogramaPrc _cronogramaPrc;
        public PagoPrc(Motor motor) : base(motor)
        {
            this._procesoPrc = new AH.ProcesoPrc(Motor);
            this._cronogramaPrc = new CronogramaPrc(Motor);
        }

        /// <summary>
        /// Each entry is nine '-'-separated fields: benefit code, entity, document type, document
        /// number, value, value to pay, current state, benefit type, and a 14-digit end date. Any
        /// hyphen inside a field adds a piece, so the entry fails the count check. Rows are
        /// inserted one at a time. If an entry fails, the rows already inserted stay, and no
        /// process is queued.
        /// </summary>
        public async Task AsignarPagoPrestacion(string codCronogramaTexto, IEnumerable<string> prestacionesAplicaLista)
        {
            // Only CODCRONOGRAMA of the loaded schedule is used below; it is copied into every
            // row.
            Cronograma_MFM cronograma = _cronogramaPrc.ObtenerCronograma(codCronogramaTexto);

            PagoPrestacion_MFM modelo;

            foreach (string item in prestacionesAplicaLista)
            {
                string[] datos = item.Split("-");
                // Exactly nine pieces are required, so entries with too few or too many fields
                // stop the whole batch with an ApplicationException.
                if (datos.Length != 9)
                { throw new ApplicationException("Error al procesar el registro " + item + ": No contiene los datos necesarios"); }

                // Only current states 46 and 40 are accepted here, while removal below accepts
                // only 40. Convert.ToDecimal throws FormatException on non-numeric text before
                // this check can report its own message.
                if (Convert.ToDecimal(datos[6]) != 46 &&
                    Convert.ToDecimal(datos[6]) != 40)
                { throw new ApplicationException($"Error al procesar el registro del empleado {datos[3]} (codprestacion: {datos[0]}): No tiene un estado que le permita ser asignado a un cronograma. codestadoactual: {datos[6]}"); }

                // The start of liquidation is fixed and the end is parsed from field 8 with
                // ParseExact. Anything other than exactly 14 digits in
                // year-month-day-hour-minute-second order throws a FormatException.
                modelo = new PagoPrestacion_MFM
                {
                    CODPRESTACIONECONOMICA = Convert.ToDecimal(datos[0]),
                    CODCRONOGRAMA = cronograma.CODCRONOGRAMA,
                    CODENTIDAD = Convert.ToDecimal(datos[1]),
                    CODTIPODOCUMENTO = Convert.ToDecimal(datos[2]),
                    NUMERODOCUMENTO = datos[3],
                    VALOR = Convert.ToDecimal(datos[4]),
                    VALORPAGO = Convert.ToDecimal(datos[5]),
                    ESTADO = "A",
                    CODTIPOPRESTACION = Convert.ToDecimal(datos[7]),
                    FECHAINILIQUIDACION = new DateTime(1900, 1, 1),
                    FECHAFINLIQUIDACION = DateTime.ParseExact(datos[8], "yyyyMMddHHmmss", null),
                };

                // Inserts are awaited one after another, so rows are written in the order the
                // entries arrive.
                await _cronogramaPrc.InsertarAsignarPagoPrestacion(modelo);
            }

            // The job receives the schedule's text code at position 0 and the configured FM
            // connection code at position 1, both as type "C".
            List<ProcesoFMParametro> parametros = [];

            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = codCronogramaTexto });
            parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = Motor.Settings.FMCodConexion });

            // Clase names the background class that will run the job. PROCESO is a readable label
            // that includes the schedule code.
            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "AsignacionPagoPrestacionPrc" };
            Proceso_MH proceso = new Proceso_MH { PROCESO = "AsignarPagoPrestacion(" + codCronogramaTexto + ")", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

            // The job is queued only after every entry has been inserted without an exception.
            await this._procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// Uses the same nine-field format as assignment, but only the benefit code and state are
        /// read. Entries in any state other than 40 are skipped without an error. The queued job
        /// carries an empty parameter list.
        /// </summary>
        public async Task RemoverPagoPrestacion(IEnumerable<string> prestacionesAplicaLista)
        {
            foreach (string item in prestacionesAplicaLista)
            {
                string[] datos = item.Split("-");
                if (datos.Length != 9)
                { throw new ApplicationException("Error al procesar el registro " + item + ": No contiene los datos necesarios"); }

                if (Convert.ToDecimal(datos[6]) != 40) continue; /*Solo prestaciones con estado "aprobada"*/

                // Marks the schedule assignment of this benefit with "R" and "P" and the action
                // text "reversar"; the same arguments are used for every entry.
                await _cronogramaPrc.ActualizarAsignarPagoPrestacion(Convert.ToDecimal(datos[0]), "R", "P", "reversar");
            }

            List<ProcesoFMParametro> parametros = [];

            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "RemoverPagoPrestacionPrc" };
            Proceso_MH proceso = new Proceso_MH { PROCESO = "RemoverPagoPrestacion()", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

            await this._procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// Queues the payment job for the schedule first. Only afterwards, and only when
        /// configuration INTCES_ACT reads "S" (default "N"), it runs ValidarIntCesantias for every
        /// payment row of that schedule. A failure there therefore leaves the payment job already
        /// queued.
        /// </summary>
        public async Task PagoPrestacion(PagoViewModel pago)
        {
            List<ProcesoFMParametro> parametros = [];

            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = pago.CodCronogramaTexto });

            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "PagoPrestacionPrc" };
            Proceso_MH proceso = new Proceso_MH { PROCESO = "PagoPrestacion(" + pago.CodCronogramaTexto + ")", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

            await this._procesoPrc.InsertarPFM(proceso);

            /*INTCES*/
            bool intCesantiasActivo = Motor.LeerConfiguracion2("INTCES_ACT", "N") == "S";

            // With the flag off, the method only queues the job.
            if (intCesantiasActivo)
            {
                // Rows are read back by the schedule's text code, so they include every benefit
                // assigned to it, not only those from a single request.
                var pagoPrestacionLista = await _cronogramaPrc.SeleccionarPagoPrestacionLista(pago.CodCronogramaTexto);

                foreach (var item in pagoPrestacionLista)
                {
                    await ValidarIntCesantias(item.CODPRESTACIONECONOMICA);
                }

            }
            /*INTCES*/


        }

        /// <summary>
        /// Queries payment status for a schedule that already has a report date. That date is
        /// passed at position 1 with type "F" as an eight-digit year-month-day string.
        /// </summary>
        public async Task ConsultarPagoPrestacion(PagoViewModel pago)
        {
            Cronograma_MFM cronograma = _cronogramaPrc.ObtenerCronograma(pago.CodCronogramaTexto);

            // Checked before any parameter is built, so a schedule that was never reported queues
            // nothing.
            if (cronograma.FECHAREPORTADO is null) throw new ApplicationException( "No puede consultar un cronograma que no tiene asociada una fecha de reporte");

            List<ProcesoFMParametro> parametros = [];

            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = pago.CodCronogramaTexto });
            // The cast is safe here only because the null case was rejected above.
            parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "F", Valor = ((DateTime)cronograma.FECHAREPORTADO).ToString("yyyyMMdd") });

            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "ConsultarPagoPrestacionPrc" };
            Proceso_MH proceso = new Proceso_MH { PROCESO = "ConsultarPagoPrestacion(" + pago.CodCronogramaTexto + ")", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

            await this._procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// Collects payment results for a schedule by entity. The entities come from the schedule's
        /// payment rows, without duplicates and in order of first appearance. For example, rows
        /// with entities 5, 5 and 8 lead to one lookup for 5, then one for 8. Each entity is served
        /// either by the HTTP API or by its own data layer, and the lists are concatenated.
        /// </summary>
        public async Task<List<ResultadoPagoViewModel>> ResultadosPagoPrestacion(string codCronogramaTexto)
        {
	        // A single helper serves every entity lookup and connection lookup in the loop.
	        PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
	        
	        var pagoPrestacionLista = await this._cronogramaPrc.SeleccionarPagoPrestacionLista(codCronogramaTexto);
	        // Distinct keeps the first occurrence of each entity code, so results follow the order
	        // of the schedule's rows.
	        var entidadLista = pagoPrestacionLista.Select(x => x.CODENTIDAD).Distinct().ToList();
	        var resultadoLista = new List<ResultadoPagoViewModel>();
	        foreach (var codEntidad in entidadLista)
	        {
		        // The full entity list is fetched again on every iteration and searched for the
		        // current code. An unknown code leaves lista null and adds nothing.
		        var entidad = (await prestacionEconomicaPrc.SeleccionarEntidadListaAsync()).FirstOrDefault(x => x.CODENTIDAD == codEntidad);

		        List<ResultadoPagoViewModel> lista = null;

		        if (entidad != null)
		        {
			        // The connection is only required to exist; its value is not used in this
			        // method. Entities without one are skipped.
			        var conexion = await prestacionEconomicaPrc.SeleccionarConexionAsync(entidad.CODCONEXION);
			        if (conexion == null)
			        {
				        continue;
			        }
			        
			        // USARAPI "S" sends the request through the API; any other value reads from
			        // the entity's own data layer.
			        if (entidad.USARAPI == "S")
			        {
				        // GET to the configured base URL and result path, with the schedule code
				        // and entity code passed as query-string parameters and no request body.
				        lista = await ClienteApiDorlenex.ConsumirApi<List<ResultadoPagoViewModel>, string>(MetodosHttpEnum.Get, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
					        Motor.Settings.ClienteHttpConfig.ApiDorlenexUriResultadoPagoPrestacion, null, $"codCronogramaTexto={codCronogramaTexto}&codEntidad={codEntidad}");
			        }
			        else
			        {
				        // This data layer is built for one entity code, so a new instance is
				        // created for each entity.
				        var prestacionEconomicaPPrc = new PrestacionEconomicaPPrc(Motor, codEntidad);
				        lista = await prestacionEconomicaPPrc.SeleccionarResultadoPago(codCronogramaTexto, codEntidad);
			        }
		        }

		        // Null or empty lists are ignored, so an entity with no results leaves no trace in
		        // the output.
		        if (lista != null && lista.Any())
			        resultadoLista.AddRange(lista);
	        }
	        
	        // Returns an empty list when the schedule has no rows or no entity produced results.
	        return resultadoLista;
        }

        /// <summary>
        /// Only queues the interest-on-severance report job with the schedule code; nothing is
        /// checked or written here.
        /// </summary>
        public async Task ReportarIntCesantias(PagoIntCesantiasViewModel modelo)
        {
            List<ProcesoFMParametro> parametros = [];

            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = modelo.CodCronogramaTexto });

            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "ReportarIntCesantiasPrc" };
            Proceso_MH proceso = new Proceso_MH { PROCESO = "ReportarIntCesantias(" + modelo.CodCronogramaTexto + ")", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

            await this._procesoPrc.InsertarPFM(proceso);
        }
        
        /// <summary>
        /// Only queues the interest-on-severance query job with the schedule code.
        /// </summary>
        public async Task ConsultarIntCesantias(PagoIntCesantiasViewModel modelo)
        {
            List<ProcesoFMParametro> parametros = [];

            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = modelo.CodCronogramaTexto });

            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "ConsultarIntCesantiasPrc" };
            Proceso_MH proceso = new Proceso_MH { PROCESO = "ConsultarIntCesantias(" + modelo.CodCronogramaTexto + ")", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

            await this._procesoPrc.InsertarPFM(proceso);
        }
        /*Auxilios*/
        public async Task AsignarPagoAuxilios(string codCronogramaTexto, IEnumerable<string> prestacionesAplicaLista)
        {
            // Aid entries are four '*'-separated numeric fields: benefit, beneficiary, entity and
            // payment type. Splitting on '*' lets a field hold -1. The schedule must define a
            // payment type for aids before any entry is read.
            Cronograma_MFM cronograma = _cronogramaPrc.ObtenerCronograma(codCronogramaTexto);

            // Checked once, before the loop, so a schedule without an aid payment type rejects the
            // whole request.
            if (cronograma.CODTIPOPAGOAUXILIO is null) throw new ApplicationException("El cronograma no tiene definido un tipo de pago de auxilio");

            foreach (string item in prestacionesAplicaLista)
            {
                string[] datos = item.Split("*");
                // Exactly four pieces are required for each entry.
                if (datos.Length != 4)
                { throw new ApplicationException("Error al procesar el registro " + item + ": No contiene los datos necesarios"); }
                // All four fields must pass Util.ValidarNumero before the Convert calls below, and
                // each failure names the field in its message.
                if (!Util.ValidarNumero(datos[0]))
                { throw new ApplicationException("Error leyendo la prestación seleccionada. Prestacion: " + item); }
                if (!Util.ValidarNumero(datos[1]))
                { throw new ApplicationException("Error leyendo la prestación seleccionada. Beneficiario: " + item); }
                if (!Util.ValidarNumero(datos[2]))
                { throw new ApplicationException("Error leyendo la prestación seleccionada. Entidad: " + item); }
                if (!Util.ValidarNumero(datos[3]))
                { throw new ApplicationException("Error leyendo la prestación seleccionada. Tipo pago: " + item); }

                decimal codPrestacion = Convert.ToDecimal(datos[0]);
                decimal codAuxilioBeneficiario = Convert.ToDecimal(datos[1]);
                decimal codEntidad = Convert.ToDecimal(datos[2]);
                decimal codTipoPago = Convert.ToDecimal(datos[3]);

				/*
				 * Validaciones tipo de pago
				 */
                if (codAuxilioBeneficiario != -1) // Beneficiarios
                {
	                // A beneficiary (any code other than -1) must carry a payment type equal to
	                // the schedule's. For example, with a schedule type of 2, "10*55*3*2" passes,
	                // while "10*55*3*0" and "10*55*3*1" throw.
	                if (codTipoPago == 0)
		                throw new ApplicationException("No se ha definido un tipo de pago para el beneficiario.");

	                // The schedule type is nullable but was checked non-null above, so this
	                // compares two actual values.
	                if (codTipoPago != cronograma.CODTIPOPAGOAUXILIO)
		                throw new ApplicationException("No es posible asignar el beneficiario: el tipo de pago del beneficiario no coincide con el tipo de pago configurado en el cronograma.");
                }
                /*
                 * Solo para la ARL, ya que el campo cronograma auxilio docente solo se seteara con la ARL
                 * Las CCF (Cajas) solo pagan a beneficiarios.
                 */
                else if (Motor.LeerConfiguracion2("AUXVALIDTIPOPAGOCRONODOCENTE", "N").ToString() == "S" && codTipoPago != cronograma.CODTIPOPAGOAUXILIO)
	                throw new ApplicationException("No es posible asignar el docente: el tipo de pago del docente no coincide con el tipo de pago configurado en el cronograma.");
                
                // Only keys, state "A" and audit fields are set; employee, beneficiary and value
                // stay null. The creation and modification stamps use the same user, with two
                // separate DateTime.Now reads.
                PagoAuxilios_MFM modelo = new PagoAuxilios_MFM
                {
                    CODPRESTACION = codPrestacion,
                    CODAUXILIOBENEFICIARIO = codAuxilioBeneficiario,
                    CODCRONOGRAMA = cronograma.CODCRONOGRAMA,
                    CODENTIDAD = codEntidad,
                    CODEMPLEADO = null,
                    EMPLEADO = null,
                    BENEFICIARIO = null,
                    VALOR = null,
                    ESTADO = "A",
                    USUARIOCREACION = Motor.Usuario,
                    FECHACREACION = DateTime.Now,
                    USUARIOMODIFICACION = Motor.Usuario,
                    FECHAMODIFICACION = DateTime.Now,
                };

                // Each row is inserted as soon as its entry passes validation, so a later failing
                // entry leaves the earlier rows in place.
                await _cronogramaPrc.InsertarAsignarPagoAuxilios(modelo);
            }

            // The aid assignment job receives the schedule code and the current user, both as type
            // "C".
            List<ProcesoFMParametro> parametros = [];

            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = codCronogramaTexto });
            parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = Motor.Usuario });

            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "AsignacionPagoAuxiliosPrc" };
            Proceso_MH proceso = new Proceso_MH { PROCESO = "AsignacionPagoAuxilios(" + codCronogramaTexto + ")", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

            await this._procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// Validates the same four-field format as aid assignment. Removal itself uses only the
        /// benefit and beneficiary codes and always passes "R". The queued job has no parameters
        /// and no schedule code.
        /// </summary>
        public async Task RemoverPagoAuxilios(IEnumerable<string> prestacionesAplicaLista)
        {
            foreach (string item in prestacionesAplicaLista)
            {
                string[] datos = item.Split("*");
                if (datos.Length != 4)
                { throw new ApplicationException("Error al procesar el registro " + item + ": No contiene los datos necesarios"); }
                if (!Util.ValidarNumero(datos[0]))
                { throw new ApplicationException("Error leyendo la prestación seleccionada. Prestacion: " + item); }
                if (!Util.ValidarNumero(datos[1]))
                { throw new ApplicationException("Error leyendo la prestación seleccionada. Beneficiario: " + item); }
                if (!Util.ValidarNumero(datos[2]))
                { throw new ApplicationException("Error leyendo la prestación seleccionada. Entidad: " + item); }
                if (!Util.ValidarNumero(datos[3]))
                { throw new ApplicationException("Error leyendo la prestación seleccionada. Tipo pago: " + item); }

                decimal codPrestacion = Convert.ToDecimal(datos[0]);
                decimal codAuxilioBeneficiario = Convert.ToDecimal(datos[1]);
                decimal codEntidad = Convert.ToDecimal(datos[2]);

                await _cronogramaPrc.RemoverPagoAuxilios(codPrestacion, codAuxilioBeneficiario, "R");
            }

            List<ProcesoFMParametro> parametros = [];

            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "RemoverPagoAuxiliosPrc" };
            Proceso_MH proceso = new Proceso_MH { PROCESO = "RemoverPagoAuxilios()", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

            await this._procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// Re-processing removal takes two '*'-separated fields: benefit and beneficiary. Each
        /// benefit must exist and be in the AsignadaACronograma state. When a beneficiary is given,
        /// its payment state must be the same. The assignment is then updated with "R", "P" and
        /// "reversar", and the same job class and label as RemoverPagoAuxilios are queued.
        /// </summary>
        public async Task RemoverPagoAuxiliosReproceso(IEnumerable<string> prestacionesAplicaLista)
        {
            // One aid helper serves all the lookups in the loop.
            var prestacionPrc = new PrestacionAuxilioPrc(Motor);

            foreach (string item in prestacionesAplicaLista)
            {
                string[] datos = item.Split("*");
                if (datos.Length != 2)
                { throw new ApplicationException("Error al procesar el registro " + item + ": No contiene los datos necesarios"); }
                if (!Util.ValidarNumero(datos[0]))
                { throw new ApplicationException("Error leyendo la prestación seleccionada. Prestacion: " + item); }
                if (!Util.ValidarNumero(datos[1]))
                { throw new ApplicationException("Error leyendo la prestación seleccionada. Beneficiario: " + item); }

                decimal codPrestacion = Convert.ToDecimal(datos[0]);
                decimal codAuxilioBeneficiario = Convert.ToDecimal(datos[1]);

                var prestacion = await prestacionPrc.SeleccionarAuxilio(codPrestacion);
                if (prestacion == null)
	                throw new ApplicationException("No se encontró la prestación seleccionada. Prestación: " + item);

                // The enum value is cast to Enumerador to read its Id, which is compared as a
                // decimal with the stored state code.
                if (prestacion.CODESTADOPRESTACION != (decimal)((Enumerador)EstadoPrestacionAuxilioEnum.AsignadaACronograma).Id)
	                throw new ApplicationException(
		                $"No se puede remover una prestación en estado {prestacion.CODESTADOPRESTACION}");

                // -1 means no beneficiary, so only the benefit itself is checked.
                if (codAuxilioBeneficiario != -1)
                {
	                var beneficiario = await prestacionPrc.SeleccionarAuxilioBeneficiario(codAuxilioBeneficiario);
	                if (beneficiario == null)
		                throw new ApplicationException($"No se encontró el beneficiario seleccionado. Beneficiario: {codPrestacion}");

	                // A null payment state is rejected explicitly rather than relying on the
	                // nullable comparison.
	                if (beneficiario.CODESTADOPAGO == null || beneficiario.CODESTADOPAGO != (decimal)((Enumerador)EstadoPrestacionAuxilioEnum.AsignadaACronograma).Id)
		                throw new ApplicationException($"No se puede asignar un beneficiario con estado {beneficiario.CODESTADOPAGO}");
                }

                // Runs only after every check for this entry has passed; earlier entries are
                // already updated if a later one throws.
                await _cronogramaPrc.ActualizarAsignarPagoAuxilios(codPrestacion, codAuxilioBeneficiario, "R", "P", "reversar");
            }

            List<ProcesoFMParametro> parametros = [];

            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "RemoverPagoAuxiliosPrc" };
            Proceso_MH proceso = new Proceso_MH { PROCESO = "RemoverPagoAuxilios()", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

            await this._procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// Queues the aid payment job with the schedule code and the current user; nothing is
        /// validated here.
        /// </summary>
        public async Task PagoAuxilios(PagoViewModel pago)
        {
            List<ProcesoFMParametro> parametros =
            [
                new() { Posicion = 0, Tipo = "C", Valor = pago.CodCronogramaTexto },
                new() { Posicion = 1, Tipo = "C", Valor = Motor.Usuario },
            ];

            ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "PagoAuxiliosPrc" };
            Proceso_MH proceso = new Proceso_MH { PROCESO = "PagoAuxilios(" + pago.CodCronogramaTexto + ")", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

            await this._procesoPrc.InsertarPFM(proceso);
        }

		/* OT */
		public async Task<PagoPresOT_MFM> AsignarPagoOT(decimal codPrestacion, decimal codPrestacionOTBeneficiario, Cronograma_MFM cronograma)
		{
			// Validates one OT benefit, and optionally one beneficiary, against a schedule and
			// builds the payment row without saving it; the caller persists the row. It returns
			// null when the beneficiary is suspended. The benefit must be in state 24 and share
			// the schedule's procedure type. For type 3 it must also share the schedule's benefit
			// type through its parent type.
			var prestacionOTPrc = new PrestacionOTPrc(Motor);

			PrestacionOTBeneficiario_MPE beneficiarioOT = null;
			PagoPresOT_MFM modelo = null;

			/*Se carga primero la prestacion*/
			var presOT = await prestacionOTPrc.SeleccionarPrestacionOT(codPrestacion);
			// Every later check reads presOT, so a missing benefit stops here.
			if (presOT == null)
				throw new ApplicationException($"No se encontró la prestación seleccionada. Prestación: {codPrestacion}");

			if (presOT.CODESTADOPRESTACION != 24)
				throw new ApplicationException($"No se puede asignar una prestación en estado {presOT.CODESTADOPRESTACION}");

			// Validacion de subsidio (tipo 3)
			if (presOT.CODTIPOPRESTACION == 3 && presOT.CODTIPOPRESTACIONPADRE != cronograma.CODTIPOPRESTACION)
				throw new ApplicationException("El tipo de prestación no es igual al tipo de prestación del cronograma");

			// The procedure type is checked for every benefit type, not only type 3.
			if (presOT.CODTIPOTRAMITE != cronograma.CODTIPOTRAMITE)
				throw new ApplicationException("El tipo tramite no es igual al tipo tramite del cronograma");

			/*1. Se carga el beneficiario*/
			if (codPrestacionOTBeneficiario != -1)
			{
				// Runs only when a beneficiary code other than -1 was given; otherwise
				// beneficiarioOT stays null and BENEFICIARIO is left null below.
				beneficiarioOT = await prestacionOTPrc.CargarBeneficiario(codPrestacionOTBeneficiario);
				if (beneficiarioOT == null)
					throw new ApplicationException(
						$"No se encontró el beneficiario seleccionado. Código Beneficiario: {codPrestacionOTBeneficiario}");

				// Any non-null payment state means the beneficiary is already in some payment
				// process.
				if (beneficiarioOT.CODESTADOPAGO != null)
					throw new ApplicationException("No se puede asignar un beneficiario que ya esta en un proceso de pago");

				// Compared only for type 3 benefits whose beneficiary has a payment type; a
				// beneficiary without one is not compared.
				if (presOT.CODTIPOPRESTACION == 3 && beneficiarioOT.CODTIPOPAGO != null && cronograma.CODTIPOPAGOAUXILIO != beneficiarioOT.CODTIPOPAGO)
					throw new ApplicationException("El tipo de pago del beneficiario no es igual al tipo de pago del cronograma");

				// modelo is still null at this point, so suspended beneficiaries produce a null
				// result instead of an exception.
				if (beneficiarioOT.SUSPENDIDO == "S")
					return modelo; // No se guarda porque el beneficiario esta suspendido
			}

			/*Se recupera el resto de la informacion*/
			var prestacion = await prestacionOTPrc.SeleccionarPrestacion(codPrestacion);
			// Supplies only the name parts used for EMPLEADO below.
			var prestacionInfo = prestacionOTPrc.SeleccionarPrestacionInfo(codPrestacion);
			// The liquidation detail lines provide both required factors.
			var prestacionLiquidacionDetLista = await prestacionOTPrc.SeleccionarPrestacionLiquidacionDetLista(codPrestacion);

			// Each factor takes the largest value among its lines, or 0 when it has none. For
			// example, VRECAPAGAR lines of 300 and 450 give 450. If the list itself is null, both
			// results are null rather than 0, so the two checks below do not fire.
			var valor = prestacionLiquidacionDetLista?.Where(x => x.CODFACTOR == "VALRECTN").Select(x => x.VALOR).DefaultIfEmpty(0).Max();
			var valor2 = prestacionLiquidacionDetLista?.Where(x => x.CODFACTOR == "VRECAPAGAR").Select(x => x.VALOR).DefaultIfEmpty(0).Max();

			// Both factors must be liquidated, but only VRECAPAGAR ends up in the row.
			if (valor == 0) throw new ApplicationException("No se encontró liquidado el factor VALRECTN");
			if (valor2 == 0) throw new ApplicationException("No se encontró liquidado el factor VRECAPAGAR");

			// For the name, one empty part leaves a double space that Replace collapses: "ANA",
			// "", "PEREZ", "GOMEZ" becomes "ANA PEREZ GOMEZ". VALOR repeats the VRECAPAGAR
			// calculation, with ?? turning a null list into 0.
			modelo = new PagoPresOT_MFM
			{
				CODPRESTACION = codPrestacion,
				CODBENEFICIARIOOT = codPrestacionOTBeneficiario,
				CODCRONOGRAMA = cronograma.CODCRONOGRAMA,
				CODENTIDAD = prestacion.CODENTIDAD,
				CODEMPLEADO = prestacion.CODEMPLEADO,
				EMPLEADO = $"{prestacionInfo.NOMBRE1} {prestacionInfo.NOMBRE2} {prestacionInfo.APELLIDO1} {prestacionInfo.APELLIDO2}".Replace("  ", " ").Trim(),
				BENEFICIARIO = codPrestacionOTBeneficiario != -1 ? beneficiarioOT.NOMBRECOMPLETO : null,
				VALOR = prestacionLiquidacionDetLista?.Where(x => x.CODFACTOR == "VRECAPAGAR").Select(x => x.VALOR).DefaultIfEmpty(0).Max() ?? 0,
				ESTADO = "A",
				USUARIOCREACION = Motor.Usuario,
				FECHACREACION = DateTime.Now,
				USUARIOMODIFICACION = Motor.Usuario,
				FECHAMODIFICACION = DateTime.Now,
			};

			// The row is returned unsaved; AsignarPagoOTApi stores it with InsertarAsignarPagoOT.
			return modelo;
		}

		public async Task AsignarPagoOTApi(string codCronogramaTexto, IEnumerable<string> prestacionesAplicaLista)
		{
			// OT entries are five '*'-separated fields: benefit, beneficiary, entity, payment type
			// and a flag. Field 3 must be numeric only when field 4 is exactly "true". For each
			// entry, the entity decides whether the row is built by the remote API or by
			// AsignarPagoOT, and either result is inserted. The assignment job is queued with the
			// schedule code and the current user.
			var cronograma = _cronogramaPrc.ObtenerCronograma(codCronogramaTexto);

			PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor);

			// One request object serves the whole loop; its three fields are overwritten for each
			// entry before use.
			CronogramaOTRequest request = new CronogramaOTRequest();

			NovedadPrc novedadPrc = new NovedadPrc(Motor);
			bool usarApi = false;

			foreach (string item in prestacionesAplicaLista)
			{
				string[] datos = item.Split("*");
				if (datos.Length != 5)
				{ throw new ApplicationException("Error al procesar el registro " + item + ": No contiene los datos necesarios"); }
				if (!Util.ValidarNumero(datos[0]))
				{ throw new ApplicationException("Error leyendo la prestación seleccionada. Prestacion: " + item); }
				if (!Util.ValidarNumero(datos[1]))
				{ throw new ApplicationException("Error leyendo la prestación seleccionada. Beneficiario: " + item); }
				if (!Util.ValidarNumero(datos[2]))
				{ throw new ApplicationException("Error leyendo la prestación seleccionada. Entidad: " + item); }
				// With any flag value other than "true", the payment-type field may be empty or
				// non-numeric.
				if (!string.IsNullOrEmpty(datos[4]) && datos[4] == "true" && !Util.ValidarNumero(datos[3]))
				{ throw new ApplicationException("Error leyendo la prestación seleccionada. Tipo pago: " + item); }


				await novedadPrc.UsarApi(Convert.ToDecimal(datos[2]), true);
				decimal codPrestacion = Convert.ToDecimal(datos[0]);
				decimal codPrestacionOTBeneficiario = Convert.ToDecimal(datos[1]);

				request.CodPrestacion = codPrestacion;
				request.CodPrestacionOTBeneficiario = codPrestacionOTBeneficiario;
				request.Cronograma =cronograma;

				// The entity code in field 2 decides the path for this entry only, so one batch
				// can mix API-built and locally built rows.
				usarApi = await novedadPrc.UsarApi(Convert.ToDecimal(datos[2]), true);

				PagoPresOT_MFM modelo;
				if (usarApi)
				{
					// POSTs the request to the endpoint configured under the key
					// APICROOT_ASIGPAGOOT and expects the finished row back.
					modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<PagoPresOT_MFM, CronogramaOTRequest>(MetodosHttpEnum.Post, request, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APICROOT_ASIGPAGOOT", null,"");
				}
				else
				{
					codPrestacion = Convert.ToDecimal(datos[0]);
					// The local path applies the same state, type and beneficiary checks described
					// on AsignarPagoOT.
					modelo  = await AsignarPagoOT(codPrestacion,codPrestacionOTBeneficiario, cronograma);
				}
				
				// Called whatever the result, including a null row from a suspended beneficiary on
				// the local path.
				await _cronogramaPrc.InsertarAsignarPagoOT(modelo);
			}

			List<ProcesoFMParametro> parametros = [];

			parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = codCronogramaTexto });
			parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = Motor.Usuario });

			ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "AsignacionPagoOTPrc" };
			Proceso_MH proceso = new Proceso_MH { PROCESO = "AsignacionPagoOT(" + codCronogramaTexto + ")", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

			await this._procesoPrc.InsertarPFM(proceso);
		}

		/// <summary>
		/// Only validates a removal: the benefit must exist and be in state 25, and a given
		/// beneficiary must exist. It writes nothing itself. Its exceptions stop RemoverPagoOTAPI
		/// before that entry's assignment is updated.
		/// </summary>
		public async Task RemoverPagoOT(decimal codPrestacion, decimal codPrestacionOTBeneficiario)
		{
			PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor);

			/*Se carga primero la prestacion*/
			var presOT = await prestacionOTPrc.SeleccionarPrestacionOT(codPrestacion);
			if (presOT == null)
				throw new ApplicationException($"No se encontró la prestación seleccionada. Prestación: {codPrestacion}");

			// Removal expects state 25, while assignment above expects state 24.
			if (presOT.CODESTADOPRESTACION != 25)
				throw new ApplicationException($"No se puede asignar una prestación en estado {presOT.CODESTADOPRESTACION}");

			PrestacionOTBeneficiario_MPE beneficiarioOT;

			/*1. Se carga el beneficiario*/
			if (codPrestacionOTBeneficiario != -1)
			{
				beneficiarioOT = await prestacionOTPrc.CargarBeneficiario(codPrestacionOTBeneficiario);
				if (beneficiarioOT == null)
					throw new ApplicationException(
						$"No se encontró el beneficiario seleccionado. Código Beneficiario: {codPrestacionOTBeneficiario}");

				// This return ends only the validation. RemoverPagoOTAPI still updates the
				// assignment of a suspended beneficiary afterward.
				if (beneficiarioOT.SUSPENDIDO == "S")
					return; // No se guarda porque el beneficiario esta suspendido
			}
		}
		/// <summary>
		/// Uses the same five-field OT format as assignment. Each entry is checked either remotely
		/// (endpoint key APICROOT_REMPRESTOT, response discarded) or locally through RemoverPagoOT.
		/// In both cases it is then marked with "R", "P" and "reversar". The removal job is queued
		/// with the schedule code and the current user.
		/// </summary>
		public async Task RemoverPagoOTAPI(IEnumerable<string> prestacionesAplicaLista, string codCronogramaTexto)
		{
			PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor);

			CronogramaOTRequest request = new CronogramaOTRequest();

			NovedadPrc novedadPrc = new NovedadPrc(Motor);
			bool usarApi = false;

			foreach (string item in prestacionesAplicaLista)
			{
				string[] datos = item.Split("*");
				if (datos.Length != 5)
				{ throw new ApplicationException("Error al procesar el registro " + item + ": No contiene los datos necesarios"); }
				if (!Util.ValidarNumero(datos[0]))
				{ throw new ApplicationException("Error leyendo la prestación seleccionada. Prestacion: " + item); }
				if (!Util.ValidarNumero(datos[1]))
				{ throw new ApplicationException("Error leyendo la prestación seleccionada. Beneficiario: " + item); }
				if (!Util.ValidarNumero(datos[2]))
				{ throw new ApplicationException("Error leyendo la prestación seleccionada. Entidad: " + item); }
				if (!string.IsNullOrEmpty(datos[4]) && datos[4] == "true" && !Util.ValidarNumero(datos[3]))
				{ throw new ApplicationException("Error leyendo la prestación seleccionada. Tipo pago: " + item); }


				decimal codPrestacion = Convert.ToDecimal(datos[0]);
				decimal codPrestacionOTBeneficiario = Convert.ToDecimal(datos[1]);

				// The request sent here carries no schedule; only the benefit and beneficiary
				// codes are set.
				request.CodPrestacion = codPrestacion;
				request.CodPrestacionOTBeneficiario = codPrestacionOTBeneficiario;

				usarApi = await novedadPrc.UsarApi(Convert.ToDecimal(datos[2]), true);
				if (usarApi)
				{
					 // The API's response is not read, so only an exception from the call stops
					 // the entry.
					 await ClienteApiDorlenex.ConsumirApiConfigurada<PagoPresOT_MFM, CronogramaOTRequest>(MetodosHttpEnum.Post, request, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APICROOT_REMPRESTOT", null,"");
				}
				else
				{
					codPrestacion = Convert.ToDecimal(datos[0]);
					await RemoverPagoOT(codPrestacion, codPrestacionOTBeneficiario);
				}
				

				// Runs for both paths, after the remote call or the local checks.
				await _cronogramaPrc.ActualizarAsignarPagoOT(codPrestacion, "R", "P", codPrestacionOTBeneficiario, "reversar");
			}

			List<ProcesoFMParametro> parametros = [];

			parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = codCronogramaTexto });
			parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = Motor.Usuario });

			ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "RemoverPagoOTPrc" };
			Proceso_MH proceso = new Proceso_MH { PROCESO = "RemoverPagoOT()", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

			await this._procesoPrc.InsertarPFM(proceso);
		}
		
		/// <summary>
		/// Queues the OT payment job with the schedule code and the current user; nothing is
		/// validated here.
		/// </summary>
		public async Task PagoOT(PagoViewModel pago)
		{
			List<ProcesoFMParametro> parametros = [];

			parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = pago.CodCronogramaTexto });
			parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = Motor.Usuario });

			ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "PagoOTPrc" };
			Proceso_MH proceso = new Proceso_MH { PROCESO = "PagoOT(" + pago.CodCronogramaTexto + ")", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

			await this._procesoPrc.InsertarPFM(proceso);
		}
		/* OT */
		/*Bonos*/
		public async Task PagoBono(PagoViewModel pago)
		{
			// The bonus, transfer and court-ruling payment methods below differ only in the Clase
			// name and label. Each queues a job with the schedule code and the current user.
			List<ProcesoFMParametro> parametros = [];

			parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = pago.CodCronogramaTexto });
			parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = Motor.Usuario });

			ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "PagoBonoPrc" };
			Proceso_MH proceso = new Proceso_MH { PROCESO = "PagoBono(" + pago.CodCronogramaTexto + ")", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

			await this._procesoPrc.InsertarPFM(proceso);
		}

		/*Traslados*/
		public async Task PagoTraslado(PagoViewModel pago)
		{
			// Queues the transfer payment job; nothing is validated or written besides the process
			// record.
			List<ProcesoFMParametro> parametros = [];

			parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = pago.CodCronogramaTexto });
			parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = Motor.Usuario });

			ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "PagoTrasladoPrc" };
			Proceso_MH proceso = new Proceso_MH { PROCESO = "PagoTraslado(" + pago.CodCronogramaTexto + ")", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

			await this._procesoPrc.InsertarPFM(proceso);
		}

		/*Reembolso Fallo Prestacion Docente*/
		public async Task PagoFallo(PagoViewModel pago)
		{
			// Queues the job for paying court-ruling refunds; nothing is validated here.
			List<ProcesoFMParametro> parametros = [];

			parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = pago.CodCronogramaTexto });
			parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = Motor.Usuario });

			ProcesoFM procesoFM = new ProcesoFM { Parametros = parametros, Clase = "PagoFalloPrc" };
			Proceso_MH proceso = new Proceso_MH { PROCESO = "PagoFallo(" + pago.CodCronogramaTexto + ")", PARAMXML = JsonConvert.SerializeObject(procesoFM) };

			await this._procesoPrc.InsertarPFM(proceso);
		}
		
		/*INTCES*/
		public async Task ValidarIntCesantias(decimal codPrestacion)
		{
			// Works out the yearly period for a benefit's employee, then records a benefit of type
			// 7 against that period: it inserts a new record when none exists for the period, or
			// marks the existing one. Benefits of any other type read data but change nothing.
			var intCesantiasBD = new IntCesantiasBD(Motor);
			var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
			
			// The default period ends on December 31 of the year before the current one.
			var anioAnterior = DateTime.Now.Year - 1;
			var periodo = new DateTime(anioAnterior, 12, 31);

			/*Se calcula el periodo al que corresponde asignar con base en el ultimo reportado, el asignado mas reciente y si aplica fallecido*/
			var ultimoPeriodoRepo = await intCesantiasBD.ObtenerUltimoPeriodoReportado();
			// Run in year Y, the default is December 31 of Y-1. If the last reported date is that
			// day or later, the period becomes one year after the reported date; a report at
			// December 31 of Y-1 moves it to December 31 of Y.
			if (ultimoPeriodoRepo != null && ultimoPeriodoRepo.FECHA >= periodo)//al 31 de dic, si el ultimo rep es mayor al anterior a reportar, se suma un periodo
				periodo = ultimoPeriodoRepo.FECHA.AddYears(1);

			// The benefit supplies the employee, entity and benefit type used in every step below.
			var prestacionEconomica = await prestacionEconomicaPrc.SeleccionarAsync(codPrestacion);

			// Looks up an earlier assignment for the employee relative to the chosen period.
			var asignado = await intCesantiasBD.ObtenerAsignadoIntCesantiasAnterior(prestacionEconomica.CODEMPLEADO,periodo);
			if (asignado != null && //si existe un periodo anterior ya asignado que esta pago u omitido
				(asignado.CODESTADOASIGNADO == 4 ||
				asignado.CODESTADOASIGNADO == 7 ||
				asignado.CODESTADOASIGNADO == 2))
			{
				// Earlier assignments in states 4, 7 or 2 push the period forward one more year.
				periodo = periodo.AddYears(1);//se pasa al periodo siguiente

				// After the move, asignado holds the record for the new period, possibly tied to
				// another benefit, or null when none exists.
				asignado = await intCesantiasBD.ObtenerAsignadoIntCesantiasValido(prestacionEconomica.CODEMPLEADO,periodo);//con el periodo actualizado se busca si existe un registro del periodo actual pero con otra prestacion
			}
			
			// Type 7 with no record for the period creates one, loading the employee's data
			// through the entity's own connection.
			if (prestacionEconomica.CODTIPOPRESTACION == 7 && asignado == null)
			{
				// The connection is resolved from the benefit code and used to build the
				// entity-specific helper that reads the employee.
				var conexion = await prestacionEconomicaPrc.ObtenerConexionAsync( codPrestacion);
				var prestacionEconomicaEntidadPrc = new PrestacionEconomicaEntidadPrc(Motor, conexion, Motor.Settings);
				
				var empleado = await prestacionEconomicaEntidadPrc.ObtenerDatosEmpleado(prestacionEconomica.CODEMPLEADO);

				// Only the first two words of each are kept. "ANA MARIA" gives NOMBRE1 "ANA" and
				// NOMBRE2 "MARIA", and a single word leaves the second part empty. Split always
				// returns at least one element, so the first part is always taken.
				string[] nombre = empleado.NOMBRES.Split(" ").ToArray();
				string[] apellidos = empleado.APELLIDOS.Split(" ").ToArray();

				// State 11, the deceased flags and the paying benefit code are set from this run.
				// Balance, bonding numbers and bank fields are zero or "0", and the entry and
				// start dates are the current time.
				var asignadoIntCesantia = new AsignadoIntCesantias_MFM
				{
					CODENTIDAD = prestacionEconomica.CODENTIDAD,
					CODEMPLEADO = empleado.CODEMPLEADO,
					FECHA = periodo,
					CODESTADOASIGNADO = 11,
					CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO,
					NUMERODOCUMENTO = empleado.NUMDOCUMENTO,
					NOMBRE1 = nombre.Length >= 1 ? nombre[0] : "",
					NOMBRE2 = nombre.Length > 1 ? nombre[1] : "",
					APELLIDO1 = apellidos.Length >= 1 ? apellidos[0] : "",
					APELLIDO2 = apellidos.Length > 1 ? apellidos[1] : "",
					FECHACREACION = DateTime.Now,
					LIQUIDAR = "S",
					CODPRESTACIONEPAGO = codPrestacion,
					PROCESADOFOMAG = "S",
					SALDO = decimal.Zero,
					NUMVINCULACION = decimal.Zero,
					VINCULACIONDET = decimal.Zero,
					FECHAINGRESOEMPRESA = DateTime.Now,
					FECHAINI = DateTime.Now,
					CODSUPERBANCARIA = "0",
					CODCUENTATIPO = "0",
					NUMCUENTA = "0",
					FALLECIDO = "S",
					PROCESARFALLECIDO = "S"
				};
				// Inserted through the deceased-specific path of the interest-on-severance data
				// layer.
				await intCesantiasBD.InsertarAsignadoFallecido(asignadoIntCesantia);
			}
			else if (prestacionEconomica.CODTIPOPRESTACION == 7 && asignado != null)
			{
				// An existing record for the period is moved to state 11, flagged for deceased
				// processing and tied to this benefit before it is saved.
				asignado.CODESTADOASIGNADO = 11;
				asignado.PROCESARFALLECIDO = "S";
				asignado.CODPRESTACIONEPAGO = codPrestacion;
				await intCesantiasBD.ActualizarAsignadoFallecido(asignado);
			}
		}
		
	}
}
