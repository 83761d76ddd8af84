/*
 * Business-process layer for wellness plans: most public methods open a PlanBienestarBD or
 * PresupuestoBD data object over the shared Motor, hand one query or command to it, and let a
 * using block dispose it afterwards. Seleccionar and SeleccionarPresupuesto copy one returned row
 * into this instance's properties and set Existe or ExistePresupuesto, so callers should read
 * those flags before trusting the other properties. The Cargar* methods store a DataView of the
 * result table in Empleados, Presupuesto, PresupuestoSeccional, Archivos or Metas. Inserts that
 * create their own key draw it from a named Motor sequence, and the employee and goal inserts
 * first reject duplicates.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.BS.BD;

using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using static EvbeLio.BS.BD.PlanBienestarDs;
using static EvbeLio.BS.BD.PresupuestoDs;

namespace EvbeLio.BS.Proceso
{
    /// <summary>
    /// Results of Seleccionar, SeleccionarPresupuesto and the Cargar* methods stay in the
    /// properties below until a later call overwrites them, so one instance carries state between
    /// calls.
    /// </summary>
    public class PlanBienestarPrc
    {
        /// <summary>
        /// Database engine handed to every data object created here; this class never disposes it.
        /// </summary>
        private Motor motor;

        private ClasesGeneralesPrc prcClasesGenerales;

        public DataView Filtro { get; set; }

        public DataView Empleados { get; set; }

        public DataView Presupuesto { get; set; }

        public DataView PresupuestoSeccional { get; set; }

        public DataView Archivos { get; set; }

        public DataView Metas { get; set; }

        /// <summary>
        /// True only when the last Seleccionar found exactly one row; when false, the plan
        /// properties still hold whatever an earlier call left in them.
        /// </summary>
        public bool Existe { get; set; }

        /// <summary>
        /// Set by SeleccionarPresupuesto: true when at least one budget row came back.
        /// </summary>
        public bool ExistePresupuesto { get; set; }

        public Decimal CodPlanBienestar { get; set; }

        public String Descripcion { get; set; }

        public DateTime FechaInicio { get; set; }

        public DateTime FechaFin { get; set; }

        public String Estado { get; set; }

        public int Avance { get; set; }

        public Decimal CodPresupuesto { get; set; }

        public Decimal CodActoAdministrativo { get; set; }

        public String NumeroAprobacion { get; set; }

        public DateTime Fecha { get; set; }

        public double RecursosAsignados { get; set; }

        public double Acumulado { get; set; }

        public double CodNivel { get; set; }

        public PlanBienestarPrc(Motor motor)
        {
            this.motor = motor;
        }

        /// <summary>
        /// Loads one plan by key. Zero rows and two or more rows both give Existe = false; for
        /// example a key matching two rows leaves Descripcion, fechas, Estado, Avance and CodNivel
        /// untouched.
        /// </summary>
        public void Seleccionar(Decimal codPlanBienestar)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                bdPlanBienestar.Seleccionar(codPlanBienestar);
                // The data object exposes its result as a generic DataSource, so it is cast to the
                // typed plan table to read named columns.
                PLANBIENESTARG_TBSDataTable dtPlanBienestar = (PLANBIENESTARG_TBSDataTable)bdPlanBienestar.DataSource;
                if (dtPlanBienestar.Rows.Count == 1)
                {
                    PLANBIENESTARG_TBSRow row = (PLANBIENESTARG_TBSRow)dtPlanBienestar.Rows[0];
                    this.CodPlanBienestar = row.CodPlanBienestar;
                    this.Descripcion = row.Descripcion;
                    this.FechaInicio = row.FechaInicio;
                    this.FechaFin = row.FechaFin;
                    this.Estado = row.Estado;
                    this.Avance = row.Avance;
                    this.CodNivel = row.CodNivel;
                    this.Existe = true;
                }
                else
                    this.Existe = false;
            }
        }


        /// <summary>
        /// CodNivel defaults to 1 when omitted. The data call receives the level before the
        /// seccional type, the reverse of this method's parameter order.
        /// </summary>
        public void SeleccionarPresupuesto(Decimal codPlanBienestar, decimal TipoSeccional, decimal CodNivel = 1)
        {
            using (PresupuestoBD dvBDirector = new PresupuestoBD(this.motor))
            {
                dvBDirector.SeleccionarPresupuesto(codPlanBienestar, CodNivel, TipoSeccional);
                PlanBienestarPreG_TBSDataTable dtPresupuesto = (PlanBienestarPreG_TBSDataTable)dvBDirector.DataSource;
                // With several rows only the first is used; for example three budget rows yield
                // the values of row 0 and ExistePresupuesto = true.
                if (dtPresupuesto.Rows.Count >= 1)
                {
                    PlanBienestarPreG_TBSRow row = (PlanBienestarPreG_TBSRow)dtPresupuesto.Rows[0];
                    this.CodPresupuesto = row.CodPresupuesto;
                    this.CodActoAdministrativo = row.CodActoAdministrativo;
                    this.NumeroAprobacion = row.NumeroAprobacion;
                    this.Fecha = row.Fecha;
                    this.RecursosAsignados = row.RecursosAsignados;
                    this.Acumulado = row.Acumulado;
                    this.ExistePresupuesto = true;
                }
                else
                    this.ExistePresupuesto = false;
            }
        }


        /// <summary>
        /// Returns the integer produced by the budget data object's level-assignment check for this
        /// plan and budget type; the meaning of the value is defined there.
        /// </summary>
        public int ValidarAsignacionNiveles(Decimal codPlanBienestar, Decimal TipoPresupuesto)
        {
            using (PresupuestoBD dvBDirector = new PresupuestoBD(this.motor))
            {
               return dvBDirector.ControlAsinacionNiveles(codPlanBienestar, TipoPresupuesto);
            }
        }

        /// <summary>
        /// Returns the filter command built by the data object for the caller to run, passing the
        /// key string on as given.
        /// </summary>
        public IDbCommand CargarFiltro(string codPlanBienestar)
        {
            PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor);
            object tmp1 = DBNull.Value;
            // A non-empty value that is not a valid decimal makes Decimal.Parse throw
            // FormatException before any command is built; null or empty skips the parse.
            if (!String.IsNullOrEmpty(codPlanBienestar))
                tmp1 = Decimal.Parse(codPlanBienestar);
            return bdPlanBienestar.CargarFiltro(codPlanBienestar);
        }

        /// <summary>
        /// Applies the same parse on non-empty input as CargarFiltro, then makes the same data call
        /// with the raw string.
        /// </summary>
        public IDbCommand CargarFiltroNivel(string codPlanBienestar)
        {
            PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor);
            object tmp1 = DBNull.Value;
            object tmp2 = DBNull.Value;

            if (!String.IsNullOrEmpty(codPlanBienestar))
                tmp1 = Decimal.Parse(codPlanBienestar);
            return bdPlanBienestar.CargarFiltro(codPlanBienestar);
        }

        /// <summary>
        /// Creates a plan and returns its key. The key is read from the PLANBIENESTAR_TBS sequence
        /// before the insert, turned into a Decimal through ToString and Decimal.Parse, and the
        /// same value is both inserted and returned so callers can use it for follow-up inserts.
        /// </summary>
        public Decimal Insertar(String descripcion, DateTime fechaIni, DateTime fechaFin, String estado, String avance)
        {
            using (PlanBienestarBD dsPlanBienestar = new PlanBienestarBD(this.motor))
            {
                Decimal tmp1 = Decimal.Parse(motor.ValorSecuencia("PLANBIENESTAR_TBS").ToString());
                dsPlanBienestar.Insertar(tmp1, descripcion, fechaIni, fechaFin, estado, avance);
                return tmp1;
            }
        }

        /// <summary>
        /// Overwrites the plan's fields by key; avance travels as text, as in Insertar.
        /// </summary>
        public void Actualizar(Decimal codPlanBienestar, String descripcion, DateTime fechaIni, DateTime fechaFin, String estado, String avance)
        {
            using (PlanBienestarBD dvPlanBienestar = new PlanBienestarBD(this.motor))
            {
                dvPlanBienestar.Actualizar(codPlanBienestar, descripcion, fechaIni, fechaFin, estado, avance);
            }
        }

        /// <summary>
        /// Deletes the plan row by key through the data object's Borrar.
        /// </summary>
        public void Eliminar(Decimal codPlanBienestar)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                bdPlanBienestar.Borrar(codPlanBienestar);
            }
        }

        /// <summary>
        /// Replaces Presupuesto with a view over the budget rows for the plan, seccional type and
        /// level.
        /// </summary>
        public void CargarPresupuesto(decimal codPlanBienestar, decimal TipoSeccional, decimal codNivel)
        {
            using (PlanBienestarBD dvBDirector = new PlanBienestarBD(this.motor))
            {
                dvBDirector.CargarPresupuesto(codPlanBienestar, TipoSeccional, codNivel);
                this.Presupuesto = dvBDirector.DataSourcePresupuesto.DefaultView;
            }
        }

        /// <summary>
        /// Replaces PresupuestoSeccional with a view over the plan's seccional budget rows; only
        /// the plan key filters them.
        /// </summary>
        public void CargarPresupuestoSeccional(decimal codPlanBienestar)
        {
            using (PlanBienestarBD dvBDirector = new PlanBienestarBD(this.motor))
            {
                dvBDirector.CargarPresupuestoSeccional(codPlanBienestar);
                this.PresupuestoSeccional = dvBDirector.DataSourcePresupuestoSeccional.DefaultView;
            }
        }

        /// <summary>
        /// Each budget row gets a fresh key from the PLANBIENESTARPRE_TBS sequence; the key is not
        /// returned to the caller.
        /// </summary>
        public void InsertarPresupuesto(Decimal codPlanBienestar, Decimal codTipoDocumento, String numeroAprobacion, DateTime fecha, double recursosAsignados, double acumulado, Decimal codNivel, double RecursosAsignar)
        {
            using (PlanBienestarBD dsPlanBienestar = new PlanBienestarBD(this.motor))
            {
                decimal tmp2 = decimal.Parse(this.motor.ValorSecuencia("PLANBIENESTARPRE_TBS").ToString());
                dsPlanBienestar.InsertarPresupuesto(tmp2, codPlanBienestar, codTipoDocumento, numeroAprobacion, fecha, recursosAsignados, acumulado, codNivel, RecursosAsignar);
            }
        }

        /// <summary>
        /// Uses the same PLANBIENESTARPRE_TBS sequence as InsertarPresupuesto, so keys of both
        /// kinds of budget row come from one series.
        /// </summary>
        public void InsertarPresupuestoSeccional(Decimal codPlanBienestar, Decimal codTipoDocumento, String numeroAprobacion, DateTime fecha, double recursosAsignados, double acumulado, Decimal codNivel, double RecursosAsignar)
        {
            using (PlanBienestarBD dsPlanBienestar = new PlanBienestarBD(this.motor))
            {
                decimal tmp2 = decimal.Parse(this.motor.ValorSecuencia("PLANBIENESTARPRE_TBS").ToString());
                dsPlanBienestar.InsertarPresupuestoSeccional(tmp2, codPlanBienestar, codTipoDocumento, numeroAprobacion, fecha, recursosAsignados, acumulado, codNivel, RecursosAsignar);
            }
        }

        /// <summary>
        /// Updates a budget row by its key; no level or RecursosAsignar value is sent here, unlike
        /// the inserts.
        /// </summary>
        public void ActualizarPresupuesto(Decimal codPresupuesto, Decimal codPlanBienestar, Decimal codTipoDocumento, String numeroAprobacion, DateTime fecha, double recursosAsignados, double acumulado)
        {
            using (PlanBienestarBD dvPlanBienestar = new PlanBienestarBD(this.motor))
            {
                dvPlanBienestar.ActualizarPresupuesto(codPresupuesto, codPlanBienestar, codTipoDocumento, numeroAprobacion, fecha, recursosAsignados, acumulado);
            }
        }

        /// <summary>
        /// Deletes a budget identified by its own key together with the plan key.
        /// </summary>
        public void BorrarPresupuesto(Decimal codPresupuesto, Decimal codPlanBienestar)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                bdPlanBienestar.BorrarPresupuesto(codPresupuesto, codPlanBienestar);
            }
        }

        /// <summary>
        /// Unlike the budget and goal inserts, the file key comes from the caller instead of a
        /// sequence.
        /// </summary>
        public void InsertarArchivo(Decimal codArchivo, Decimal codPlanBienestar, Decimal codSoporte, String NombreArchivo, Decimal tipoPresupuesto, Decimal codNivel)
        {


            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                bdPlanBienestar.InsertarArchivo(codArchivo, codPlanBienestar, codSoporte, NombreArchivo, tipoPresupuesto, codNivel);
            }

        }


        /// <summary>
        /// Removes a file record by its key alone.
        /// </summary>
        public void BorrarArchivo(Decimal codArchivo)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                bdPlanBienestar.BorrarArchivo(codArchivo);
            }
        }

        /// <summary>
        /// Replaces Archivos with a view over the plan's files for the given budget type and level.
        /// </summary>
        public void CargarArchivos(Decimal codPlanBienestar, decimal tipoPresupuesto, decimal codNivel)
        {
            using (PlanBienestarBD dvBDirector = new PlanBienestarBD(this.motor))
            {
                dvBDirector.CargarArchivo(codPlanBienestar, tipoPresupuesto, codNivel);
                this.Archivos = dvBDirector.DataSourceArchivos.DefaultView;
            }
        }



        /// <summary>
        /// Replaces Empleados with a view over the employees linked to the plan for the seccional
        /// type and level.
        /// </summary>
        public void CargarEmpleados(decimal codPlanBienestar, decimal tipoSeccional, decimal codNivel)
        {
            using (PlanBienestarBD dvBDirector = new PlanBienestarBD(this.motor))
            {
                dvBDirector.CargarEmpleados(codPlanBienestar, tipoSeccional, codNivel);
                this.Empleados = dvBDirector.DataSourceEmpleados.DefaultView;
            }
        }

        /// <summary>
        /// If the employee is already linked to the plan for the same seccional type and level, an
        /// ApplicationException is thrown and nothing is inserted.
        /// </summary>
        public void InsertarEmpleado(Decimal codEmpleado, Decimal codPlanBienestar, decimal tipoSeccional, decimal codNivel)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                if (bdPlanBienestar.ExisteEmpleado(codEmpleado, codPlanBienestar, tipoSeccional, codNivel))
                    throw new ApplicationException("Ya fue asociado el empleado al plan de bienestar");

                bdPlanBienestar.InsertarEmpleado(codEmpleado, codPlanBienestar, tipoSeccional, codNivel);
           
            }


          
        }

        /// <summary>
        /// Removal is keyed by the same four values used when the link was inserted.
        /// </summary>
        public void BorrarEmpleado(Decimal codEmpleado, Decimal codPlanBienestar, decimal tipoSeccional, decimal codNivel)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                bdPlanBienestar.BorrarEmpleado(codEmpleado, codPlanBienestar, tipoSeccional, codNivel);              
            }
        }

        /// <summary>
        /// Replaces Metas with a view over the plan's goals for the seccional type and level.
        /// </summary>
        public void CargarMetas(decimal codPlanBienestar, decimal tipoSeccional, decimal codNivel)
        {
            using (PlanBienestarBD dvBDirector = new PlanBienestarBD(this.motor))
            {
                dvBDirector.CargarMetas(codPlanBienestar, tipoSeccional, codNivel);
                this.Metas = dvBDirector.DataSourceMetas.DefaultView;
            }
        }

        /// <summary>
        /// Same duplicate check as InsertarEmpleado, matched on the goal text; the
        /// PLANBIENESTARMETA_TBS sequence is read only after the check passes, so a rejected goal
        /// consumes no sequence value.
        /// </summary>
        public void InsertarMeta(decimal codPlanBienestar, String meta, decimal tipoSeccional, decimal codNivel)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                if (bdPlanBienestar.ExisteMeta(codPlanBienestar, meta, tipoSeccional, codNivel))
                    throw new ApplicationException("Ya fue asociada la meta al plan de plan de bienestar");

                //SE INSERTAN LOS DATOS DE LA META PROGRAMADA 
                decimal tmp2 = decimal.Parse(this.motor.ValorSecuencia("PLANBIENESTARMETA_TBS").ToString());
                bdPlanBienestar.InsertarMeta(tmp2, codPlanBienestar, meta, tipoSeccional, codNivel);
            }
        }

        /// <summary>
        /// Deletes a goal by its key, the plan key (named codPlanSegSalTrabajo here) and the level.
        /// </summary>
        public void BorrarMeta(decimal codMeta, Decimal codPlanSegSalTrabajo, decimal codNivel)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                bdPlanBienestar.BorrarMeta(codMeta, codPlanSegSalTrabajo, codNivel);
            }
        }

        /// <summary>
        /// Resolves a plan key given as text to the plan's text. Null or empty returns String.Empty
        /// without querying; non-numeric text and an unknown key each throw ApplicationException,
        /// for example "12" matching no plan throws "El plan de bienestar no existe".
        /// </summary>
        public String ObtenerPlanBienestar(String codPlanBienestar)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                if (String.IsNullOrEmpty(codPlanBienestar))
                    return String.Empty;
                if (!Validar.EsNumero(codPlanBienestar))
                    throw new ApplicationException("El código del plan de bienestar no es válido");
                String planBienestar = bdPlanBienestar.ObtenerPlanBienestar(decimal.Parse(codPlanBienestar));
                if (String.IsNullOrEmpty(planBienestar))
                    throw new ApplicationException("El plan de bienestar no existe");
                return planBienestar;
            }
        }

        /// <summary>
        /// Unlike ObtenerPlanBienestar, empty input is not let through: both keys must pass
        /// Validar.EsNumero. Both lookups run before either result is checked, so a missing plan is
        /// reported ahead of missing resources.
        /// </summary>
        public String ObtenerPlanBienestarNivel(String codPlanBienestar,String codNivel)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
               
                if (!Validar.EsNumero(codPlanBienestar))
                    throw new ApplicationException("El código del plan de bienestar no es válido");
                if (!Validar.EsNumero(codNivel))
                    throw new ApplicationException("El código del nivel no es válido");
                String planBienestar = bdPlanBienestar.ObtenerPlanBienestar(decimal.Parse(codPlanBienestar));
                double RecursosPlanNivel = bdPlanBienestar.ValidarRecursosPlanBienestarNivel(decimal.Parse(codPlanBienestar), decimal.Parse(codNivel));

                if (String.IsNullOrEmpty(planBienestar))
                    throw new ApplicationException("El plan de bienestar no existe");
                // Zero or negative level resources reject an existing plan; for example a level
                // total of 0 throws "El Nivel no cuenta con recursos asignados.".
                if (RecursosPlanNivel <= 0)
                    throw new ApplicationException("El Nivel no cuenta con recursos asignados.");

                return planBienestar;
              
                
            }
        }

        /// <summary>
        /// Passes the plan key through as text and returns the data object's text result.
        /// </summary>
        public String ObtenerAvance(String CodiPlanBienestar)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.ObtenerAvance(CodiPlanBienestar);
            }
        }

        /// <summary>
        /// CodEmpresa defaults to an empty string and is handed on unchanged.
        /// </summary>
        public String ObtenerAcumulado(Decimal CodiPlanBienestar, String CodEmpresa = "")
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.ObtenerAcumulado(CodiPlanBienestar, CodEmpresa);
            }
        }

        /// <summary>
        /// The dates are typed as object and forwarded without conversion; the returned text comes
        /// from the data object.
        /// </summary>
        public String ValidarFechasPlan(object FechaIni, object FechaFin)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.ValidarFechasPlan(FechaIni, FechaFin);
            }
        }

        /// <summary>
        /// Same date check as ValidarFechasPlan, with the plan key also passed to the data object.
        /// </summary>
        public String ValidarFechasPlanEdicion(object FechaIni, object FechaFin,Decimal CodPlanBienestar)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.ValidarFechasPlanEdicion(FechaIni, FechaFin, CodPlanBienestar);
            }
        }

        /// <summary>
        /// Returns the data object's ObtenerAcumulado result for the plan and company code.
        /// </summary>
        public String ObtenerAsignadosSeccional(Decimal CodiPlanBienestar, String CodEmpresa = "")
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.ObtenerAcumulado(CodiPlanBienestar, CodEmpresa);
            }
        }

        /// <summary>
        /// Takes the plan key as text and returns the data object's nationwide progress text.
        /// </summary>
        public String ObtenerAvanceNacional(String CodiPlanBienestar)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.ObtenerAvanceNacional(CodiPlanBienestar);
            }
        }

        /// <summary>
        /// Returns the data object's nationwide accumulated text for the plan key.
        /// </summary>
        public String ObtenerAcumuladoNacional(Decimal CodiPlanBienestar)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.ObtenerAcumuladoNacional(CodiPlanBienestar);
            }
        }

        /// <summary>
        /// Returns the text produced by the data object's ActualizarValorAcumulado for plan, level
        /// and budget type.
        /// </summary>
        public String ActualizarValorAcumulado(Decimal CodPlanBienestar,Decimal CodNivel,Decimal CodTipoPresupuesto )
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.ActualizarValorAcumulado(CodPlanBienestar, CodNivel, CodTipoPresupuesto);
            }
        }

        /// <summary>
        /// Forwards to the data object's ExistePresupuesto; it neither reads nor sets the
        /// ExistePresupuesto property.
        /// </summary>
        public bool ExistePresupuestoSeccional(Decimal CodPlanBienestar, decimal codNivel,decimal codTipoPresupuesto)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.ExistePresupuesto(CodPlanBienestar, codNivel,codTipoPresupuesto);
            }
        }

        /// <summary>
        /// This and the following Existe* and EventosImplementados methods each answer one yes/no
        /// question about the plan directly from the data object and keep no state.
        /// </summary>
        public bool ExisteActividad(Decimal CodPlanBienestar)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.ExisteActividad(CodPlanBienestar);
            }
        }

        public bool ExisteCursoCapacitacion(Decimal CodPlanBienestar)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.ExisteCursoCapacitacion(CodPlanBienestar);
            }
        }

        public bool ExisteIncentivo(Decimal CodPlanBienestar)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.ExisteIncentivo(CodPlanBienestar);
            }
        }

        public bool ExistePrograma(Decimal CodPlanBienestar)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.ExistePrograma(CodPlanBienestar);
            }
        }

        public bool ExisteSubPrograma(Decimal CodPlanBienestar)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.ExisteSubPrograma(CodPlanBienestar);
            }
        }

        public bool EventosImplementados(Decimal CodPlanBienestar)
        {
            using (PlanBienestarBD bdPlanBienestar = new PlanBienestarBD(this.motor))
            {
                return bdPlanBienestar.EventosImplementados(CodPlanBienestar);
            }
        }
    }
}
