/*
 * Manages the fund records of each employee: it inserts, updates, deletes and checks existence
 * through FondoXEmpleadoBD, after validating dates against the employee's birth date, earliest
 * company entry date and the payroll novelty schedule. Insertar validates, checks the schedule,
 * closes the employee's earlier funds of the same type through Desafiliar, and only then writes
 * the new row. Actualizar runs the same date and schedule checks, but without the duplicate check
 * or the closing step. Desafiliar relies on SeleccionarFondoxFecha filling DataSourceFondos, so
 * that call must come before the table is read. Modelo only copies its arguments into a
 * FondoXEmpleado_TPP.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.BD.Entidades;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Represetna el proceso de conexión y consulta de la tabla tfondo xempleado
    /// </summary>
    public class FondoXEmpleadoPrc : BasePrc
    {
        #region Atributos de la clase
        /// <summary>
        /// Data access shared by every method; Desafiliar also reads the rows it loads into
        /// DataSourceFondos.
        /// </summary>
        private FondoXEmpleadoBD bdFondoXEmpleado;

        #endregion “Fin de los atributos de la clase”

        #region Constructores
        public FondoXEmpleadoPrc(Motor MotorBD)
            : base(MotorBD)
        {
            bdFondoXEmpleado = new FondoXEmpleadoBD(MotorBD);
        }
        #endregion

        #region Destructor de la Clase
        /// <summary>
        /// Managed members are disposed only when disposing is true, but the reference is cleared
        /// in both cases before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdFondoXEmpleado.Dispose();
            }
            bdFondoXEmpleado = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Métodos de la clase

        /// <summary>
        /// Insertar los datos en Fondo xEmpleado
        /// </summary>
        /// <param name="CodEmpleado">Empleado al que se le registra el Fondo</param>
        /// <param name="CodFondoTipo">Tipo de Fondo</param>
        /// <param name="CodFondo">Tercero al que se le hace el aporte</param>
        /// <param name="FechaAfiliacion">Fecha en la que se afilia</param>
        /// <param name="FechaDesafiliacion">Fecha en la que se retira</param>
        /// <param name="FechaEfectiva">Fecha en la que se efectua el cobro</param>
        /// <param name="NovedadTipo">Tipo d novedad aplicado</param>
        public void Insertar(decimal CodEmpleado, decimal CodFondo, decimal CodFondoTipo, DateTime FechaAfiliacion,

            object FechaDesafiliacion, DateTime FechaEfectiva, decimal NovedadTipo)
        {

            DateTime iFechaNacimiento;
            //Obtener la fecha de nacimiento del empleado.
            using (ClasesGeneralesBD BDClaseGenerales = new ClasesGeneralesBD(Motor))
            {
                // The birth date is cast directly, so an employee without one fails with an
                // exception before any other validation runs.
                iFechaNacimiento = (DateTime)BDClaseGenerales.ObtenerFechaNacimiento(CodEmpleado);
                // Only one fund of a given type may start on a given affiliation date for the
                // employee.
                if (bdFondoXEmpleado.ContarFondoxFecha(CodEmpleado, CodFondoTipo, FechaAfiliacion) > 0)
                    throw new ApplicationException("Ya existe un registro para ese tipo y fecha de afiliacion");

                if (FechaEfectiva < FechaAfiliacion)
                    throw new ApplicationException("Fecha Efectiva no puede ser menor a la Fecha Afiliacion");

                if (FechaAfiliacion < iFechaNacimiento)
                    throw new ApplicationException("Fecha Afiliacion erronea, Menor a la fecha de Nacimiento");

                // The earliest company entry date is optional; when it exists, the affiliation
                // cannot precede it. The value is queried twice, once for the null test and once
                // for the comparison.
                if (BDClaseGenerales.ObtenerMinFechaIngresoEmpresaVinculacion(CodEmpleado) != DBNull.Value)
                    if (FechaAfiliacion < (DateTime)BDClaseGenerales.ObtenerMinFechaIngresoEmpresaVinculacion(CodEmpleado))
                        throw new ApplicationException("Fecha Afiliacion erronea, Menor a la fecha de IngresoEmpresa");

            }
            // The schedule is checked after the date rules and before any write, so a closed
            // period stops the insert before any older fund is closed.
            VerificarCronograma(CodEmpleado,FechaAfiliacion);
            // Existing funds of this type are closed the day before the new affiliation, and only
            // then is the new row inserted.
            Desafiliar(CodEmpleado, CodFondoTipo, FechaAfiliacion);

            bdFondoXEmpleado.Insertar(CodEmpleado, CodFondo, CodFondoTipo, FechaAfiliacion,
                FechaDesafiliacion, FechaEfectiva, NovedadTipo);
        }

        /// <summary>
        /// Indica si existe un fondo asociado a un empleado
        /// </summary>
        /// <param name="dCodEmpleado">Código del Empleado</param>
        /// <returns>retorna true si el fondo existe</returns>
        public bool ExisteFondoxEmpleado(decimal dCodEmpleado)
        {
            // Any count above zero means the employee has at least one fund.
            if (bdFondoXEmpleado.SeleccionarFondoxEmpleado(dCodEmpleado) > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Actualizar datos FondoXEmpleado
        /// </summary>
        /// <param name="CodEmpleado">Empleado al que se le registra el Fondo</param>
        /// <param name="CodFondoTipo">Tipo de Fondo</param>
        /// <param name="CodFondo">Tercero al que se le hace el aporte</param>
        /// <param name="FechaAfiliacion">Fecha en la que se afilia</param>
        /// <param name="FechaDesafiliacion">Fecha en la que se retira</param>
        /// <param name="FechaEfectiva">Fecha en la que se efectua el cobro</param>
        /// <param name="NovedadTipo">Tipo d novedad aplicado</param>
        public void Actualizar(decimal CodEmpleado, decimal CodFondo, decimal CodFondoTipo,
            DateTime FechaAfiliacion, object FechaDesafiliacion,
            DateTime FechaEfectiva, decimal NovedadTipo)
        {
            DateTime iFechaNacimiento;
            using (ClasesGeneralesBD BDClaseGenerales = new ClasesGeneralesBD(Motor))
            {
                // Applies the same date rules as Insertar, but there is no duplicate count and no
                // call to Desafiliar, so earlier funds are left unchanged.
                iFechaNacimiento = (DateTime)BDClaseGenerales.ObtenerFechaNacimiento(CodEmpleado);

                if (FechaEfectiva < FechaAfiliacion)
                    throw new ApplicationException("Fecha Efectiva no puede ser menor a la Fecha Afiliacion");

                if (FechaAfiliacion < iFechaNacimiento)
                    throw new ApplicationException("Fecha Alfiliacion erronea, Menor a la fecha de Nacimiento");

                if (BDClaseGenerales.ObtenerMinFechaIngresoEmpresaVinculacion(CodEmpleado) != DBNull.Value)
                    if (FechaAfiliacion < (DateTime)BDClaseGenerales.ObtenerMinFechaIngresoEmpresaVinculacion(CodEmpleado))
                        throw new ApplicationException("Fecha Alfiliacion erronea, Menor a la fecha de IngresoEmpresa");

            }
            // The schedule and frequency rules apply to updates exactly as they do to inserts.
            VerificarCronograma(CodEmpleado,FechaAfiliacion);
            bdFondoXEmpleado.Actualizar( CodEmpleado,  CodFondo,  CodFondoTipo,
             FechaAfiliacion,  FechaDesafiliacion,
             FechaEfectiva,  NovedadTipo);
        }

        /// <summary>
        /// Borrar un registro de FondoXEmpleado
        /// </summary>
        /// <param name="CodEmpleado">Empleado al que se le registra el Fondo</param>
        /// <param name="CodFondoTipo">Tipo de Fondo</param>
        /// <param name="CodFondo">Tercero al que se le hace el aporte</param>
        public void Borrar(decimal CodEmpleado, decimal CodFondo, decimal CodFondoTipo, DateTime FechaAfiliacion)
        {
            // Setting 6403 defaults to N; only S enables the schedule check, and in that case the
            // overload that ignores the employee's frequency and date is used.
            if (Motor.LeerConfiguracion(6403, "N").ToUpper() == "S")
                VerificarCronograma();

            bdFondoXEmpleado.Borrar(CodEmpleado, CodFondo, CodFondoTipo, FechaAfiliacion);
        }
        public void Desafiliar(decimal CodEmpleado, decimal CodFondoTipo, DateTime FechaAfiliacion)
        {
            // Loads the rows matching employee, type and date into DataSourceFondos, which the
            // next lines read as the typed FondoXEmpleadoDataTable.
            bdFondoXEmpleado.SeleccionarFondoxFecha(CodEmpleado, CodFondoTipo, FechaAfiliacion);
            decimal iCodEmpleado, iCodFondoTipo;
            DateTime dFechaAfiliacion, dFechaDesafiliacion, dFechaAfiliacionVieja;
            FondoXEmpleadoDs.FondoXEmpleadoDataTable dtFechaAfiliacion = (FondoXEmpleadoDs.FondoXEmpleadoDataTable)
                bdFondoXEmpleado.DataSourceFondos;
            if (dtFechaAfiliacion.Rows.Count != 0)
            {
                FondoXEmpleadoDs.FondoXEmpleadoRow drFondoXEmpleado;
                for (int i = 0; i < dtFechaAfiliacion.Rows.Count; i++)
                {
                    drFondoXEmpleado = (FondoXEmpleadoDs.FondoXEmpleadoRow)dtFechaAfiliacion.Rows[i];
                    iCodEmpleado = drFondoXEmpleado.CodEmpleado;
                    iCodFondoTipo = drFondoXEmpleado.CodFondoTipo;
                    dFechaAfiliacion = drFondoXEmpleado.FechaAfiliacion;
                    dFechaAfiliacionVieja = FechaAfiliacion;
                    // Each matched row gets a desafiliation date one day before the new
                    // affiliation: an affiliation on the 15th closes the old rows on the 14th. The
                    // row's own FechaAfiliacion identifies which record is closed.
                    dFechaDesafiliacion = (dFechaAfiliacionVieja.AddDays(-1));
                    bdFondoXEmpleado.CerrarFondo(CodEmpleado, iCodFondoTipo, dFechaAfiliacion, dFechaDesafiliacion);
                }
            }

        }
        /// <summary>
        /// Checks the fund novelty schedule without a frequency; a closed state throws with the
        /// message returned by the schedule.
        /// </summary>
        public void VerificarCronograma()
        {

            using (EVROLIN.HG.BD.UtilHGBD utilBD = new EVROLIN.HG.BD.UtilHGBD(Motor))
            {
                EVROLIN.HG.BD.EstadoCronograma iEstado = utilBD.CronogramaNovedad(EVROLIN.HG.BD.enumNovedadTipo.Fondos);
                if (!iEstado.ObtenerEstado())
                    throw new ApplicationException(iEstado.ObtenerMensaje().ToString());
            }
        }

        //Realizar la validacion de cronograma teniendo en cuenta la frecuencia
        public void VerificarCronograma(decimal codEmpleado, DateTime fecha)
        {
            using (EVROLIN.HG.BD.UtilHGBD utilBD = new EVROLIN.HG.BD.UtilHGBD(Motor))
            using (VinculacionBD vinculacionBD = new VinculacionBD(Motor))
            using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
            {
                //obtener la vinculacion activa del empleado
                var vinculaciones = vinculacionBD.SeleccionarVinculacionLista(codEmpleado, false);
                // An employee without any vinculación cannot register fund novelties.
                if (vinculaciones == null || !vinculaciones.Any())
                    throw new ApplicationException(string.Format("No se encontró una vinculación asociada al empleado {0}", codEmpleado));

                // The vinculación with the latest company entry date is taken as the current one.
                var vinculacion = vinculaciones.OrderBy(x => x.FECHAINGRESOEMPRESA).LastOrDefault();

                var vinculacionesDET = vinculacionDetBD.SeleccionarVinculacionDetLista(vinculacion.NUMVINCULACION);
                // At least one detail with a start date and register type 1, 2 or 4 is required;
                // otherwise no frequency can be chosen.
                if (vinculacionesDET == null || !vinculacionesDET.Any(x => x.FECHAINI.HasValue &&
                    (x.TIPOREG == 1 || x.TIPOREG == 2 || x.TIPOREG == 4)))
                    throw new ApplicationException(string.Format("No se encontró una vinculación detalle asociada al empleado {0}", codEmpleado));

                // Types 1 and 2 take precedence, and the latest of them by FECHAINI is used; only
                // when none exists does the latest type 4 detail supply the frequency.
                var VinculacionDET = vinculacionesDET.Where(x => x.FECHAINI.HasValue && (x.TIPOREG == 1 || x.TIPOREG == 2))
                    ?.OrderBy(x => x.FECHAINI)?.LastOrDefault();
                if (VinculacionDET == null)
                    VinculacionDET = vinculacionesDET.Where(x => x.FECHAINI.HasValue && x.TIPOREG == 4)
                    ?.OrderBy(x => x.FECHAINI)?.LastOrDefault();

                // These are the start and end of the current period of that frequency, and they
                // bound the dates accepted below.
                var fechaini = utilBD.FrecuenciaFechaIni(VinculacionDET.CODFRECUENCIA);
                var fechafin = utilBD.FrecuenciaFechaFin(VinculacionDET.CODFRECUENCIA);

                //la fecha de ingreso corresponde con la frecuencia actual del empleado
                if (vinculacion.FECHAINGRESONOMINA >= fechaini)
                {
                    var estado = utilBD.CronogramaNovedad(EVROLIN.HG.BD.enumNovedadTipo.Fondos, CodFrecuencia: VinculacionDET.CODFRECUENCIA);
                    // An empty setting 6452 counts as N. With N, the novelty date must equal the
                    // company entry date; any other value accepts the date in this branch.
                    var configuracion = Motor.LeerConfiguracion(6452, "");
                    if ((vinculacion.FECHAINGRESOEMPRESA != fecha) && (configuracion == string.Empty ? "N" : configuracion).ToUpper() == "N")
                        throw new ApplicationException("La fecha inicial del registro debe ser igual a la fecha de ingreso a empresa " +
                vinculacion.FECHAINGRESOEMPRESA.ToShortDateString());
                }
                else
                {
                    // The employee entered payroll before the current period, so the schedule
                    // state decides the lower bound for the date.
                    var estado = utilBD.CronogramaNovedad(EVROLIN.HG.BD.enumNovedadTipo.Fondos, CodFrecuencia: VinculacionDET.CODFRECUENCIA);
                    if (estado.ObtenerEstado())
                    {
                        // Open schedule: dates from the period start onward are accepted.
                        if (fecha < fechaini)
                            throw new ApplicationException("No puede ingresar una novedad con fecha menor a la fecha inicial de frecuencia " +
                                fechaini.ToShortDateString());
                    }
                    else
                    {
                        // Closed schedule: the date must fall after the period end. For example,
                        // with a period ending on the 15th, the message asks for the 16th or
                        // later.
                        if (fecha <= fechafin)
                            throw new ApplicationException(estado.ObtenerMensaje().ToString() + ". Debe ingresar una fecha igual o superior a " +
                                fechafin.AddDays(1).ToShortDateString());
                    }
                }
            }
        }

        /// <summary>
        /// Construye el modelo de fondo por empleado
        /// </summary>
        /// <returns></returns>
        public FondoXEmpleado_TPP Modelo(string sEmpleado, string sFondotipo, string sFondo, DateTime dFechaAfiliacion,
            int iCodempleado, int iCodFondo, int iCodFondoTipo)
        {
            // Copies the arguments one to one; the int codes are stored as given.
            FondoXEmpleado_TPP oFondoXEmpleado = new FondoXEmpleado_TPP();
            oFondoXEmpleado.EMPLEADO = sEmpleado;
            oFondoXEmpleado.FONDOTIPO = sFondotipo;
            oFondoXEmpleado.TERCERO = sFondo;
            oFondoXEmpleado.FECHAAFILIACION = dFechaAfiliacion;
            oFondoXEmpleado.CODEMPLEADO = iCodempleado;
            oFondoXEmpleado.CODFONDO = iCodFondo;
            oFondoXEmpleado.CODFONDOTIPO = iCodFondoTipo;
            return oFondoXEmpleado;
        }
        #endregion "Fin de los metodos de la clase"
    }
}
