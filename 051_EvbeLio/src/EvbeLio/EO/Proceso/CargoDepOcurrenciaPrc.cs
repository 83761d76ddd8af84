/*
 * Loads, creates, edits, moves, reserves and deletes records of CargoDepOcurrencia_TEO through a
 * CargoDepOcurrenciaBD data object, and writes a history row with JSON snapshots for each change.
 * Seleccionar and SeleccionarSimple copy one row into the public properties and their Is...Null
 * flags, and several write methods call them first and then read those properties, so every call
 * overwrites state shared across the instance. Write paths turn string inputs into decimals or
 * DBNull, check plant limits and duplicate reservations, then run the data write, the history
 * insert and, for inserts, OcurrenciaHistoriaPrc.Gestionar in one transaction unless the database
 * type is Infobright. Procesar parses one delimited import line into the same insert path, and the
 * form entry points dispatch on the model's mode.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.EO.BD;
using EvbeLio.EO.Modelo;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using Newtonsoft.Json;
using System.Linq;

namespace EvbeLio.EO.Proceso
{
    /// <summary>
    /// Clase principal del proceso de Ocurrencias
    /// </summary>
    public class CargoDepOcurrenciaPrc : BasePrc, IArchivoImportacion
    {
        /// <summary>
        /// Data access object behind every query and write here; created in the constructor and
        /// released in Dispose.
        /// </summary>
        private CargoDepOcurrenciaBD bdCargoDepOcurrencia;
        /// <summary>
        /// Lookup and validation helper; ValidarCargoEmpresa also returns the cargo name that
        /// Insertar puts into its plant-limit error message.
        /// </summary>
        private ClasesGeneralesPrc prcClasesGenerales;
        /// <summary>
        /// State and history helper: it supplies the current or last state of an ocurrencia for the
        /// edit, move and delete checks, and records the state entries written after an insert or a
        /// delete.
        /// </summary>
        private OcurrenciaHistoriaPrc prcOcurrenciaHistoria;
        /// <summary>
        /// Instance used only by Procesar for ValidarxEstrucXML; the other numeric and date checks
        /// call Validar's static methods.
        /// </summary>
        private Validar validar;

        //Retiro Por Ausencias
        private string sParamXML;
        /// <summary>
        /// Request code stored by InicializarRetiroAusencia together with sParamXML.
        /// </summary>
        private long lCodPeticion;

        /// <summary>
        /// Filtro de la consulta de ocurrencias
        /// </summary>
        public DataView Filtro { get; set; }

        public DataView Vacante { get; set; }

        /// <summary>
        /// Indica si la ocurrencia consultada existe
        /// </summary>
        public bool Existe { get; set; }
        /// <summary>
        /// Indica si la VDA existe
        /// </summary>
        public bool VDA_Existe { get; set; }
        /// <summary>
        /// Número de la ocurrencia consultada
        /// </summary>
        public decimal CodOcurrencia { get; set; }
        /// <summary>
        /// Código de la dependencia a la que pertenece la ocurrencia
        /// </summary>
        public string CodDependencia { get; set; }
        /// <summary>
        /// Código del cargo empresa de la ocurrencia
        /// </summary>
        public string CodCargoEmpresa { get; set; }
        /// <summary>
        /// Número del cargo empresa de la dependencia
        /// </summary>
        public decimal Consecutivo { get; set; }
        /// <summary>
        /// Tipo de planta viabilizada
        /// </summary>
        public decimal CodPlantaViabilizadaTipo { get; set; }
        /// <summary>
        /// Indica si el valor de CodPlantaViabilizadaTipo es nulo
        /// </summary>
        public bool IsCodPlantaViabilizadaTipoNull { get; set; }
        /// <summary>
        /// Jornada de la ocurrencia
        /// </summary>
        public decimal CodTurno { get; set; }
        /// <summary>
        /// Indica si el valor de CodTurno es nulo
        /// </summary>
        public bool IsCodTurnoNull { get; set; }
        /// <summary>
        /// Nivel de enseñanza de la ocurrencia
        /// </summary>
        public decimal CodNivelDicta { get; set; }
        /// <summary>
        /// Indica si el valor de CodNivelDicta es nulo
        /// </summary>
        public bool IsCodNivelDictaNull { get; set; }
        /// <summary>
        /// Perfil de la ocurrencia
        /// </summary>
        public string Perfil { get; set; }
        /// <summary>
        /// Indica si el valor de Perfil es nulo
        /// </summary>
        public bool IsPerfilNull { get; set; }
        /// <summary>
        /// Código del proyecto de la ocurrencia
        /// </summary>
        public decimal CodProyecto { get; set; }
        /// <summary>
        /// Indica si el valor de CodProyecto es nulo
        /// </summary>
        public bool IsCodProyectoNull { get; set; }
        /// <summary>
        /// Grado del cargo empresa del Ocurrencia
        /// </summary>
        public string Grado { get; set; }
        /// <summary>
        /// Indica si el valor de Grado es nulo
        /// </summary>
        public bool IsGradoNull { get; set; }
        /// <summary>
        /// Función del cargo empresa del Ocurrencia
        /// </summary>
        public decimal CodFuncion { get; set; }
        /// <summary>
        /// Indica si el valor de CodFuncion es nulo
        /// </summary>
        public bool IsCodFuncionNull { get; set; }
        /// <summary>
        /// Pertenece a una ocurrencia vacante reservada
        /// </summary>
        public bool EsReserva { get; set; }
        /// <summary>
        /// Código del empleado para la VDA
        /// </summary>
        public decimal CodEmpleadoReserva { get; set; }
        /// <summary>
        /// Indica si el valor de CodEmpleadoReserva es nulo
        /// </summary>
        public bool IsCodEmpleadoReservaNull { get; set; }
        /// <summary>
        /// Fecha que se hizo la reserva
        /// </summary>
        public DateTime FechaReserva { get; set; }
        /// <summary>
        /// Indica si el valor de FechaReserva es nulo
        /// </summary>
        public bool IsFechaReservaNull { get; set; }
        /// <summary>
        /// Indica si una ocurrencia se encuentra eliminada
        /// </summary>
        public bool EsEliminada { get; set; }
        /// <summary>
        /// Observaciones
        /// </summary>
        public string Observaciones { get; set; }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="motor">Motor de la base de datos</param>
        public CargoDepOcurrenciaPrc(Motor motor)
            : base(motor)
        {
            // Each helper receives the same Motor instance that this class uses for
            // BeginTransaction, CommitTransaction and RollbackTransaction.
            bdCargoDepOcurrencia = new CargoDepOcurrenciaBD(Motor);
            prcClasesGenerales = new ClasesGeneralesPrc(Motor);
            prcOcurrenciaHistoria = new OcurrenciaHistoriaPrc(Motor);
            validar = new Validar();
        }
        #region Métodos Públicos
        /// <summary>
        /// Consulta una ocurrencia
        /// </summary>
        /// <param name="codOcurrencia">Número de la ocurrencia</param>
        public void Seleccionar(decimal codOcurrencia)
        {
            // The data object runs the query and leaves the result in DataSource, which is then
            // cast to the typed table; a different table type would raise InvalidCastException
            // here.
            bdCargoDepOcurrencia.Seleccionar(codOcurrencia);
            CargoDepOcurrenciaDs.CargoDepOcurrencia_TEODataTable tabla = (CargoDepOcurrenciaDs.CargoDepOcurrencia_TEODataTable)bdCargoDepOcurrencia.DataSource;

            // Only exactly one row counts as found; zero or several rows set Existe to false and
            // leave every other property with whatever an earlier call put there, so callers must
            // check Existe before reading them.
            if (tabla.Rows.Count == 1)
            {
                CargoDepOcurrenciaDs.CargoDepOcurrencia_TEORow registro = (CargoDepOcurrenciaDs.CargoDepOcurrencia_TEORow)tabla.Rows[0];
                CodOcurrencia = registro.CodOcurrencia;
                CodDependencia = registro.CodDependencia;
                CodCargoEmpresa = registro.CodCargoEmpresa;
                Consecutivo = registro.Consecutivo;
                // Each nullable column follows the same pattern: the flag is set first and the
                // value is copied only when the column is not null, so a null column leaves the
                // property's previous value in place and the Is...Null flag is the only reliable
                // signal.
                IsCodPlantaViabilizadaTipoNull = registro.IsCodPlantaViabilizadaTipoNull();
                if (!IsCodPlantaViabilizadaTipoNull)
                    CodPlantaViabilizadaTipo = registro.CodPlantaViabilizadaTipo;
                IsCodTurnoNull = registro.IsCodTurnoNull();
                if (!IsCodTurnoNull)
                    CodTurno = registro.CodTurno;
                IsCodNivelDictaNull = registro.IsCodNivelDictaNull();
                if (!IsCodNivelDictaNull)
                    CodNivelDicta = registro.CodNivelDicta;
                IsPerfilNull = registro.IsPerfilNull();
                if (!IsPerfilNull)
                    Perfil = registro.Perfil;
                IsCodProyectoNull = registro.IsCodProyectoNull();
                if (!IsCodProyectoNull)
                    CodProyecto = registro.CodProyecto;
                IsGradoNull = registro.IsGradoNull();
                if (!IsGradoNull)
                    Grado = registro.Grado;
                IsCodFuncionNull = registro.IsCodFuncionNull();
                if (!IsCodFuncionNull)
                    CodFuncion = registro.CodFuncion;
                // The reservation column holds text; only an exact "S" gives true, so "N", "s" or
                // any other value counts as not reserved.
                EsReserva = registro.EsReserva.Equals("S");
                IsCodEmpleadoReservaNull = registro.IsCodEmpleadoReservaNull();
                if (!IsCodEmpleadoReservaNull)
                    CodEmpleadoReserva = registro.CodEmpleadoReserva;
                IsFechaReservaNull = registro.IsFechaReservaNull();
                if (!IsFechaReservaNull)
                    FechaReserva = registro.FechaReserva;
                // The column is read as an integer and then as a boolean, so 0 gives false and any
                // other integer, for example 1 or 2, gives true.
                EsEliminada = Convert.ToBoolean(Convert.ToInt32(registro.EsEliminada));

                Existe = true;
            }
            else
                Existe = false;
        }

        /// <summary>
        /// Performs the same row-to-property mapping as Seleccionar but through the data object's
        /// SeleccionarSimple query, and also fills Observaciones from the history table.
        /// </summary>
        public void SeleccionarSimple(decimal codOcurrencia)
        {
            bdCargoDepOcurrencia.SeleccionarSimple(codOcurrencia);
            CargoDepOcurrenciaDs.CargoDepOcurrencia_TEODataTable tabla = (CargoDepOcurrenciaDs.CargoDepOcurrencia_TEODataTable)bdCargoDepOcurrencia.DataSource;

            if (tabla.Rows.Count == 1)
            {
                CargoDepOcurrenciaDs.CargoDepOcurrencia_TEORow registro = (CargoDepOcurrenciaDs.CargoDepOcurrencia_TEORow)tabla.Rows[0];
                CodOcurrencia = registro.CodOcurrencia;
                CodDependencia = registro.CodDependencia;
                CodCargoEmpresa = registro.CodCargoEmpresa;
                Consecutivo = registro.Consecutivo;
                IsCodPlantaViabilizadaTipoNull = registro.IsCodPlantaViabilizadaTipoNull();
                if (!IsCodPlantaViabilizadaTipoNull)
                    CodPlantaViabilizadaTipo = registro.CodPlantaViabilizadaTipo;
                IsCodTurnoNull = registro.IsCodTurnoNull();
                if (!IsCodTurnoNull)
                    CodTurno = registro.CodTurno;
                IsCodNivelDictaNull = registro.IsCodNivelDictaNull();
                if (!IsCodNivelDictaNull)
                    CodNivelDicta = registro.CodNivelDicta;
                IsPerfilNull = registro.IsPerfilNull();
                if (!IsPerfilNull)
                    Perfil = registro.Perfil;
                IsCodProyectoNull = registro.IsCodProyectoNull();
                if (!IsCodProyectoNull)
                    CodProyecto = registro.CodProyecto;
                IsGradoNull = registro.IsGradoNull();
                if (!IsGradoNull)
                    Grado = registro.Grado;
                IsCodFuncionNull = registro.IsCodFuncionNull();
                if (!IsCodFuncionNull)
                    CodFuncion = registro.CodFuncion;
                EsReserva = registro.EsReserva.Equals("S");
                IsCodEmpleadoReservaNull = registro.IsCodEmpleadoReservaNull();
                if (!IsCodEmpleadoReservaNull)
                    CodEmpleadoReserva = registro.CodEmpleadoReserva;
                IsFechaReservaNull = registro.IsFechaReservaNull();
                if (!IsFechaReservaNull)
                    FechaReserva = registro.FechaReserva;

                // History rows are ordered by CONSECUTIVO descending, so a scalar read returns the
                // observation of the newest history entry for this ocurrencia.
                string sql = "SELECT OBSERVACIONES FROM CARGODEPOCURRENCIAHISTORIA_TEO WHERE CODOCURRENCIA = '" + codOcurrencia.ToString() + "' ORDER BY CONSECUTIVO DESC";
                // A null result is stored as an empty string, so Observaciones is never null after
                // a found row.
                Observaciones = Motor.LeerEscalar(sql) != null ? Motor.LeerEscalar(sql).ToString() : string.Empty;

                // The flags below are set only on the found branch, exactly as in Seleccionar.
                EsEliminada = Convert.ToBoolean(Convert.ToInt32(registro.EsEliminada));
                Existe = true;
            }
            else
                Existe = false;
        }

        /// <summary>
        /// Checks the "ReservarOcurrencia" permission through Motor.Seguridad before loading, then
        /// fills the properties exactly as SeleccionarSimple does.
        /// </summary>
        public void SeleccionarParaReserva(decimal codOcurrencia)
        {
            Motor.Seguridad.Permiso("ReservarOcurrencia", "S");
            SeleccionarSimple(codOcurrencia);
        }


        /// <summary>
        /// Carga el filtro de cargos de la dependencia
        /// </summary>
        /// <param name="codDependencia">Código de la dependencia</param>
        /// <param name="codCargoEmpresa">Código del cargo empresa</param>
        /// <param name="consecutivo">Número del cargo empresa de la dependencia</param>
        public void CargarFiltro(string codDependencia, string codCargoEmpresa, decimal consecutivo, bool cargarEliminadas)
        {
            // The cargarEliminadas flag is passed straight through to the data query.
            bdCargoDepOcurrencia.CargarFiltro(codDependencia, codCargoEmpresa, consecutivo, cargarEliminadas);
            // Filtro exposes the default view of the table the data object just filled, so it
            // reflects this call's arguments until CargarFiltro runs again.
            Filtro = bdCargoDepOcurrencia.DataSourceFiltro.DefaultView;
        }

        /// <summary>
        /// Carga el filtro para consultar la historia
        /// </summary>
        /// <param name="codOcurrencia">codigo de la ocurrencia</param>
        /// <param name="codEmpleado">codigo del empleado</param>
        /// <returns></returns>
        public IDbCommand CargarFiltroHistoria(string codOcurrencia, string codEmpleado)
        {
            //Valida si el número es diferente de vacío traiga el valor
            string ocurrencia = string.Empty;
            // Any text that Validar.EsNumero rejects is passed on as an empty string rather than
            // as the raw input, and the same applies to the employee code below.
            if (Validar.EsNumero(codOcurrencia))
                ocurrencia = codOcurrencia;
            string empleado = string.Empty;
            if (Validar.EsNumero(codEmpleado))
                empleado = codEmpleado;
            return bdCargoDepOcurrencia.CargarFiltroHistoria(ocurrencia, empleado);
        }

        /// <summary>
        /// Carga el filtro de reservar ocurrencias
        /// </summary>
        /// <param name="codOcurrencia">codigo de la ocurrencia</param>
        /// <returns></returns>
        public IDbCommand CargarFiltroReservarOcurrencia(string codOcurrencia)
        {
            // Numeric text becomes a decimal, for example "125" gives 125; anything else is passed
            // as DBNull.Value.
            object numero = DBNull.Value;
            if (Validar.EsNumero(codOcurrencia))
                numero = Convert.ToDecimal(codOcurrencia);
            return bdCargoDepOcurrencia.CargarFiltroReservarOcurrencia(numero);
        }


        /// <summary>
        /// Carga el historial de una ocurrencia
        /// </summary>
        /// <param name="CodOcurrencia">codigo de la ocurrencia</param>
        /// <returns></returns>
        public IDbCommand CargarHistorial(string CodOcurrencia)
        {
            // The code is passed through as text without the numeric check the two filter methods
            // above apply.
            return bdCargoDepOcurrencia.CargarHistorial(CodOcurrencia);
        }

        /// <summary>
        /// Creates an ocurrencia: checks the plant limit for the cargo, grado and plant type,
        /// converts the optional inputs, rejects an employee who already holds a reservation, takes
        /// a new number from the sequence, then inserts the row, its "I" history and its state
        /// entry in one transaction; returns the new number.
        /// </summary>
        public decimal Insertar(string codDependencia, string codCargoEmpresa, decimal consecutivo, decimal codPlantaViabilizadaTipo, string codTurno, string codNivelDicta, string perfil, string codProyecto, string grado, string codFuncion, bool esReserva, string codEmpleadoReserva, string fechaReserva, decimal codMotivoCambioOcurrencia, string observaciones)
        {
            // An empty or null grado becomes DBNull, and that same value is used both in the
            // plant-limit queries and in the stored row.
            object gra = DBNull.Value;
            if (!string.IsNullOrEmpty(grado))
                gra = grado;

            // Validates the cargo and returns its name, which is used only in the limit message
            // below.
            string nombreCargo = prcClasesGenerales.ValidarCargoEmpresa(codCargoEmpresa);
            // The maximum and the current count come from separate queries for the same cargo,
            // grado and plant type.
            int maximo = bdCargoDepOcurrencia.MaximaOcurrenciaPlanta(codCargoEmpresa, gra, codPlantaViabilizadaTipo);
            int cantidad = bdCargoDepOcurrencia.CantidadOcurrenciaPlanta(codCargoEmpresa, gra, codPlantaViabilizadaTipo);
            // The new row must fit under the maximum: with maximo 10 and cantidad 9 the insert
            // proceeds and makes 10; with cantidad 10 the check 10 <= 10 throws before anything is
            // written.
            if (maximo <= cantidad)
                throw new ApplicationException(string.Format("La ocurrencia ingresada para el cargo {0}, hace que se exceda la planta aprobada que es de {1}", nombreCargo, maximo));

            // Each optional code is stored as a decimal only when Validar.EsNumero accepts it;
            // empty or non-numeric text becomes DBNull and is saved as a null column.
            object jornada = DBNull.Value;
            if (Validar.EsNumero(codTurno))
                jornada = Convert.ToDecimal(codTurno);
            object nivelDicta = DBNull.Value;
            if (Validar.EsNumero(codNivelDicta))
                nivelDicta = Convert.ToDecimal(codNivelDicta);
            object per = DBNull.Value;
            if (!string.IsNullOrEmpty(perfil))
                per = perfil;
            object proyecto = DBNull.Value;
            if (Validar.EsNumero(codProyecto))
                proyecto = Convert.ToDecimal(codProyecto);
            object fun = DBNull.Value;
            if (Validar.EsNumero(codFuncion))
                fun = Convert.ToDecimal(codFuncion);
            // The S/N flag comes from esReserva alone; the employee and the date are stored only
            // when they parse, whatever the flag says.
            string reserva = esReserva ? "S" : "N";
            object empleado = DBNull.Value;
            if (Validar.EsNumero(codEmpleadoReserva))
            {
                // Insertar passes 0 as the second argument where Actualizar passes the record's
                // own number, since no number has been taken from the sequence at this point.
                if (bdCargoDepOcurrencia.TieneOtraReserva(Convert.ToDecimal(codEmpleadoReserva), 0))
                    throw new ApplicationException("El empleado " + codEmpleadoReserva + " ya esta reservando otra ocurrencia");
                empleado = Convert.ToDecimal(codEmpleadoReserva);
            }
            object fecha = DBNull.Value;
            // The date is parsed by Fecha.ParseFecha only when Validar.EsFecha accepts the text;
            // otherwise the column is stored as null.
            if (Validar.EsFecha(fechaReserva))
                fecha = Fecha.ParseFecha(fechaReserva);


            // The number is taken before the try block, so a failure here raises before any
            // transaction has begun.
            decimal numero = decimal.Parse(Motor.ValorSecuencia("CargoDepOcurrencia_TEO").ToString());
            try
            {
                // On Infobright no transaction is opened; the commit and rollback below are
                // guarded by TransaccionActiva, so the same code runs on either database type.
                if (Motor.Certificado.TipoBD != EnumTipoBD.Infobright)
                    Motor.BeginTransaction();
                bdCargoDepOcurrencia.Insertar(numero, codDependencia, codCargoEmpresa, consecutivo, codPlantaViabilizadaTipo, jornada, nivelDicta, per, proyecto, gra, fun, reserva, empleado, fecha);
                // With action "I" the history row gets only the new-value snapshot; the old-value
                // column stays DBNull.
                InsertarHistoria(numero, "I", codMotivoCambioOcurrencia, observaciones, jornada, nivelDicta, per, proyecto, gra, fun, empleado, fecha);
                // The state entry is dated today at midnight, for example 00:00:00 on the current
                // day, rather than at the current time.
                prcOcurrenciaHistoria.Gestionar(numero, new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0));
                if (Motor.TransaccionActiva)
                    Motor.CommitTransaction();
            }
            catch
            {
                // Rolls back only if a transaction is open, then rethrows with throw; so the
                // caller sees the original exception and its stack trace.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }
            // The returned value is the sequence number used as CodOcurrencia for the row and its
            // history.
            return numero;
        }


        /// <summary>
        /// Inserta una historia de cargo dependencia ocurrencia
        /// </summary>
        /// <param name="codOcurrencia">Número de la ocurrencia</param>
        /// <param name="accion">I- Inserta U-Actualiza O-Elimina</param>
        /// <param name="codMotivoCambioOcurrencia">Código del motivo del cambio de la ocurrencia</param>
        /// <param name="observaciones">Observaciones</param>
        public void InsertarHistoria(decimal codOcurrencia, string accion, decimal codMotivoCambioOcurrencia, string observaciones, object codTurno, object codNivelDicta, object perfil, object codProyecto, object grado, object codFuncion, object codEmpleadoReserva, object fechaReserva, object codNaturaleza = null, object codDependenciaDestino = null)
        {
            // Writes one history row whose new-value column is a JSON snapshot of the arguments
            // and, for action "U", whose old-value column is a snapshot of the row as it stands
            // before the change.
            decimal consecutivo;
            string newObject;
            object obs = DBNull.Value;
            object oldObject = DBNull.Value;
            // The history number is the data object's value plus one: if
            // ObtenerConsecutivoHistoria returns 4, this row gets 5.
            consecutivo = bdCargoDepOcurrencia.ObtenerConsecutivoHistoria(codOcurrencia) + 1;
            if (!string.IsNullOrEmpty(observaciones))
                obs = observaciones;

            // Every value argument must be non-null, because ToString is called on each;
            // DBNull.Value is the expected "no value" and turns into an empty string in the JSON.
            Dictionary<string, string> objeto = new Dictionary<string, string>();
            objeto.Add("Jornada", codTurno.ToString());
            objeto.Add("Nivel Educativo", codNivelDicta.ToString());
            objeto.Add("Perfil", perfil.ToString());
            objeto.Add("Proyecto", codProyecto.ToString());
            objeto.Add("Grado", grado.ToString());
            objeto.Add("Funcion", codFuncion.ToString());
            objeto.Add("CodEmpleado Reserva", codEmpleadoReserva.ToString());
            // When not DBNull, fechaReserva must be a DateTime or the cast throws; it is written
            // as a short date in the current culture.
            if (fechaReserva != DBNull.Value)
                objeto.Add("Fecha Reserva", ((DateTime)fechaReserva).ToShortDateString());
            else
                objeto.Add("Fecha Reserva", String.Empty);

            // The snapshot is a flat JSON object keyed by the labels above, for example
            // {"Jornada":"2","Nivel Educativo":"",...}.
            newObject = JsonConvert.SerializeObject(objeto);

            // For "U" the current row is reloaded, which overwrites this instance's properties;
            // that is why Actualizar and ActualizarExistente call this before the data update, so
            // the old snapshot holds the pre-change values.
            if (accion == "U")
            {
                Seleccionar(codOcurrencia);
                // The dictionary is cleared before reuse, because Add would throw on the keys
                // already present.
                objeto.Clear();
                if (!IsCodTurnoNull)
                    objeto.Add("Jornada", CodTurno.ToString());
                else
                    objeto.Add("Jornada", String.Empty);
                if (!IsCodNivelDictaNull)
                    objeto.Add("Nivel Educativo", CodNivelDicta.ToString());
                else
                    objeto.Add("Nivel Educativo", String.Empty);
                if (!IsPerfilNull)
                    objeto.Add("Perfil", Perfil);
                else
                    objeto.Add("Perfil", String.Empty);
                if (!IsCodProyectoNull)
                    objeto.Add("Proyecto", CodProyecto.ToString());
                else
                    objeto.Add("Proyecto", String.Empty);
                if (!IsGradoNull)
                    objeto.Add("Grado", Grado);
                else
                    objeto.Add("Grado", String.Empty);
                if (!IsCodFuncionNull)
                    objeto.Add("Funcion", CodFuncion.ToString());
                else
                    objeto.Add("Funcion", String.Empty);
                if (!IsCodEmpleadoReservaNull)
                    objeto.Add("CodEmpleado Reserva", CodEmpleadoReserva.ToString());
                else
                    objeto.Add("CodEmpleado Reserva", String.Empty);
                if (!IsFechaReservaNull)
                    objeto.Add("Fecha Reserva", FechaReserva.ToShortDateString());
                else
                    objeto.Add("Fecha Reserva", String.Empty);

                // Both snapshots use the same keys in the same order, so new and old values can be
                // compared key by key.
                oldObject = JsonConvert.SerializeObject(objeto);
            }

            // The history row is stamped with the current time and the user from
            // Motor.Certificado.
            bdCargoDepOcurrencia.InsertarHistoria(codOcurrencia, consecutivo, accion, codMotivoCambioOcurrencia, obs, DateTime.Now, Motor.Certificado.Usuario, newObject, oldObject);
        }

        /// <summary>
        /// Inserta una historia de cargo dependencia ocurrencia
        /// </summary>
        /// <param name="codOcurrencia">Número de la ocurrencia</param>
        /// <param name="accion">I- Inserta U-Actualiza O-Elimina</param>
        /// <param name="codMotivoCambioOcurrencia">Código del motivo del cambio de la ocurrencia</param>
        /// <param name="observaciones">Observaciones</param>
        private void InsertarHistoria(decimal codOcurrencia, string accion, decimal codMotivoCambioOcurrencia, string observaciones)
        {
            // Used by Eliminar: writes the history row with both JSON snapshot columns set to
            // DBNull.
            decimal consecutivo;
            object obs = DBNull.Value;
            consecutivo = bdCargoDepOcurrencia.ObtenerConsecutivoHistoria(codOcurrencia) + 1;
            if (!string.IsNullOrEmpty(observaciones))
                obs = observaciones;
            bdCargoDepOcurrencia.InsertarHistoria(codOcurrencia, consecutivo, accion, codMotivoCambioOcurrencia, obs, DateTime.Now, Motor.Certificado.Usuario, DBNull.Value, DBNull.Value);
        }

        /// <summary>
        /// Inserta una historia de cargo dependencia ocurrencia
        /// </summary>
        /// <param name="codOcurrencia">Número de la ocurrencia</param>
        /// <param name="accion">I- Inserta U-Actualiza O-Elimina</param>
        /// <param name="codMotivoCambioOcurrencia">Código del motivo del cambio de la ocurrencia</param>
        /// <param name="observaciones">Observaciones</param>
        private void InsertarHistoriaReserva(decimal codOcurrencia, string accion, decimal codMotivoCambioOcurrencia, string observaciones, object codEmpleadoReserva, object fechaReserva)
        {
            // Writes a history row for a reservation change: fields other than the reservation
            // come from the reloaded row, while the reservation employee and date come from the
            // arguments.
            object obs = DBNull.Value;

            if (!string.IsNullOrEmpty(observaciones))
                obs = observaciones;


            // Reloads the row into the properties; the values read depend on whatever the caller
            // has already written in its transaction.
            SeleccionarSimple(codOcurrencia);

            Dictionary<string, string> objeto = new Dictionary<string, string>();
            if (!IsCodTurnoNull)
                objeto.Add("Jornada", CodTurno.ToString());
            else
                objeto.Add("Jornada", String.Empty);
            if (!IsCodNivelDictaNull)
                objeto.Add("Nivel Educativo", CodNivelDicta.ToString());
            else
                objeto.Add("Nivel Educativo", String.Empty);
            if (!IsPerfilNull)
                objeto.Add("Perfil", Perfil);
            else
                objeto.Add("Perfil", String.Empty);
            if (!IsCodProyectoNull)
                objeto.Add("Proyecto", CodProyecto.ToString());
            else
                objeto.Add("Proyecto", String.Empty);
            if (!IsGradoNull)
                objeto.Add("Grado", Grado);
            else
                objeto.Add("Grado", String.Empty);
            if (!IsCodFuncionNull)
                objeto.Add("Funcion", CodFuncion.ToString());
            else
                objeto.Add("Funcion", String.Empty);
            // A DBNull employee is written as an empty string in the JSON.
            objeto.Add("CodEmpleado Reserva", codEmpleadoReserva.ToString());
            if (fechaReserva != DBNull.Value)
                objeto.Add("Fecha Reserva", ((DateTime)fechaReserva).ToShortDateString());
            else
                objeto.Add("Fecha Reserva", String.Empty);

            string newObject = JsonConvert.SerializeObject(objeto);

            object oldObject = DBNull.Value;
            // For "U" the same dictionary is reused and only the two reservation keys are replaced
            // through the indexer, which overwrites existing keys where Add would throw.
            if (accion == "U")
            {
                if (!IsCodEmpleadoReservaNull)
                    objeto["CodEmpleado Reserva"] = CodEmpleadoReserva.ToString();
                else
                    objeto["CodEmpleado Reserva"] = String.Empty;

                if (!IsFechaReservaNull)
                    objeto["Fecha Reserva"] = FechaReserva.ToShortDateString();
                else
                    objeto["Fecha Reserva"] = String.Empty;
                oldObject = JsonConvert.SerializeObject(objeto);
            }

            // The history number is read after the reload, just before the insert.
            decimal consecutivo = bdCargoDepOcurrencia.ObtenerConsecutivoHistoria(codOcurrencia) + 1;
            bdCargoDepOcurrencia.InsertarHistoria(codOcurrencia, consecutivo, accion, codMotivoCambioOcurrencia, obs, DateTime.Now, Motor.Certificado.Usuario, newObject, oldObject);
        }

        /// <summary>
        /// Graba una ocurrencia
        /// </summary>
        /// <param name="codDependencia">Código de la dependencia a la que pertenece el cargo empresa</param>
        /// <param name="codCargoEmpresa">Código del cargo empresa</param>
        /// <param name="consecutivo">Número del cargo empresa de la dependencia</param>
        /// <param name="codPlantaViabilizadaTipo">Código del tipo de planta viabilizada</param>
        /// <param name="codTurno">Código de la jornada</param>
        /// <param name="codNivelDicta">Código del nivel de enseñanza</param>
        /// <param name="perfil">Perfil</param>
        /// <param name="codProyecto">Código del proyecto</param>
        /// <param name="grado">Grado del cargo empresa</param>
        /// <param name="codFuncion">Código de la función del cargo empresa</param>
        /// <param name="esReserva">Indica si esta vacante es reservada</param>
        /// <param name="codEmpleadoReserva">Código del Empleado Reserva</param>
        /// <param name="fechaReserva">Fecha de la reserva</param>
        /// <param name="codMotivoCambioOcurrencia">Código del tipo del motivo</param>
        /// <param name="observaciones">Observaciones</param>
        /// <returns>Número de la ocurrencia creada</returns>
        public decimal InsertarXImportacion(string codDependencia, string codCargoEmpresa, decimal consecutivo, decimal codPlantaViabilizadaTipo, string codTurno, string codNivelDicta, string perfil, string codProyecto, string grado, string codFuncion, bool esReserva, string codEmpleadoReserva, string fechaReserva, decimal codMotivoCambioOcurrencia, string observaciones)
        {
            // Same steps as Insertar but without opening or committing a transaction, so the
            // caller owns it; Procesar begins one before calling this.
            object gra = DBNull.Value;
            if (!string.IsNullOrEmpty(grado))
                gra = grado;

            string nombreCargo = prcClasesGenerales.ValidarCargoEmpresa(codCargoEmpresa);
            int maximo = bdCargoDepOcurrencia.MaximaOcurrenciaPlanta(codCargoEmpresa, gra, codPlantaViabilizadaTipo);
            int cantidad = bdCargoDepOcurrencia.CantidadOcurrenciaPlanta(codCargoEmpresa, gra, codPlantaViabilizadaTipo);
            if (maximo <= cantidad)
                throw new ApplicationException(string.Format("La ocurrencia ingresada para el cargo {0}, hace que se exceda la planta aprobada que es de {1}", nombreCargo, maximo));

            object jornada = DBNull.Value;
            if (Validar.EsNumero(codTurno))
                jornada = Convert.ToDecimal(codTurno);
            object nivelDicta = DBNull.Value;
            if (Validar.EsNumero(codNivelDicta))
                nivelDicta = Convert.ToDecimal(codNivelDicta);
            object per = DBNull.Value;
            if (!string.IsNullOrEmpty(perfil))
                per = perfil;
            object proyecto = DBNull.Value;
            if (Validar.EsNumero(codProyecto))
                proyecto = Convert.ToDecimal(codProyecto);
            object fun = DBNull.Value;
            if (Validar.EsNumero(codFuncion))
                fun = Convert.ToDecimal(codFuncion);
            string reserva = esReserva ? "S" : "N";
            object empleado = DBNull.Value;
            if (Validar.EsNumero(codEmpleadoReserva))
            {
                if (bdCargoDepOcurrencia.TieneOtraReserva(Convert.ToDecimal(codEmpleadoReserva), 0))
                    throw new ApplicationException("El empleado " + codEmpleadoReserva + " ya esta reservando otra ocurrencia");
                empleado = Convert.ToDecimal(codEmpleadoReserva);
            }
            object fecha = DBNull.Value;
            if (Validar.EsFecha(fechaReserva))
                fecha = Fecha.ParseFecha(fechaReserva);


            // The sequence value becomes the new ocurrencia number, as in Insertar.
            decimal numero = decimal.Parse(Motor.ValorSecuencia("CargoDepOcurrencia_TEO").ToString());
            bdCargoDepOcurrencia.Insertar(numero, codDependencia, codCargoEmpresa, consecutivo, codPlantaViabilizadaTipo, jornada, nivelDicta, per, proyecto, gra, fun, reserva, empleado, fecha);
            InsertarHistoria(numero, "I", codMotivoCambioOcurrencia, observaciones, jornada, nivelDicta, per, proyecto, gra, fun, empleado, fecha);
            // Dates the state entry today at midnight, as Insertar does.
            prcOcurrenciaHistoria.Gestionar(numero, new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0));
            return numero;
        }

        /// <summary>
        /// Actualiza una ocurrencia
        /// </summary>
        /// <param name="codOcurrencia">Número de la ocurrencia</param>
        /// <param name="codPlantaViabilizadaTipo">Código del tipo de planta viabilizada</param>
        /// <param name="codTurno">Código de la jornada</param>
        /// <param name="codNivelDicta">Código del nivel de enseñanza</param>
        /// <param name="perfil">Perfil</param>
        /// <param name="codProyecto">Código del proyecto</param>
        /// <param name="grado">Grado del cargo empresa</param>
        /// <param name="codFuncion">Código de la función del cargo empresa</param>
        /// <param name="esReserva">Indica si esta vacante es reservada</param>
        /// <param name="codEmpleadoReserva">Código del Empleado Reserva</param>
        /// <param name="fechaReserva">Fecha de la reserva</param>
        /// <param name="codMotivoCambioOcurrencia">Código del tipo del motivo</param>
        /// <param name="observaciones">Observaciones</param>
        public void Actualizar(decimal codOcurrencia, decimal codPlantaViabilizadaTipo, string codTurno, string codNivelDicta, string perfil, string codProyecto, string grado, string codFuncion, bool esReserva, string codEmpleadoReserva, string fechaReserva, decimal codMotivoCambioOcurrencia, string observaciones)
        {
            // Converts the inputs in the same way as Insertar but runs no plant-limit check, and
            // the cargo and dependency are not part of the update.
            object jornada = DBNull.Value;
            if (Validar.EsNumero(codTurno))
                jornada = Convert.ToDecimal(codTurno);
            object nivelDicta = DBNull.Value;
            if (Validar.EsNumero(codNivelDicta))
                nivelDicta = Convert.ToDecimal(codNivelDicta);
            object per = DBNull.Value;
            if (!string.IsNullOrEmpty(perfil))
                per = perfil;
            object proyecto = DBNull.Value;
            if (Validar.EsNumero(codProyecto))
                proyecto = Convert.ToDecimal(codProyecto);
            object gra = DBNull.Value;
            if (!string.IsNullOrEmpty(grado))
                gra = grado;
            object fun = DBNull.Value;
            if (Validar.EsNumero(codFuncion))
                fun = Convert.ToDecimal(codFuncion);
            string reserva = esReserva ? "S" : "N";
            object empleado = DBNull.Value;
            if (Validar.EsNumero(codEmpleadoReserva))
            {
                // Passes this record's own number to TieneOtraReserva together with the employee.
                if (bdCargoDepOcurrencia.TieneOtraReserva(Convert.ToDecimal(codEmpleadoReserva), codOcurrencia))
                    throw new ApplicationException("El empleado " + codEmpleadoReserva + " ya esta reservando otra ocurrencia");
                empleado = Convert.ToDecimal(codEmpleadoReserva);
            }
            object fecha = DBNull.Value;
            if (Validar.EsFecha(fechaReserva))
                fecha = Fecha.ParseFecha(fechaReserva);

            try
            {
                if (Motor.Certificado.TipoBD != EnumTipoBD.Infobright)
                    Motor.BeginTransaction();
                // The history is written before the update so that the "U" snapshot reloaded
                // inside InsertarHistoria still shows the old values.
                InsertarHistoria(codOcurrencia, "U", codMotivoCambioOcurrencia, observaciones, jornada, nivelDicta, per, proyecto, gra, fun, empleado, fecha);
                bdCargoDepOcurrencia.Actualizar(codOcurrencia, codPlantaViabilizadaTipo, jornada, nivelDicta, per, proyecto, gra, fun, reserva, empleado, fecha);
                if (Motor.TransaccionActiva)
                    Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Actualiza una ocurrencia Existente
        /// </summary>
        /// <param name="codOcurrencia">Número de la ocurrencia</param>
        /// <param name="codDependencia">Código de la dependencia destino</param>
        /// <param name="codCargoEmpresa">Código del cargo empresa</param>
        /// <param name="consecutivo">Número del cargo empresa de la dependencia</param>
        public void ActualizarExistente(decimal codOcurrencia, string codDependencia, string codCargoEmpresa, decimal consecutivo)
        {

            // Moves an ocurrencia to another dependency and consecutivo; Seleccionar must run
            // first because the checks and the snapshot below read the properties it fills.
            Seleccionar(codOcurrencia);
            if (!Existe)
                throw new ApplicationException(string.Format("No existe una ocurrencia con código {0}", codOcurrencia));
            // Uses the last recorded state, not the state at the current date that Eliminar
            // checks.
            if (!prcOcurrenciaHistoria.ObtenerUltimoEstadoOcurrencia(codOcurrencia).Equals(EnumEstadoOcurrencia.Vacante_Definitiva))
                throw new ApplicationException("Solo se pueden mover ocurrencias que esten en vacante definitiva");
            // The cargo codes are compared as exact, case-sensitive strings.
            if (!CodCargoEmpresa.Equals(codCargoEmpresa))
                throw new ApplicationException("Solo se pueden mover ocurrencias dentro del mismo cargo empresa");
            if (EsReserva)
                throw new ApplicationException("No se puede mover una ocurrencia reservada");

            // The snapshot is rebuilt from the loaded row; the move changes only dependency, cargo
            // and consecutivo, and none of these are keys in the snapshot.
            object jornada = DBNull.Value;
            if (!IsCodTurnoNull)
                jornada = CodTurno;
            object nivelDicta = DBNull.Value;
            if (!IsCodNivelDictaNull)
                nivelDicta = CodNivelDicta;
            object per = DBNull.Value;
            if (!IsPerfilNull)
                per = Perfil;
            object proyecto = DBNull.Value;
            if (!IsCodProyectoNull)
                proyecto = CodProyecto;
            object gra = DBNull.Value;
            if (!IsGradoNull)
                gra = Grado;
            object fun = DBNull.Value;
            if (!IsCodFuncionNull)
                fun = CodFuncion;
            object empleado = DBNull.Value;
            if (!IsCodEmpleadoReservaNull)
                empleado = CodEmpleadoReserva;
            object fecha = DBNull.Value;
            if (!IsFechaReservaNull)
                fecha = FechaReserva;

            decimal consecutivo1 = bdCargoDepOcurrencia.ObtenerConsecutivoHistoria(codOcurrencia) + 1;

            //Buscar en la configuración que motiVO de cambio ocurrencia debe usar
            decimal codMotivo = Convert.ToDecimal(Motor.LeerConfiguracion(6030, "0"));

            try
            {
                if (Motor.Certificado.TipoBD != EnumTipoBD.Infobright)
                    Motor.BeginTransaction();
                // History first, with empty observations, then the move, both inside the same
                // transaction when one is open.
                InsertarHistoria(codOcurrencia, "U", codMotivo, string.Empty, jornada, nivelDicta, per, proyecto, gra, fun, empleado, fecha);
                bdCargoDepOcurrencia.ActualizarExistente(codOcurrencia, codDependencia, codCargoEmpresa, consecutivo);
                if (Motor.TransaccionActiva)
                    Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }

        }

        /// <summary>
        /// Actualiza una ocurrencia Existente
        /// </summary>
        /// <param name="codOcurrencia">Número de la ocurrencia</param>
        /// <param name="codDependencia">Código de la dependencia destino</param>
        /// <param name="codCargoEmpresa">Código del cargo empresa</param>
        /// <param name="consecutivo">Número del cargo empresa de la dependencia</param>
        public void ActualizarExistenteXImportacion(decimal codOcurrencia, string codDependencia, string codCargoEmpresa, decimal consecutivo)
        {

            // Same move as ActualizarExistente but without the same-cargo check and without its
            // own transaction, leaving transaction handling to the caller.
            Seleccionar(codOcurrencia);
            if (!Existe)
                throw new ApplicationException(string.Format("No existe una ocurrencia con código {0}", codOcurrencia));
            if (!prcOcurrenciaHistoria.ObtenerUltimoEstadoOcurrencia(codOcurrencia).Equals(EnumEstadoOcurrencia.Vacante_Definitiva))
                throw new ApplicationException("Solo se pueden mover ocurrencias que esten en vacante definitiva");
            if (EsReserva)
                throw new ApplicationException("No se puede mover una ocurrencia reservada");

            object jornada = DBNull.Value;
            if (!IsCodTurnoNull)
                jornada = CodTurno;
            object nivelDicta = DBNull.Value;
            if (!IsCodNivelDictaNull)
                nivelDicta = CodNivelDicta;
            object per = DBNull.Value;
            if (!IsPerfilNull)
                per = Perfil;
            object proyecto = DBNull.Value;
            if (!IsCodProyectoNull)
                proyecto = CodProyecto;
            object gra = DBNull.Value;
            if (!IsGradoNull)
                gra = Grado;
            object fun = DBNull.Value;
            if (!IsCodFuncionNull)
                fun = CodFuncion;
            object empleado = DBNull.Value;
            if (!IsCodEmpleadoReservaNull)
                empleado = CodEmpleadoReserva;
            object fecha = DBNull.Value;
            if (!IsFechaReservaNull)
                fecha = FechaReserva;

            decimal consecutivo1 = bdCargoDepOcurrencia.ObtenerConsecutivoHistoria(codOcurrencia) + 1;
            // Takes the motive from configuration key 6030, as ActualizarExistente does.
            decimal codMotivo = Convert.ToDecimal(Motor.LeerConfiguracion(6030, "0"));
            InsertarHistoria(codOcurrencia, "U", codMotivo, string.Empty, jornada, nivelDicta, per, proyecto, gra, fun, empleado, fecha, null, null);
            bdCargoDepOcurrencia.ActualizarExistente(codOcurrencia, codDependencia, codCargoEmpresa, consecutivo);
        }
        /// <summary>
        /// Actualiza la reserva de una ocurrencia
        /// </summary>
        /// <param name="codOcurrencia">Número de la ocurrencia</param>
        /// <param name="reservar">Reservar</param>
        /// <param name="codEmpleado">Código del empleado que ocupará la reserva</param>
        /// <param name="fecha">Fecha de la reserva en formato válido</param>
        /// <param name="motivo">Código del motivo de cambio</param>
        /// <param name="observaciones">Observaciones</param>
        public void ActualizarReserva(decimal codOcurrencia, bool reservar, string codEmpleado, string fecha, decimal motivo, string observaciones)
        {
            // The state is taken at the current date and time.
            EnumEstadoOcurrencia estado = prcOcurrenciaHistoria.ObtenerEstadoOcurrencia(codOcurrencia, DateTime.Now);
            // The configured list is wrapped in commas so that only whole entries match: with
            // "11,4" and state 1, ",11,4," does not contain ",1,", while state 4 matches ",4,";
            // the decimal cast formats the state as a plain integer such as "4".
            if (!("," + Motor.LeerConfiguracion(6028, "0") + ",").Contains(string.Format(",{0},", (decimal)(int)estado)))
                throw new ApplicationException("No se puede editar una ocurrencia en estado " + Enum.GetName(typeof(EnumEstadoOcurrencia), estado).Replace("_", " "));

            string reserva = reservar ? "S" : "N";
            object empleado = DBNull.Value;
            object fec = DBNull.Value;
            // When reservar is false, the employee and the date stay DBNull, so un-reserving
            // clears both columns.
            if (reservar)
            {
                if (Validar.EsNumero(codEmpleado))
                {
                    if (bdCargoDepOcurrencia.TieneOtraReserva(Convert.ToDecimal(codEmpleado), codOcurrencia))
                        throw new ApplicationException("El empleado " + codEmpleado + " ya esta reservando otra ocurrencia");
                    empleado = Convert.ToDecimal(codEmpleado);
                }
                if (Validar.EsFecha(fecha))
                    fec = Fecha.ParseFecha(fecha);
            }
            try
            {
                if (Motor.Certificado.TipoBD != EnumTipoBD.Infobright)
                    Motor.BeginTransaction();
                // The reservation is written first and the history second, both in the same
                // transaction.
                bdCargoDepOcurrencia.ActualizarReserva(codOcurrencia, reserva, empleado, fec);
                InsertarHistoriaReserva(codOcurrencia, "U", motivo, observaciones, empleado, fec);
                if (Motor.TransaccionActiva)
                    Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Elimina una ocurrencia
        /// </summary>
        /// <param name="codOcurrencia">Número de la ocurrencia</param>
        /// <param name="codMotivoCambioOcurrencia">Código del motivo de cambio</param>
        /// <param name="observaciones">Observaciones del cambio</param>
        public void Eliminar(decimal codOcurrencia, decimal codMotivoCambioOcurrencia, string observaciones)
        {
            // Deletion needs the row to exist, to be in vacante definitiva at the current date and
            // to be unreserved; Seleccionar must run first because EsReserva comes from it.
            Seleccionar(codOcurrencia);
            if (!Existe)
                throw new ApplicationException(string.Format("No existe una ocurrencia con código {0}", codOcurrencia));
            if (!prcOcurrenciaHistoria.ObtenerEstadoOcurrencia(codOcurrencia, DateTime.Now).Equals(EnumEstadoOcurrencia.Vacante_Definitiva))
                throw new ApplicationException("El estado actual de la ocurrencia no permite eliminarla. Recuerde que solo se pueden borrar ocurrencias en estado vacante definitiva");
            if (EsReserva)
                throw new ApplicationException("No se puede eliminar una ocurrencia reservada");

            decimal consecutivo = bdCargoDepOcurrencia.ObtenerConsecutivoHistoria(codOcurrencia) + 1;
            try
            {
                if (Motor.Certificado.TipoBD != EnumTipoBD.Infobright)
                    Motor.BeginTransaction();
                // The history row uses action "D" and carries no JSON snapshots.
                InsertarHistoria(codOcurrencia, "D", codMotivoCambioOcurrencia, observaciones);
                bdCargoDepOcurrencia.Eliminar(codOcurrencia);
                // After the delete, the state helper records an entry for the removal in the same
                // transaction.
                prcOcurrenciaHistoria.InsertarXEliminacion(codOcurrencia);
                if (Motor.TransaccionActiva)
                    Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Cuenta las ocurrencias de la dependencia
        /// </summary>
        /// <param name="codDependencia">Código de la dependencia</param>
        /// <param name="codCargoEmpresa">Código del cargo empresa</param>
        /// <param name="consecutivo">Número del cargo empresa de la dependencia</param>
        public int CantidadOcurrencias(string codDependencia, string codCargoEmpresa, decimal consecutivo)
        {
            // Counts ocurrencias for the dependency, cargo and consecutivo through the data
            // object.
            return bdCargoDepOcurrencia.CantidadOcurrencias(codDependencia, codCargoEmpresa, consecutivo);
        }

        /// <summary>
        /// Obtiene el empleado titular de la ocurrencia
        /// </summary>
        /// <param name="codOcurrencia">Código de la ocurrencia</param>
        /// <returns>Código del empleado titular</returns>
        public decimal ObtenerCodEmpleadoTitular(decimal codOcurrencia)
        {
            // Looks up the titular employee as of the current moment.
            return bdCargoDepOcurrencia.ObtenerCodEmpleadoTitular(codOcurrencia, DateTime.Now);
        }

        /// <summary>
        /// Obtiene el empleado titular de la ocurrencia
        /// </summary>
        /// <param name="codOcurrencia">Código de la ocurrencia</param>
        /// <returns>Código del empleado titular</returns>
        public decimal ObtenerCodEmpleadoTitularFechaCorte(decimal codOcurrencia, DateTime fechaCorte)
        {
            // Same lookup as ObtenerCodEmpleadoTitular, but as of the given cut-off date.
            return bdCargoDepOcurrencia.ObtenerCodEmpleadoTitular(codOcurrencia, fechaCorte);
        }

        /// <summary>
        /// Obtiene el empleado que cubre la ocurrencia
        /// </summary>
        /// <param name="codOcurrencia">Código de la ocurrencia</param>
        /// <returns>Código del empleado que cubre</returns>
        public decimal ObtenerCodEmpleadoCubrimiento(decimal codOcurrencia)
        {
            // Looks up the covering employee as of the current moment.
            return bdCargoDepOcurrencia.ObtenerCodEmpleadoCubrimiento(codOcurrencia, DateTime.Now);
        }

        /// <summary>
        /// Crea una ocurrencia desde un registro de importación
        /// </summary>
        /// <param name="PamamXML">Parámetro XML</param>
        /// <param name="FlagTransaccion">Indica si debe o no controlar una transacción</param>
        /// <exception cref="ApplicationException">Es generada al haber un error en el procesamiento</exception>
        /// <exception cref="Exception">Es generada por el motor en caso que haya un error en el procesamiento</exception>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            // Parses one import line from the XML parameter, checks its field count against the
            // column structure, validates each field and, for action "I", inserts an ocurrencia
            // through InsertarXImportacion inside a transaction.
            object[] aWhere;
            object[] aValoresXml;
            int iIndice = 0;
            int iCantidad = 0;

            // A record holding only &#x0; is dropped as an empty line, and a trailing &#x0; is
            // stripped so the record parses.
            if (PamamXML.Contains("<Registro>&#x0;</Registro>"))
                throw new ApplicationException("Línea vacía no se tiene en cuenta");

            if (PamamXML.Contains("&#x0;</Registro>"))
                PamamXML = PamamXML.Replace("&#x0;</Registro>", "</Registro>");

            ParamProcesar param = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            // Separador must be exactly one character, or char.Parse throws FormatException.
            aWhere = param.Registro.Split(char.Parse(param.Separador));
            aValoresXml = new object[aWhere.Length];

            // An upper bound of 0 means the split produced one field, for example "A,B" split on
            // ';', which points to a wrong separator.
            iIndice = aWhere.GetUpperBound(0);
            if (iIndice == 0)
                throw new ApplicationException("La estructura no es correcta o el separador no corresponde al utilizado en el archivo");

            // The column structure is read from the Columna children of the first Estructura
            // element in EstructuraXML, and its count must equal the number of fields.
            XmlDocument xmlEstructura = new XmlDocument();
            xmlEstructura.LoadXml(param.EstructuraXML);
            XmlNode xnEstructura = xmlEstructura.GetElementsByTagName("Estructura")[0];
            XmlNodeList columnas = xnEstructura.SelectNodes("Columna");

            if (aWhere.Length != columnas.Count)
                throw new ApplicationException(string.Format("Número de campos requeridos: '{0}'. Número de campos del registro: '{1}'", columnas.Count, aWhere.Length));
            switch (param.Accion)
            {
                case "I":
                    // The transaction is opened before the field validations, so it covers
                    // everything up to the commit below.
                    if (!Motor.Certificado.TipoBD.Equals(EnumTipoBD.Infobright))
                        Motor.BeginTransaction();

                    // The code below reads the converted values by position: 0 dependency, 1 cargo
                    // empresa, 2 plant type, 3 jornada, 4 nivel, 5 proyecto, 6 perfil, 7 grado, 8
                    // funcion, 9 reservation flag, 10 employee, 11 date; empty fields are tested
                    // as DBNull, and position 2 must come back as a boxed decimal for the later
                    // cast.
                    for (iCantidad = 0; iCantidad < aWhere.Length; iCantidad++)
                        aValoresXml[iCantidad] = validar.ValidarxEstrucXML(param.EstructuraXML, iCantidad, aWhere[iCantidad].ToString());

                    prcClasesGenerales.ValidarDependencia(aValoresXml[0].ToString());
                    prcClasesGenerales.ValidarCargoEmpresa(aValoresXml[1].ToString());
                    prcClasesGenerales.ValidarPlantaViabilizadaTipo(aValoresXml[2].ToString());
                    // The cargo type code decides which field group is required, using the same
                    // comma-wrapped membership test as ActualizarReserva.
                    string codCargoTipo = prcClasesGenerales.ObtenerCodCargoTipo(aValoresXml[1].ToString());

                    string cargosDocentes = Motor.LeerConfiguracion(6024, "0");
                    bool esDocente = ("," + cargosDocentes + ",").Contains("," + codCargoTipo + ",");

                    string cargosAdministrativos = Motor.LeerConfiguracion(6025, "0");
                    bool esAdministrativo = ("," + cargosAdministrativos + ",").Contains("," + codCargoTipo + ",");

                    // If a type is in both lists the teaching branch wins; if it is in neither, no
                    // group is required and no fields are cleared.
                    if (esDocente)
                    {
                        ValidarDBNull(aValoresXml[3], "El campo jornada es obligatorio para los cargos docentes y directivos docentes");
                        ValidarDBNull(aValoresXml[4], "El campo nivel de enseñanza es obligatorio para cargos los docentes y directivos docentes");
                        ValidarDBNull(aValoresXml[5], "El campo proyecto es obligatorio para los cargos docentes y directivos docentes");
                        ValidarDBNull(aValoresXml[6], "El campo perfil es obligatorio para los cargos docentes y directivos docentes");
                        prcClasesGenerales.ValidarTurno(aValoresXml[3].ToString());
                        prcClasesGenerales.ValidarNivelDicta(aValoresXml[4].ToString());
                        prcClasesGenerales.ValidarProyecto(aValoresXml[5].ToString());
                        // The grado and funcion fields are blanked for teaching cargos so that
                        // they are stored as null.
                        aValoresXml[7] = string.Empty;
                        aValoresXml[8] = string.Empty;
                    }
                    else if (esAdministrativo)
                    {
                        ValidarDBNull(aValoresXml[7], "El campo grado es obligatorio para los cargos administrativos");
                        ValidarDBNull(aValoresXml[8], "El campo función es obligatorio para los cargos administrativos");
                        DateTime fechaCreacion = DateTime.Now;
                        string fechaEliminacion = string.Empty;
                        // fechaCreacion starts at the current time and is overwritten by
                        // reference; DateTime.MinValue on return means the cargo is not linked to
                        // the dependency.
                        bdCargoDepOcurrencia.ObtenerFechasCargoDependencia(aValoresXml[0].ToString(), aValoresXml[1].ToString(), 0, ref fechaCreacion, ref fechaEliminacion);
                        if (fechaCreacion == DateTime.MinValue)
                            throw new ApplicationException("El cargo empresa indicado no está relacionado a la dependencia. Se debe ajustar para cargar la ocurrencia.");
                        prcClasesGenerales.ValidarGrado(aValoresXml[7].ToString(), aValoresXml[1].ToString(), fechaCreacion, fechaEliminacion);
                        prcClasesGenerales.ValidarFuncion(aValoresXml[8].ToString());
                        // The teaching fields are blanked for administrative cargos so that they
                        // are stored as null.
                        aValoresXml[3] = string.Empty;
                        aValoresXml[4] = string.Empty;
                        aValoresXml[5] = string.Empty;
                        aValoresXml[6] = string.Empty;
                    }
                    // The reservation flag is case-insensitive here, so "s" or "S" counts; a
                    // DBNull field gives an empty string and therefore false.
                    bool esReserva = aValoresXml[9].ToString().ToUpperInvariant().Equals("S");
                    if (esReserva)
                    {
                        ValidarDBNull(aValoresXml[10], "El campo empleado reserva es obligatorio");
                        ValidarDBNull(aValoresXml[11], "El campo fecha reserva es obligatorio");
                    }
                    else
                    {
                        // Without a reservation, any employee and date in the line are discarded.
                        aValoresXml[10] = string.Empty;
                        aValoresXml[11] = string.Empty;
                    }

                    //Obtiene el motivo de cambio de la configuración 
                    decimal codMotivo = Convert.ToDecimal(Motor.LeerConfiguracion(6027, "0"));
                    // A zero motive, which is also the result when the configuration holds "0",
                    // stops the line before anything is inserted.
                    if (codMotivo == 0)
                        throw new ApplicationException("Debe configurar un motivo de cambio para los registros que se ingresen a través de importación masiva. Configuración: 6027");
                    //Inserta la ocurrencia
                    InsertarXImportacion(aValoresXml[0].ToString(), aValoresXml[1].ToString(), 0, (decimal)aValoresXml[2], aValoresXml[3].ToString(), aValoresXml[4].ToString(), aValoresXml[6].ToString(), aValoresXml[5].ToString(), aValoresXml[7].ToString(), aValoresXml[8].ToString(), esReserva, aValoresXml[10].ToString(), aValoresXml[11].ToString(), codMotivo, string.Empty);


                    // The transaction begun above is committed only after the insert returns.
                    if (Motor.TransaccionActiva)
                        Motor.CommitTransaction();
                    break;
                case "U":
                    break;
                case "D":
                    break;
                case "E":
                    break;
            }

        }

        /// <summary>
        /// Only DBNull.Value triggers the error; null or an empty string passes.
        /// </summary>
        private void ValidarDBNull(object valor, string mensaje)
        {
            if (valor == DBNull.Value)
                throw new ApplicationException(mensaje);
        }

        /// <summary>
        /// Stores the XML parameter and request code in the instance fields.
        /// </summary>
        public void InicializarRetiroAusencia(string ParamXML, long pCodPeticion)
        {
            sParamXML = ParamXML;
            lCodPeticion = pCodPeticion;
        }

        /// <summary>
        /// The argument is not used; the call goes to the parameterless overload.
        /// </summary>
        public void EjecutarRetiroAusencia(object o)
        {
            EjecutarRetiroAusencia();
        }

        private void EjecutarRetiroAusencia()
        {
        }

        /// <summary>
        /// Passes straight through to the data object.
        /// </summary>
        public string ObtenerMotivoReserva(decimal codOcurrencia)
        {
            return bdCargoDepOcurrencia.ObtenerMotivoReserva(codOcurrencia);
        }

        /// <summary>
        /// Obtiene el motivo más reciente de cambio de una ocurrencia
        /// </summary>
        /// <param name="CodOcurrencia">Código de la ocurrencia</param>
        /// <returns>Código del motivo</returns>
        public decimal ObtenerMotivoOcurrencia(decimal CodOcurrencia)
        {
            // Uses its own data object, disposed by using, whose local name hides the field of the
            // same name.
            using (CargoDepOcurrenciaBD bdCargoDepOcurrencia = new CargoDepOcurrenciaBD(Motor))
            {
                return bdCargoDepOcurrencia.ObtenerMotivoOcurrencia(CodOcurrencia);
            }
        }

        /// <summary>
        /// Checks a form model before it is saved; teaching cargos take precedence over
        /// administrative ones, and perfil is not required here as it is in the import.
        /// </summary>
        private void ValidarFormulario(Ocurrencia model)
        {
            using (ClasesGeneralesPrc objClases = new ClasesGeneralesPrc(Motor))
            {

                // PlantaViabilizadaTipo must be numeric because the caller converts it with
                // Convert.ToDecimal.
                if (!Validar.EsNumero(model.PlantaViabilizadaTipo))
                    throw new ApplicationException("El tipo de planta viabilizada no es válido");

                if (model.DirectivosDocentes)
                {
                    if (string.IsNullOrEmpty(model.DataDocentes.Jornada))
                        throw new ApplicationException("La jornada no es válida");

                    if (string.IsNullOrEmpty(model.DataDocentes.NivelEnsen))
                        throw new ApplicationException("El nivel de enseñanza no es válido");

                    if (string.IsNullOrEmpty(model.DataDocentes.Proyecto))
                        throw new ApplicationException("El proyecto no es válido");
                }
                else if (model.Administrativos)
                {
                    if (string.IsNullOrEmpty(model.DataDirectivos.Grado))
                        throw new ApplicationException("El grado no es válido");
                    // Funcion is validated through ClasesGeneralesPrc, while grado only has to be
                    // non-empty.
                    objClases.ValidarFuncion( model.DataDirectivos.CodFuncion);
                }

                if (model.EsReserva)
                {
                    // For reservations the employee is validated through ClasesGeneralesPrc and a
                    // reservation date is required.
                    objClases.ValidarEmpleado(model.EmpleadoRes);

                    // A missing date becomes an empty string, which Validar.EsFecha then rejects.
                    string fecha = model.FECHARes.HasValue ? model.FECHARes.Value.ToShortDateString() : "";
                    if (!Validar.EsFecha(fecha))
                        throw new ApplicationException("La fecha de reserva no es válida");
                }
                // The motive must be numeric because each branch of the caller converts it with
                // Convert.ToDecimal.
                if (!Validar.EsNumero(model.CodMotivo))
                    throw new ApplicationException("Debe seleccionar el motivo por el cual se esta modificando la ocurrencia");
            }
        }


        /// <summary>
        /// Validates the model, turns null strings into empty ones so that Insertar and Actualizar
        /// store those fields as null, then dispatches on Modo: "U" updates, "I" inserts, "D"
        /// deletes, and any other value throws.
        /// </summary>
        public void ProcesarFormularioCagoOcurrencia(Ocurrencia model)
        {
            ValidarFormulario(model);

            string fecha = "";
            string cedula = "";
            string ijornada = "";
            string inivel = "";
            string iperfil = "";
            string iproyecto = "";
            string igrado = "";
            string ifuncion = "";
            // The employee and date are passed only for reservations; otherwise both stay empty
            // and are stored as null.
            if (model.EsReserva)
            {
                cedula = model.CodEmpleadoRes != null ? model.CodEmpleadoRes : "";
                fecha = model.FECHARes.HasValue ? model.FECHARes.Value.ToShortDateString() : "";
            }
            if (model.DirectivosDocentes)
            {
                ijornada = model.DataDocentes.Jornada != null ? model.DataDocentes.Jornada : "";
                inivel = model.DataDocentes.NivelEnsen != null ? model.DataDocentes.NivelEnsen : "";
                iperfil = model.DataDocentes.Perfil != null ? model.DataDocentes.Perfil : "";
                iproyecto = model.DataDocentes.Proyecto != null ? model.DataDocentes.Proyecto : "";
            }
            // Separate checks here, unlike the else-if in ValidarFormulario, so a model flagged
            // both ways sends both field groups.
            if (model.Administrativos)
            {
                igrado = model.DataDirectivos.Grado != null ? model.DataDirectivos.Grado : "";
                ifuncion = model.DataDirectivos.CodFuncion != null ? model.DataDirectivos.CodFuncion : "";
            }
            string observaciones = model.OBS != null ? model.OBS : "";
            // The comparison is exact and case-sensitive, and a null Modo throws
            // NullReferenceException.
            if (model.Modo.Equals("U"))
            {
                // Observations are trimmed before they are saved to the history row.
                Actualizar(Convert.ToDecimal(model.OcurrenciaNumero), Convert.ToDecimal(model.PlantaViabilizadaTipo), ijornada, inivel, iperfil, iproyecto, igrado, ifuncion, model.EsReserva, cedula, fecha, Convert.ToDecimal(model.CodMotivo), observaciones.Trim());
            }
            else if (model.Modo.Equals("I"))
            {
                Insertar(model.CodDependencia, model.CodCargoEmpresa, Convert.ToDecimal(model.Consecutivo), Convert.ToDecimal(model.PlantaViabilizadaTipo), ijornada, inivel, iperfil, iproyecto, igrado, ifuncion, model.EsReserva, cedula, fecha, Convert.ToDecimal(model.CodMotivo), observaciones.Trim());
            }
            else if (model.Modo.Equals("D"))
            {
                Eliminar(Convert.ToDecimal(model.OcurrenciaNumero), Convert.ToDecimal(model.CodMotivo), observaciones.Trim());
            }
            else
                throw new ApplicationException("Modo desconocido. Consulte con su proveedor.");
        }

        /// <summary>
        /// Validates the ocurrencia code and the target dependency, then moves it through
        /// ActualizarExistente, which applies its own state, cargo and reservation checks inside a
        /// transaction.
        /// </summary>
        public void GuardarOcurrenciaExistente(OcurrenciaExistentes model)
        {
            using (ClasesGeneralesPrc prcClase = new ClasesGeneralesPrc(Motor))
            {
                prcClase.ValidarOcurrencia(model.Ocurrencia, "ocurrencia");
                prcClase.ValidarDependencia(model.CodDependenciaProcess);
                ActualizarExistente(Convert.ToDecimal(model.Ocurrencia), model.CodDependenciaProcess, model.CodCargoEmpresa, Convert.ToDecimal(model.Consecutivo));
            }
        }
        #endregion
        /// <summary>
        /// Liberar la memoria de los objetos instanciados
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The data object is disposed only on explicit disposal, and the field is set to null
            // in both cases.
            if (disposing)
            {
                bdCargoDepOcurrencia.Dispose();
            }
            bdCargoDepOcurrencia = null;
        }
    }
}
