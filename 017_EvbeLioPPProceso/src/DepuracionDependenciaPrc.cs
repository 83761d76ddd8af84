/*
 * Process layer for the records that link a purge process to a dependency and its responsible
 * employee. It loads one such record into public properties and builds filter commands and views.
 * It moves a dependency to a reported or revised state together with its parent process inside one
 * Motor transaction, and it reassigns the responsible employee. It also flattens employee and
 * family update rows into lists of string rows, with a header row first. Both BD objects are
 * created in the constructor, shared by every method and released in Dispose, and permission
 * checks run only when esHumanoEL is false.
 */
using EvbeLio.PP.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.NTF.MD;
using System;
using System.Collections.Generic;
using System.Data;

namespace EvbeLio.PP.Proceso
{
    /// <summary>Componente de proceso para la operación DepuracionDependenciaPrc</summary>
    public class DepuracionDependenciaPrc : BasePrc
    {
        #region Atributos
        /// <summary>
        /// Both BD objects get the same Motor, flag and user as this instance; Dispose sets them to
        /// null, so the instance is not usable afterwards.
        /// </summary>
        private DepuracionDependenciaBD _bdDepuracionDependencia;
        private DepuracionEmpleadoBD _bdDepuracionEmpleado;
        #endregion
        #region Propiedades
        /// <summary>
        /// Kept so that nested DepuracionPlantaProcesoPrc and DepuracionEmpleadoPrc instances are
        /// built with the same flag and user.
        /// </summary>
        private bool _esHumanoEL { get; set; }
        private decimal _usuario { get; set; }

        /// <summary>
        /// Set by Seleccionar or SeleccionarSimple when exactly one row matches.
        /// ActualizarResponsable's validation also overwrites the first three.
        /// </summary>
        public string CodDepuracionProceso { get; set; }
        public string CodDependencia { get; set; }
        public decimal CodEmpleadoResponsable { get; set; }
        public decimal CodDepuracionEstado { get; set; }
        public bool Existe { get; set; }
        #endregion

        #region Constructores
        public DepuracionDependenciaPrc(EVROLIN.HG.BD.Motor MotorBD, bool esHumanoEL, decimal usuario) : base(MotorBD)
        {
            _bdDepuracionDependencia = new DepuracionDependenciaBD(Motor, esHumanoEL, usuario);
            _bdDepuracionEmpleado = new DepuracionEmpleadoBD(Motor, esHumanoEL, usuario);
            _esHumanoEL = esHumanoEL;
            _usuario = usuario;
        }
        /// <summary>Libera la memoria de la clase</summary>
        protected override void Dispose(bool disposing)
        {
            // The BD objects are disposed only on an explicit Dispose; the fields are cleared in
            // both paths before the base class disposes.
            if (disposing)
            {
                _bdDepuracionDependencia.Dispose();
                _bdDepuracionEmpleado.Dispose();
            }
            _bdDepuracionDependencia = null; _bdDepuracionEmpleado = null;
            base.Dispose(disposing);
        }

        #endregion

        #region Métodos Generados
        /// <summary>Selecciona un(a) DepuracionDependencia</summary>
        /// <param name="codDepuracionProceso">Código Depuración del Proceso, recibe</param>
        /// <param name="codDependencia">Código Dependencia, recibe</param>
        /// <param name="codEmpleadoResponsable">Código Empleado Responsable, recibe</param>
        public void Seleccionar(string codDepuracionProceso, string codDependencia, decimal codEmpleadoResponsable)
        {
            // Permission S on DepuracionDependencia is demanded only for non-EL callers;
            // SeleccionarSimple skips the check entirely.
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("DepuracionDependencia", "S");
            _bdDepuracionDependencia.Seleccionar(codDepuracionProceso, codDependencia, codEmpleadoResponsable);
            Seleccionar();
        }

        /// <summary>Selecciona un(a) DepuracionDependencia</summary>
        /// <param name="codDepuracionProceso">Código Depuración del Proceso, recibe</param>
        /// <param name="codDependencia">Código Dependencia, recibe</param>
        /// <param name="codEmpleadoResponsable">Código Empleado Responsable, recibe</param>
        public void SeleccionarSimple(string codDepuracionProceso, string codDependencia, decimal codEmpleadoResponsable)
        {
            _bdDepuracionDependencia.SeleccionarSimple(codDepuracionProceso, codDependencia, codEmpleadoResponsable);
            Seleccionar();
        }

        /// <summary>
        /// Copies the single loaded row into the public properties. Zero rows or several rows set
        /// Existe to false and leave the properties holding their earlier values, so callers must
        /// test Existe before reading them.
        /// </summary>
        private void Seleccionar()
        {

            DepuracionPlantaProcesoDs.DepuracionDependenciaDataTable dtDepuracionDependencia = (DepuracionPlantaProcesoDs.DepuracionDependenciaDataTable)_bdDepuracionDependencia.DepuracionDependenciaDataTable;
            if (dtDepuracionDependencia.Rows.Count == 1)
            {
                DepuracionPlantaProcesoDs.DepuracionDependenciaRow drDepuracionDependencia = (DepuracionPlantaProcesoDs.DepuracionDependenciaRow)dtDepuracionDependencia.Rows[0];

                CodDepuracionProceso = drDepuracionDependencia.CodDepuracionProceso;
                CodDependencia = drDepuracionDependencia.CodDependencia;
                CodEmpleadoResponsable = drDepuracionDependencia.CodEmpleadoResponsable;
                CodDepuracionEstado = drDepuracionDependencia.CodDepuracionEstado;

                Existe = true;
            }
            else
                Existe = false;
        }
        /// <summary>Selecciona una lista de DepuracionDependencia por filtros</summary>
        /// <param name="codEmpleadoResponsable">Código Empleado Responsable, recibe</param>
        /// <param name="codDependencia">Código Dependencia, recibe</param>
        /// <param name="codDepuracionProceso">Código Depuración del Proceso, recibe</param>
        /// <param name="codDepuracionEstado">Código Estado de la Depuración, recibe</param>
        /// <returns>Retorna el DataView con la información</returns>
        public DataView CargarFiltroEL(decimal codEmpleadoResponsable, string codDependencia, string codDepuracionProceso, string codDepuracionEstado)
        {
            // Produces the text "2, 3, 4, 6", a list of state codes passed to the BD layer as one
            // string; the trailing 1 goes as a separate decimal argument.
            string lstEstados = String.Format("{0}, {1}, {2}, {3}", (Decimal)2, (Decimal)3, (Decimal)4, (Decimal)6);
            _bdDepuracionDependencia.CargarFiltroEL(codEmpleadoResponsable,
                                                    ClasesGeneralesPrc.TextAString(codDependencia),
                                                    ClasesGeneralesPrc.TextAString(codDepuracionProceso),
                                                    ClasesGeneralesPrc.TextADecimal(codDepuracionEstado),
                                                    lstEstados, (Decimal)1);
            // The view sits over the BD object's filter table, which the call above fills.
            return _bdDepuracionDependencia.DepuracionDependenciaFiltroDataTable.DefaultView;
        }
        ///<summary>Obtiene el comando para cargar el filtro de DepuracionDependencia</summary>
        public IDbCommand CargarFiltro(string codDependencia, string codDepuracionProceso, string fechaCorte, string fechaInicio, string codDepuracionEstado)
        {
            // Uses the same four-state list as CargarFiltroEL. Text filters pass through the
            // ClasesGeneralesPrc conversions, and the command from the BD layer is returned to the
            // caller.
            string lstEstados = String.Format("{0}, {1}, {2}, {3}", (Decimal)2, (Decimal)3, (Decimal)4, (Decimal)6);
            var vReturn = _bdDepuracionDependencia.CargarFiltro(ClasesGeneralesPrc.TextAString(codDependencia),
                ClasesGeneralesPrc.TextAString(codDepuracionProceso), ClasesGeneralesPrc.TextADateTime(fechaCorte),
                ClasesGeneralesPrc.TextADateTime(fechaInicio), ClasesGeneralesPrc.TextADecimal(codDepuracionEstado), lstEstados);

            return vReturn;
        }


        /// <summary> Método para reportar una dependencia </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="codDependencia"></param>
        public void ReportarDependencia(string codDepuracionProceso, string codDependencia, decimal codEmpleadoResponsable)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("DepuracionDependencia", "U");

            // Any employee still in state 1 blocks the report. This check runs before the
            // transaction opens, so nothing has been written when it throws.
            string lstEstados = String.Format("{0}", (decimal)1);
            bool EmpleadosXValidar = _bdDepuracionDependencia.ExisteEmpleadoXEstado(codDepuracionProceso, codDependencia, lstEstados);
            if (EmpleadosXValidar) throw new System.ApplicationException("No se puede reportar la dependencia, existen empleados sin validar");

            using (DepuracionPlantaProcesoPrc depPlantaPrc = new DepuracionPlantaProcesoPrc(Motor, _esHumanoEL, _usuario))
            {
                try
                {
                    // Setting the dependency to state 3 and reporting the parent process share one
                    // transaction. If either throws, both are rolled back when a transaction is
                    // still active, and the original exception is rethrown.
                    Motor.BeginTransaction();
                    _bdDepuracionDependencia.ReportarDependencia(codDepuracionProceso, codDependencia, codEmpleadoResponsable, (decimal)3);
                    depPlantaPrc.ReportarProceso(codDepuracionProceso);
                    Motor.CommitTransaction();
                }
                catch
                {
                    if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                    throw;
                }
            }

        }

        /// <summary> Método para reportar dependencia y empleados con Orden de Ley </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="codDependencia"></param>
        public void ReportarDependenciaEL(string codDepuracionProceso, string codDependencia, decimal codEmpleadoResponsable)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("DepuracionDependencia", "U");

            // Unlike ReportarDependencia, no check for employees in state 1 is made before state 3
            // is written; the same transaction pairing with ReportarProceso applies.
            using (DepuracionPlantaProcesoPrc depPlantaPrc = new DepuracionPlantaProcesoPrc(Motor, _esHumanoEL, _usuario))
            {
                try
                {
                    Motor.BeginTransaction();
                    _bdDepuracionDependencia.ReportarDependenciaEL(codDepuracionProceso, codDependencia, codEmpleadoResponsable, (decimal)3);
                    depPlantaPrc.ReportarProceso(codDepuracionProceso);
                    Motor.CommitTransaction();
                }
                catch
                {
                    if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                    throw;
                }
            }

        }

        /// <summary> Método para reportar como Revisada la dependencia </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="codDependencia"></param>
        public void ReportarRevisionDependencia(string codDepuracionProceso, string codDependencia, decimal codEmpleadoResponsable)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("DepuracionDependencia", "U");

            // Before writing, any employee whose final state is 1 causes a throw. Otherwise the
            // presence of any employee in final state 6 makes 6 the dependency's new state; if
            // there is none, the new state is 4. Example: final states 4 and 6 give 6, and all in
            // 4 give 4.
            string lstEstados = String.Format("{0}", (decimal)1);
            bool EmpleadosXValidar = _bdDepuracionDependencia.ExisteEmpleadoXEstadoFinal(codDepuracionProceso, codDependencia, lstEstados);
            if (EmpleadosXValidar) throw new System.ApplicationException("No se puede reportar como revisada la dependencia, existen empleados sin validar");

            lstEstados = String.Format("{0}", (decimal)6);
            bool EmpleadosEnOrdenLey = _bdDepuracionDependencia.ExisteEmpleadoXEstadoFinal(codDepuracionProceso, codDependencia, lstEstados);

            decimal codEstadoEmpFinal = (decimal)4;
            if (EmpleadosEnOrdenLey) codEstadoEmpFinal = (decimal)6;

            using (DepuracionPlantaProcesoPrc depPlantaPrc = new DepuracionPlantaProcesoPrc(Motor, _esHumanoEL, _usuario))
            {
                try
                {
                    // The state update and ReportarRevisionProceso commit or roll back together.
                    Motor.BeginTransaction();
                    _bdDepuracionDependencia.ActualizarEstado(codDepuracionProceso, codDependencia, codEmpleadoResponsable, codEstadoEmpFinal);
                    depPlantaPrc.ReportarRevisionProceso(codDepuracionProceso);
                    Motor.CommitTransaction();
                }
                catch
                {
                    if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary> método para obtener el código del empleado responsable </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="codDependencia"></param>
        /// <returns></returns>
        public decimal ObtenerCodEmpleadoResponsable(string codDepuracionProceso, string codDependencia)
        {
            decimal vReturn = _bdDepuracionDependencia.ObtenerCodEmpleadoResponsable(codDepuracionProceso, codDependencia);
            return vReturn;
        }
        /// <summary> Método para obtener la información de los empleados con información pendiente de validar </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="codDependencia"></param>
        /// <returns></returns>
        public List<string> CargarListaPendientes(string codDepuracionProceso, string codDependencia)
        {
            // Returns pipe-separated text lines for employees in state 1; with none, it returns an
            // empty list without loading the process.
            List<Decimal> vReturn = _bdDepuracionDependencia.ObtenerEmpleadosXEstado(codDepuracionProceso, codDependencia, (decimal)1);
            List<string> vLista = new List<string>();
            if (vReturn.Count > 0)
            {
                using (DepuracionPlantaProcesoPrc depPlantaPrc = new DepuracionPlantaProcesoPrc(Motor, _esHumanoEL, _usuario))
                {
                    // Loaded once, so every line carries the process start and close dates in the
                    // current culture's short date format.
                    depPlantaPrc.Seleccionar(codDepuracionProceso);
                    using (DepuracionEmpleadoPrc depPrc = new DepuracionEmpleadoPrc(Motor, _esHumanoEL, _usuario))
                    {
                        List<string> LstEncabezado = new List<string>();
                        List<string> LstDatos = new List<string>();
                        string separador = "|";
                        bool BEncabezado = true;
                        foreach (decimal item in vReturn)
                        {
                            List<DepuracionColumna> listColumnas = depPrc.ObtenerColumnasValidar(codDepuracionProceso, codDependencia, item);
                            LstDatos.Clear();
                            // The header is built only while handling the first employee, so its
                            // labels come from that employee's columns; later lines are assumed to
                            // list the same columns in the same order. Example: two pending
                            // employees with columns A and B give three lines, the header ending
                            // in A|B followed by one data line each.
                            if (BEncabezado)
                            {
                                LstEncabezado.Add("Código Proceso"); LstEncabezado.Add("Código Dependencia"); LstEncabezado.Add("Fecha Inicio");
                                LstEncabezado.Add("Fecha Cierre"); LstEncabezado.Add("Código Empleado");
                            }
                            LstDatos.Add(codDepuracionProceso); LstDatos.Add(codDependencia); LstDatos.Add(depPlantaPrc.FechaInicio.ToShortDateString());
                            LstDatos.Add(depPlantaPrc.FechaCierre.ToShortDateString()); LstDatos.Add(item.ToString());
                            foreach (DepuracionColumna columna in listColumnas)
                            {
                                if (BEncabezado) LstEncabezado.Add(columna.Etiqueta);
                                LstDatos.Add(columna.ValorActual);
                            }
                            if (BEncabezado) vLista.Add(string.Join(separador, LstEncabezado));
                            vLista.Add(string.Join(separador, LstDatos));
                            BEncabezado = false;
                        }
                    }
                }
            }
            return vLista;
        }



        /// <summary> Valida que el responsable y la dependencia sean válidos </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="codDependencia"></param>
        /// <param name="codEmpleadoResponsable"></param>
        private void ValidarDatosActualizarResponsable(string codDepuracionProceso, string codDependencia, string codEmpleadoResponsable)
        {
            // Each check runs before its property is set, so a failing check leaves that property
            // and the later ones unchanged. The dependency is validated against the process code,
            // and the employee code is converted only after ValidarEmpleado accepts it.
            using (ClasesGeneralesPrc clases = new ClasesGeneralesPrc(Motor))
            {
                clases.ValidarDepuracionProceso(codDepuracionProceso);
                CodDepuracionProceso = codDepuracionProceso;

                clases.ValidarDependencia(codDependencia, codDepuracionProceso);
                CodDependencia = codDependencia;

                clases.ValidarEmpleado(codEmpleadoResponsable, true);
                CodEmpleadoResponsable = Convert.ToDecimal(codEmpleadoResponsable);
            }
        }
        /// <summary> Actualiza el responsable de la dependencia, si colocar en cascada el empleado es responsable de algún empleado en la dependencia estos también </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="codDependencia"></param>
        /// <param name="codEmpleadoResponsable"></param>
        /// <param name="actualizarEnCascada"></param>
        public int ActualizarResponsable(string codDepuracionProceso, string codDependencia, string codEmpleadoResponsable, bool actualizarEnCascada)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("DepuracionDependencia", "U");
            // Validation stores the codes in the public properties, and the rest of the method
            // reads those properties rather than the string arguments.
            ValidarDatosActualizarResponsable(codDepuracionProceso, codDependencia, codEmpleadoResponsable);
            using (DepuracionPlantaProcesoPrc depPlantaPrc = new DepuracionPlantaProcesoPrc(Motor, _esHumanoEL, _usuario))
            {
                depPlantaPrc.SeleccionarSimple(CodDepuracionProceso);
                // A parent process in state 5 blocks the change; the error message calls such a
                // process closed.
                if (depPlantaPrc.CodDepuracionEstado == (decimal)5)
                    throw new System.ApplicationException("No se puede actualizar el responsable de un proceso de depuracion cerrado");
            }
            // Runs outside any transaction. actualizarEnCascada goes through to the BD layer, and
            // its int result is returned as is.
            int vReturn = _bdDepuracionDependencia.ActualizarResponsable(CodDepuracionProceso, CodDependencia, CodEmpleadoResponsable, actualizarEnCascada);
            return vReturn;
        }

        /// <summary> Método qye retorna la info para monstrar la actualización de empleados </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="codDependencia"></param>
        public List<List<string>> CargarInfoActualizacionEmpleados(string codDepuracionProceso, string codDependencia, Decimal codEmpleado = -1)
        {
            List<List<string>> vLisInfo = new List<List<string>>();
            decimal codTipoProceso;

            // The process type decides which overload fills ActualizacionEmpleadosDataTable: type
            // 1 passes 4, 4 and 8, and any other type passes 4 and 8. codEmpleado defaults to -1
            // when none is given.
            using (DepuracionPlantaProcesoPrc depPlantaPrc = new DepuracionPlantaProcesoPrc(Motor))
            {
                depPlantaPrc.SeleccionarSimple(codDepuracionProceso);
                codTipoProceso = depPlantaPrc.CodTipoProceso;
            }
            if (codTipoProceso == (decimal)1)
                _bdDepuracionDependencia.CargarInfoActualizacionEmpleados(codDepuracionProceso, codDependencia, (decimal)4,
                    (decimal)4, (decimal)8, codEmpleado);
            else
                _bdDepuracionDependencia.CargarInfoActualizacionEmpleados(codDepuracionProceso, codDependencia, (decimal)4,
                    (decimal)8, codEmpleado);
            if (_bdDepuracionDependencia.ActualizacionEmpleadosDataTable.Rows.Count > 0)
            {
                var vEncabezado = new List<String>();
                var vItem = new List<String>();
                decimal vCodEmpleadoAnt;
                vCodEmpleadoAnt = default(decimal);
                var vEsPrimero = true;
                // Rows come one per employee and column. Consecutive rows with the same
                // CodEmpleado become one list: process, dependency, employee, then each
                // ValorReportado. One employee's rows must be adjacent, or that employee yields
                // several lists.
                foreach (DataRow drActualizacion in _bdDepuracionDependencia.ActualizacionEmpleadosDataTable.Rows)
                {
                    // Example: rows (10,A,x), (10,B,y), (11,A,z) and (11,B,w) give three lists:
                    // [CODDEPURACIONPROCESO, CODDEPENDENCIA, CODEMPLEADO, A, B], then [p, d, 10,
                    // x, y], then [p, d, 11, z, w].
                    if (vCodEmpleadoAnt != (decimal)drActualizacion["CodEmpleado"])
                    {
                        // A finished item is flushed when the employee changes. The header goes in
                        // just before the first item, and vEsPrimero then stays false, so later
                        // employees add no header columns.
                        if (vItem.Count > 0)
                        {
                            if (vEsPrimero) vLisInfo.Add(vEncabezado);
                            vLisInfo.Add(vItem);
                            vEsPrimero = false;
                        }
                        vItem = new List<String>();
                        vCodEmpleadoAnt = (decimal)drActualizacion["CodEmpleado"];
                        if (vEsPrimero)
                        {
                            vEncabezado.Add("CODDEPURACIONPROCESO");
                            vEncabezado.Add("CODDEPENDENCIA");
                            vEncabezado.Add("CODEMPLEADO");
                        }
                        vItem.Add(drActualizacion["CodDepuracionProceso"].ToString());
                        vItem.Add(drActualizacion["CodDependencia"].ToString());
                        vItem.Add(vCodEmpleadoAnt.ToString());
                    }
                    // Header column names are the Columna values upper-cased with the invariant
                    // culture, taken from the first employee's rows only.
                    if (vEsPrimero) vEncabezado.Add(drActualizacion["Columna"].ToString().ToUpperInvariant());
                    vItem.Add(drActualizacion["ValorReportado"].ToString());
                }
                // The last employee's item is never flushed inside the loop, so it is added here.
                // With a single employee, the header is added here as well.
                if (vItem.Count > 0)
                {
                    if (vEsPrimero) vLisInfo.Add(vEncabezado);
                    vLisInfo.Add(vItem);
                }
            }
            return vLisInfo;
        }

        /// <summary> Método qye retorna la info para monstrar la actualización de la bolsa de informacion del empleado </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="codDependencia"></param>
        /// <param name="codEmpleado"></param>
        public List<List<string>> CargarInfoActualizacionFamiliar(string codDepuracionProceso, string codDependencia = "", Decimal codEmpleado = -1)
        {
            List<List<string>> vLisInfo = new List<List<string>>();
            // codDependencia defaults to an empty string and codEmpleado to -1 when they are not
            // given; state codes 4 and 8 are fixed here.
            _bdDepuracionDependencia.CargarInfoActualizacionFamiliares(codDepuracionProceso, (decimal)4, (decimal)8, codDependencia, codEmpleado);
            if (_bdDepuracionDependencia.ActualizacionFamiliaresDataTable.Rows.Count > 0)
            {
                var vEncabezado = new List<String>();
                var vItem = new List<String>();
                var vClaveAnt = string.Empty;
                var vEsPrimero = true;
                foreach (DataRow drActualizacion in _bdDepuracionDependencia.ActualizacionFamiliaresDataTable.Rows)
                {
                    // Groups by employee and consecutive together, compared as the text
                    // "CodEmpleado-Consecutivo", so one employee can yield several family items.
                    if (vClaveAnt != drActualizacion["CodEmpleado"].ToString() + "-" + drActualizacion["Consecutivo"].ToString())
                    {
                        if (vItem.Count > 0)
                        {
                            if (vEsPrimero) vLisInfo.Add(vEncabezado);
                            vLisInfo.Add(vItem);
                            vEsPrimero = false;
                        }
                        vItem = new List<String>();
                        vClaveAnt = drActualizacion["CodEmpleado"].ToString() + "-" + drActualizacion["Consecutivo"].ToString();
                        if (vEsPrimero)
                        {
                            vEncabezado.Add("TIPOOPERACION");
                            vEncabezado.Add("CODDEPURACIONPROCESO");
                            vEncabezado.Add("CODEMPLEADO");
                            vEncabezado.Add("CONSECUTIVO");
                            vEncabezado.Add("CONSECUTIVOREF");
                        }
                        // An empty ConsecutivoRef marks the item as an insert, "I"; any value
                        // marks it as an update, "U". A database null converts to an empty string
                        // here.
                        vItem.Add(string.IsNullOrEmpty(drActualizacion["ConsecutivoRef"].ToString()) ? "I" : "U");
                        vItem.Add(drActualizacion["CodDepuracionProceso"].ToString());
                        vItem.Add(drActualizacion["CodEmpleado"].ToString());
                        vItem.Add(drActualizacion["Consecutivo"].ToString());
                        vItem.Add(drActualizacion["ConsecutivoRef"].ToString());
                    }
                    // Header and item-building follow the same flush rules as
                    // CargarInfoActualizacionEmpleados, with five fixed columns before the
                    // reported values.
                    if (vEsPrimero) vEncabezado.Add(drActualizacion["Columna"].ToString().ToUpperInvariant());
                    vItem.Add(drActualizacion["ValorReportado"].ToString());
                }
                if (vItem.Count > 0)
                {
                    if (vEsPrimero) vLisInfo.Add(vEncabezado);
                    vLisInfo.Add(vItem);
                }
            }
            return vLisInfo;
        }

        /// <summary> Método qye retorna la info para monstrar los empleados de una dependencia de acuerdo al filtro indicado </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="CodEmpleado"></param>
        /// <param name="DepuracionEstado"></param>
        /// <param name="codDependencia"></param>
        /// <param name="CodDependencia"></param>
        /// <param name="codEstadoEmpFinal"></param>
        public List<List<string>> CargarInfoFiltroDepuracion(string codDepuracionProceso, object CodEmpleado, object DepuracionEstado, string codDependencia, string CodDependencia, string codEstadoEmpFinal)
        {
            List<List<string>> vLisInfo = new List<List<string>>();
            // Both codDependencia and CodDependencia pass to the BD filter as given, and the rows
            // land in DepuracionEmpleadoFiltroDataTable.
            _bdDepuracionEmpleado.CargarFiltroELEmp(codDepuracionProceso, codDependencia, CodEmpleado, DepuracionEstado, CodDependencia, codEstadoEmpFinal);
            if (_bdDepuracionEmpleado.DepuracionEmpleadoFiltroDataTable.Rows.Count > 0)
            {
                var vEncabezado = new List<String>();
                var vItem = new List<String>();
                var codEmpleadoAnt = string.Empty;
                var vEsPrimero = true;
                foreach (DataRow drDepuracionEmpleado in _bdDepuracionEmpleado.DepuracionEmpleadoFiltroDataTable.Rows)
                {
                    // One item per run of rows with the same CodEmpleado. Unlike the update lists,
                    // later rows of the same employee add nothing, and the header is a fixed six
                    // columns.
                    if (codEmpleadoAnt != (drDepuracionEmpleado["CodEmpleado"].ToString() ?? ""))
                    {
                        if (vItem.Count > 0)
                        {
                            if (vEsPrimero) vLisInfo.Add(vEncabezado);
                            vLisInfo.Add(vItem);
                            vEsPrimero = false;
                        }
                        vItem = new List<String>();
                        codEmpleadoAnt = drDepuracionEmpleado["CodEmpleado"].ToString() ?? "";
                        if (vEsPrimero)
                        {
                            vEncabezado.Add("CODDEPURACIONPROCESO");
                            vEncabezado.Add("CODDEPENDENCIA");
                            vEncabezado.Add("CODEMPLEADO");
                            vEncabezado.Add("DEPURACIONESTADO");
                            vEncabezado.Add("NOMBRE");
                            vEncabezado.Add("DEPENDENCIA");
                        }
                        vItem.Add(drDepuracionEmpleado["CODDEPURACIONPROCESO"].ToString());
                        vItem.Add(drDepuracionEmpleado["CODDEPENDENCIA"].ToString());
                        vItem.Add(drDepuracionEmpleado["CODEMPLEADO"].ToString());
                        vItem.Add(drDepuracionEmpleado["DEPURACIONESTADOEMP"].ToString());
                        // The name is NOMBRE1, NOMBRE2, APELLIDO1 and APELLIDO2 joined with
                        // spaces, in that order.
                        vItem.Add(drDepuracionEmpleado["NOMBRE1"].ToString() + " " + (drDepuracionEmpleado["NOMBRE2"].ToString() == null ? "" : drDepuracionEmpleado["NOMBRE2"].ToString()) + (drDepuracionEmpleado["NOMBRE2"].ToString() == null ? "" : " ") +
                                                                          drDepuracionEmpleado["APELLIDO1"].ToString() + " " + (drDepuracionEmpleado["APELLIDO2"].ToString() == null ? "" : drDepuracionEmpleado["APELLIDO2"].ToString()));
                        vItem.Add(drDepuracionEmpleado["DEPENDENCIA"].ToString());
                    }
                }
                // Adds the last employee's item, and the header when only one employee was found.
                if (vItem.Count > 0)
                {
                    if (vEsPrimero) vLisInfo.Add(vEncabezado);
                    vLisInfo.Add(vItem);
                }
            }
            return vLisInfo;
        }

        /// <summary>
        /// Throws ApplicationException carrying the schedule's own message when the schedule for
        /// the Depuracion novelty type returns false from ObtenerEstado; otherwise it does nothing.
        /// </summary>
        public void ValidarCronograma()
        {
            using (EVROLIN.HG.BD.UtilHGBD bd = new EVROLIN.HG.BD.UtilHGBD(Motor))
            {
                EVROLIN.HG.BD.EstadoCronograma estadoCronograma = bd.CronogramaNovedad(EVROLIN.HG.BD.enumNovedadTipo.Depuracion);
                if (!estadoCronograma.ObtenerEstado())
                    throw new System.ApplicationException(estadoCronograma.ObtenerMensaje().ToString());
            }
        }
        #endregion
    }
}
