/*
 * Provides the data-access base over a Motor, which supplies connections, commands, parameters and
 * SQL dialect fragments. BaseBD holds the Motor that every subclass uses. It builds filter text
 * from a model's set properties by reflection, and it computes the next sequence number from a
 * context set. Buscar loads a Codigo/Descripcion list into a read-only DataView; Inicio must run
 * before FiltroInicial, and FiltroInicial before Filtrar. BuscarDescripcion reads one description
 * column by code, configured through its constructors or Configurar, and the small subclasses at
 * the end only fix the table, key column, description column and optional extra condition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.HG.Modelo;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Objeto base de la capa de acceso a datos
    /// </summary>
    /// <since>07/12/2013</since>
    public abstract class BaseBD : IDisposable
    {
        /// <summary>
        /// Shared with all subclasses: every query below gets its connections, commands, parameters
        /// and dialect fragments from it. Dispose sets it to null, so any later call that reaches
        /// Motor throws NullReferenceException.
        /// </summary>
        public Motor Motor;

        /// <summary>
        /// A fixed cap of 200 available to subclasses; nothing in this file reads it.
        /// </summary>
        protected int HG_LIMITEREGISTROSFILTRO
        {
            get
            {
                return 200;
            }
        }

        /// <summary>
        /// Set by Dispose(bool) so the body inside its check runs only on the first call.
        /// </summary>
        private bool bIsDisposed = false;

        public BaseBD(Motor MotorBD)
        {
            Motor = MotorBD;
        }

        /// <summary>
        /// Método de liberación de recursos
        /// </summary>
        /// <since>07/12/2013</since>
        public void Dispose()
        {
            // Passing true lets overrides release their managed objects; SuppressFinalize then
            // keeps the finalizer from running Dispose(false) a second time.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Método virtual de limpieza de recursos
        /// </summary>
        /// <since>07/12/2013</since>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.bIsDisposed)
            {
                if (disposing) { }
            }
            // Motor is cleared on every call, whatever the disposed flag says.
            Motor = null;
            bIsDisposed = true;
        }

        /// <summary>
        /// Destructor de la clase, libera recursos no utilizados.
        /// </summary>
        /// <since>07/12/2013</since>
        ~BaseBD()
        {
            // Passes false so overrides skip other managed objects, which the garbage collector
            // may already have finalized.
            this.Dispose(false);
        }

        /// <summary>
        /// Genera un comando que incluye la consulta de filtrado dinámicamente según las propiedades del objeto
        /// </summary>
        /// <since>20/07/2017</since>
        public IDbCommand ObtenerFiltro(object Modelo, string Condicion = null)
        {
            // A null model produces no command at all, so callers must check for null.
            if (Modelo == null)
                return null;

            IDbCommand cm;

            using (cm = Motor.CrearCommand())
            {
                Type d = Modelo.GetType();
                // Every public instance property of the runtime type is visited, inherited ones
                // included, and its name serves as both the column name and the parameter name.
                List<PropertyInfo> properties = new List<PropertyInfo>(d.GetProperties());

                foreach (PropertyInfo p in properties)
                {
                    string Campo = p.Name;
                    object Valor = p.GetValue(Modelo, null);

                    // A nullable property with no value boxes to null, so unset fields add no
                    // clause.
                    if (Valor == null)
                        continue;

                    #region String
                    // Only string, decimal and DateTime values match a branch; properties of other
                    // types such as int or bool never add a clause.
                    if (Valor.GetType() == typeof(string))
                    {
                        if (Valor != null && !string.IsNullOrWhiteSpace(Valor.ToString()))
                        {
                            // Blank or whitespace strings are skipped. DESCRIPCION, OBSERVACION
                            // and DESC, compared case-insensitively, get a substring match:
                            // Descripcion = "abc" yields Descripcion LIKE '%', the dialect's
                            // concat operator, the parameter placeholder, the operator again and
                            // '%'. All other strings use equality.
                            if ((string.Compare(Campo, "DESCRIPCION", true) == 0 || string.Compare(Campo, "OBSERVACION", true) == 0) || string.Compare(Campo, "DESC", true) == 0)
                                cm.CommandText += Campo + " LIKE '%' " + Motor.Sql.Concat() + " " + Motor.CrearParam(cm, Campo, Valor.ToString()) + " " + Motor.Sql.Concat() + " '%'";
                            else
                                cm.CommandText += Campo + " = " + Motor.CrearParam(cm, Campo, Valor.ToString());
                        }
                    }
                    #endregion

                    #region Decimal
                    else if (Valor.GetType() == typeof(decimal))
                    {
                        // Zero and negative decimals count as unset, so a code of 0 adds no
                        // clause; the value is passed to the parameter as its string form.
                        if (Valor != null && (decimal)Valor > 0)
                            cm.CommandText += Campo + " = " + Motor.CrearParam(cm, Campo, Valor.ToString());
                    }
                    #endregion

                    #region DateTime
                    else if (Valor.GetType() == typeof(DateTime))
                    {
                        // DateTime.MinValue counts as unset. FECHAINI or FECHAINICIO becomes a
                        // lower bound (>=) and FECHAFIN an upper bound (<=), so a model with both
                        // fields gives a date range; any other date uses equality.
                        if (Valor != null && (DateTime)Valor > DateTime.MinValue)
                        {
                            if (string.Compare(Campo, "FECHAINI", true) == 0 || string.Compare(Campo, "FECHAINICIO", true) == 0)
                                cm.CommandText += Campo + " >= " + Motor.CrearParam(cm, Campo, (DateTime)Valor);
                            else if (string.Compare(Campo, "FECHAFIN", true) == 0)
                                cm.CommandText += Campo + " <= " + Motor.CrearParam(cm, Campo, (DateTime)Valor);
                            else
                                cm.CommandText += Campo + " = " + Motor.CrearParam(cm, Campo, (DateTime)Valor);
                        }
                    }
                    #endregion

                    #region Nullable-DateTime
                    else if (Valor.GetType() == typeof(DateTime?))
                    {
                        if (Valor != null && ((DateTime?)Valor).HasValue && ((DateTime?)Valor).Value > DateTime.MinValue)
                        {
                            if (string.Compare(Campo, "FECHAINI", true) == 0 || string.Compare(Campo, "FECHAINICIO", true) == 0)
                                cm.CommandText += Campo + " >= " + Motor.CrearParam(cm, Campo, ((DateTime?)Valor).Value);
                            else if (string.Compare(Campo, "FECHAFIN", true) == 0)
                                cm.CommandText += Campo + " <= " + Motor.CrearParam(cm, Campo, ((DateTime?)Valor).Value);
                            else
                                cm.CommandText += Campo + " = " + Motor.CrearParam(cm, Campo, ((DateTime?)Valor).Value);
                        }
                    }
                    #endregion
                }

                // The caller's condition is appended verbatim at the end; a null Condicion appends
                // nothing, because string concatenation treats null as empty.
                cm.CommandText += Condicion;
            }
            return cm;
        }

        /// <summary>
        /// Returns the maximum of the selected property over the set of T, plus one when
        /// incrementar is true. For example, a maximum of 41 returns 42. An empty set returns 1, or
        /// 0 without incrementing. The Any check is needed because Max over an empty sequence of
        /// non-nullable decimal throws.
        /// </summary>
        public decimal ObtenerConsecutivo<T>(HGContextoBase contexto, Expression<Func<T, decimal>> propiedad, bool incrementar = true) where T : class
        {
            decimal Cons;
            Cons = 0;
            if (contexto.Set<T>().Any())
                Cons = contexto.Set<T>().Max(propiedad);

            if (incrementar)
                ++Cons;

            return Cons;
        }

    }

    /// <summary>
    /// Keeps one connection, adapter and select command for its whole lifetime; loaded rows live in
    /// dsDatos and are exposed through dvDatos, and Filtrado turns true after the first load.
    /// </summary>
    public class Buscar : BaseBD
    {
        private ParamBuscar Param;
        private string sSql;
        private string sOperador;
        private IDbDataAdapter daDatos;
        private IDbCommand dcSelBuscar;
        private DataSet dsDatos;
        private IDbConnection cnBD;
        public DataView dvDatos;
        public bool Filtrado;

        public Buscar(Motor MotorBD) : base(MotorBD)
        {
            // The command is bound to this connection once here and reused by every FiltroInicial
            // call.
            cnBD = Motor.CrearConnection();
            daDatos = Motor.CrearDataAdapter();
            dcSelBuscar = Motor.CrearCommand();

            dcSelBuscar.Connection = cnBD;
            dsDatos = new DataSet();
            Filtrado = false;
        }

        /// <summary>
        /// Releases its own objects only on the disposing path, then drops the references and lets
        /// the base clear Motor. dvDatos is checked for null because it exists only after
        /// FiltroInicial has run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dsDatos.Dispose();
                if (dvDatos != null)
                    dvDatos.Dispose();
                dcSelBuscar.Dispose();
                cnBD.Dispose();
            }
            cnBD = null;
            dcSelBuscar = null;
            dsDatos = null;
            dvDatos = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the base select, aliasing the code column as Codigo and the description column as
        /// Descripcion. With Codigo "CodX", Descripcion "Nombre", Tabla "T" and Condicion "A=1",
        /// the text is Select CodX Codigo,Nombre Descripcion from T where A=1, and sOperador
        /// becomes " and " so that later filters chain onto it. Only an empty string counts as no
        /// condition.
        /// </summary>
        public void Inicio(ParamBuscar Param)
        {
            this.Param = Param;
            sSql = "Select " + Param.Codigo + " Codigo," + Param.Descripcion + " Descripcion from " + Param.Tabla;
            sOperador = " where ";
            if (Param.Condicion != "")
            {
                sSql = sSql + sOperador + Param.Condicion;
                sOperador = " and ";
            }
        }

        /// <summary>
        /// Needs Inicio first, for Param, sSql and sOperador. A non-empty Dato is turned by the
        /// dialect's DividirParaLike into a filter on the description column and joined with the
        /// current operator; an empty Dato loads the whole base query.
        /// </summary>
        public void FiltroInicial(string Dato)
        {
            if (Dato != "")
            {
                string sFiltro = Motor.Sql.DividirParaLike(Dato, Param.Descripcion);
                dcSelBuscar.CommandText = sSql + sOperador + sFiltro;
            }
            else
                dcSelBuscar.CommandText = sSql;

            daDatos.SelectCommand = dcSelBuscar;
            // Clearing first makes repeated calls replace the loaded rows instead of adding to
            // them.
            dsDatos.Clear();
            
            daDatos.Fill(dsDatos);
            // The first result table's default view is exposed read-only, so bound controls cannot
            // add, edit or delete rows.
            dvDatos = dsDatos.Tables[0].DefaultView;
            dvDatos.AllowDelete = false;
            dvDatos.AllowEdit = false;
            dvDatos.AllowNew = false;
            Filtrado = true;
        }

        public void Filtrar(string Dato)
        {
            // Filters the already loaded rows on the client through RowFilter without querying
            // again; dvDatos is null until FiltroInicial has run.
            dvDatos.RowFilter = Motor.Sql.DividirParaDataView(Dato);
        }
    }

    /// <summary>
    /// Holds a column pair, a table name and a raw SQL condition, which Buscar.Inicio inserts
    /// directly into its query text; Leyenda is not read in this file.
    /// </summary>
    public class ParamBuscar
    {
        public string Leyenda;
        public string Codigo;
        public string Descripcion;
        public string Tabla;
        public string Condicion;

        public ParamBuscar(string Leyenda, string Codigo, string Descripcion, string Tabla, string Condicion)
        {
            this.Leyenda = Leyenda;
            this.Codigo = Codigo;
            this.Descripcion = Descripcion;
            this.Tabla = Tabla;
            this.Condicion = Condicion;
        }
    }

    /// <summary>
    /// Each instance reads one description column by code from a configured table, appending the
    /// stored extra condition with "and" whenever that condition is not empty.
    /// </summary>
    public class BuscarDescripcion : BaseBD
    {
        private string sTabla;
        private string sCodigo;
        private string sDescripcion;
        private string sCondicion;

        public BuscarDescripcion(Motor MotorBD, string Tabla, string Codigo, string Descripcion) : base(MotorBD)
        {
            sTabla = Tabla;
            sCodigo = Codigo;
            sDescripcion = Descripcion;
            sCondicion = "";
        }

        public BuscarDescripcion(Motor MotorBD, string Tabla, string Codigo, string Descripcion, string Condicion) : base(MotorBD)
        {
            sTabla = Tabla;
            sCodigo = Codigo;
            sDescripcion = Descripcion;
            sCondicion = Condicion;
        }

        /// <summary>
        /// Leaves the configuration fields null, so Configurar must be called before the configured
        /// Valor overloads.
        /// </summary>
        public BuscarDescripcion(Motor MotorBD) : base(MotorBD) { }

        public void Configurar(string Tabla, string Codigo, string Descripcion, string Condicion)
        {
            sTabla = Tabla;
            sCodigo = Codigo;
            sDescripcion = Descripcion;
            sCondicion = Condicion;
        }

        /// <summary>
        /// Opens its own connection and command for each call, and the using blocks dispose both.
        /// The text is Select description From table where code=placeholder, plus " and " and the
        /// condition if one is stored. The parameter value is set after the text is built, and a
        /// missing row or a database null comes back as "".
        /// </summary>
        public string Valor(string Codigo)
        {
            if (sTabla == "")
                throw new SystemException("Datos no configurados en clase Buscar");

            object oRetornar;
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcLeerValor = Motor.CrearCommand(cnBD))
            {
                dcLeerValor.CommandText = "Select " + sDescripcion + " From " + sTabla + " where " + sCodigo + "=" + Motor.CrearParam(dcLeerValor, "Valor");
                if (sCondicion != "")
                    dcLeerValor.CommandText += " and " + sCondicion;

                Motor.ValorParam(dcLeerValor, "Valor", Codigo);

                oRetornar = Motor.LeerEscalar(dcLeerValor);
            }

            if (oRetornar == null || oRetornar == DBNull.Value)
                oRetornar = "";
            return oRetornar.ToString();
        }

        /// <summary>
        /// Same lookup as the string overload, except that the placeholder is wrapped with
        /// Motor.Sql.ConvNumber before the comparison and the decimal is bound as the value.
        /// </summary>
        public string Valor(decimal Codigo)
        {
            if (sTabla == "")
                throw new SystemException("Datos no configurados en clase Buscar");

            object oRetornar;
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcLeerValor = Motor.CrearCommand(cnBD))
            {
                dcLeerValor.CommandText = "Select " + sDescripcion + " From " + sTabla + " where " + sCodigo + "=" + Motor.Sql.ConvNumber(Motor.CrearParam(dcLeerValor, "Valor"));
                if (sCondicion != "")
                    dcLeerValor.CommandText += " and " + sCondicion;

                Motor.ValorParam(dcLeerValor, "Valor", Codigo);

                oRetornar = Motor.LeerEscalar(dcLeerValor);
            }

            if (oRetornar == null || oRetornar == DBNull.Value)
                oRetornar = "";
            return oRetornar.ToString();
        }

        /// <summary>
        /// Counts the distinct evaluators among rows where the code appears as evaluator or as
        /// immediate boss, taking the evaluator when present and the boss otherwise. One parameter
        /// is created and referenced a second time by name through NombreParam, so both comparisons
        /// share the same value. Any count above zero returns true.
        /// </summary>
        public bool Evaluador(object CodEvaluador)
        {
            object oRetornar;

            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcLeerEvalador = Motor.CrearCommand(cnBD))
            {
                dcLeerEvalador.CommandText =
                    @"SELECT COUNT(DISTINCT(CASE WHEN CODEMPLEADOEVALUADOR IS NOT NULL THEN CODEMPLEADOEVALUADOR ELSE CODEMPLEADOJEFEINMEDIATO END))
                                            FROM EVALUACIONEMPLEADO2_VED WHERE 
                                            1=1
                                            AND (CODEMPLEADOEVALUADOR = " + Motor.CrearParam(dcLeerEvalador, "CodEmpleadoEvaluador", CodEvaluador) + @" OR CODEMPLEADOJEFEINMEDIATO=" + Motor.NombreParam("CodEmpleadoEvaluador") + ")";

                oRetornar =Motor.LeerEscalar(dcLeerEvalador);
            }

            if (Convert.ToDecimal(oRetornar) > 0)
                return true;

            return false;

         
        }
        public string Valor(string Codigo, string Condicion)
        {
            // The extra condition is appended straight onto the stored sCondicion and stays there
            // for every later lookup on this instance.
            sCondicion += Condicion;

            if (sTabla == "")
                throw new SystemException("Datos no configurados en clase Buscar");

            object oRetornar;
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcLeerValor = Motor.CrearCommand(cnBD))
            {
                dcLeerValor.CommandText = "Select " + sDescripcion + " From " + sTabla + " where " + sCodigo + "=" + Motor.CrearParam(dcLeerValor, "Valor");
                if (sCondicion != "")
                    dcLeerValor.CommandText += " and " + sCondicion;

                Motor.ValorParam(dcLeerValor, "Valor", Codigo);

                oRetornar = Motor.LeerEscalar(dcLeerValor);
            }

            if (oRetornar == null || oRetornar == DBNull.Value)
                oRetornar = "";
            return oRetornar.ToString();
        }

        /// <summary>
        /// Ignores the configured fields and queries the given table and columns directly. The
        /// result is cast to string, so the column read must come back as a string or null.
        /// </summary>
        public string Valor(string Tabla, string ColDescripcion, string ColCodigo, object Codigo, string CondAdicional)
        {
            string Retornar;

            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand cmBus = Motor.CrearCommand(cnBD))
            {
                cmBus.CommandText = "Select " + ColDescripcion + " From " + Tabla + " where " + ColCodigo + "=" + Motor.CrearParam(cmBus, "Codigo");

                if (CondAdicional != "")
                    cmBus.CommandText = cmBus.CommandText + " and " + CondAdicional;

                Motor.ValorParam(cmBus, "Codigo", Codigo);
                Retornar = (string)Motor.LeerEscalar(cmBus, "");
            }
            return Retornar;
        }

        /// <summary>
        /// Each shortcut passes a fixed table, description column and code column with no extra
        /// condition, reusing the five-argument lookup.
        /// </summary>
        public string Empleado(decimal CodEmpleado)
        {
            return Valor("Empleado_VIPP", "Empleado", "CodEmpleado", CodEmpleado, "");
        }
        public string Usuario(string CodUsuario)
        {
            return Valor("USUARIO_VITH", "DescripcionUsuario", "Usuario", CodUsuario, "");
        }
        public string ModuloAuditoria(decimal CodModuloAuditoria)
        {
            return Valor("MODULOAUDITORIA_VITH", "ModuloAuditoria", "CodModuloAuditoria", CodModuloAuditoria, "");
        }
        public string Vinculacion(decimal NumVinculacion)
        {
            return Valor("Vinculacion_VIPP", "Vinculacion", "NumVinculacion", NumVinculacion, "");
        }
        public string Concepto(string CodConcepto)
        {
            return Valor("Concepto_TCL", "Concepto", "CodConcepto", CodConcepto, "");
        }
        public string Concepto(string CodConcepto, string Condicion)
        {
            return Valor("Concepto_TCL", "Concepto", "CodConcepto", CodConcepto, Condicion);
        }
        public string AccionAuditoria(string CodAccion)
        {
            return Valor("AccionAuditoria_th", "AccionAuditoria", "CodAccionAuditoria", CodAccion, "");
        }
    }

    /// <summary>
    /// The subclasses below only fix the table, code column and description column for the
    /// configured Valor overloads. Passing "" as the fourth argument behaves like the
    /// three-argument constructor, which also stores an empty condition.
    /// </summary>
    public class BuscarDescripcionEmpleado : BuscarDescripcion
    {
        public BuscarDescripcionEmpleado(Motor MotorBD) : base(MotorBD, "Empleado_VIPP", "CodEmpleado", "Empleado") { }
    }

    public class BuscarDescripcionFamiliar : BuscarDescripcion
    {
        public BuscarDescripcionFamiliar(Motor MotorBD) : base(MotorBD, "FamiliarParentesco_VIPP", "NumDocumento", "Nombre") { }
    }

    public class BuscarDescripcionEvaluacionEviAporta : BuscarDescripcion
    {
        public BuscarDescripcionEvaluacionEviAporta(Motor MotorBD) : base(MotorBD, "EvidenciaAporta_TED", "CodEvidenciaAporta", "EvidenciaAporta") { }
    }

    public class BuscarDescripcionEvaluacionEviTipo : BuscarDescripcion
    {
        public BuscarDescripcionEvaluacionEviTipo(Motor MotorBD) : base(MotorBD, "EvidenciaTipo_TED", "CodEvidenciaTipo", "EvidenciaTipo") { }
    }

    public class BuscarDescripcionAuditoria : BuscarDescripcion
    {
        public BuscarDescripcionAuditoria(Motor MotorBD) : base(MotorBD, "AccionAuditoria_th", "CodAccionAuditoria", "AccionAuditoria") { }
    }

    public class BuscarDescripcionDiagnosticoTipo : BuscarDescripcion
    {
        public BuscarDescripcionDiagnosticoTipo(Motor MotorBD) : base(MotorBD, "DiagnosticoTipo_TCL", "CodDiagnosticoTipo", "DiagnosticoTipo") { }
    }

    public class BuscarDescripcionEvaluacion : BuscarDescripcion
    {
        public BuscarDescripcionEvaluacion(Motor MotorBD) : base(MotorBD, "Evaluacion_TED", "CodEvaluacion", "Evaluacion") { }
    }

    public class BuscarDescripcionArchivo : BuscarDescripcion
    {
        public BuscarDescripcionArchivo(Motor MotorBD) : base(MotorBD, "archivoscargados_tbs", "CodArchivo", "Nombre") { }
    }

    public class BuscarFechaIniEvaluacion : BuscarDescripcion
    {
        /// <summary>
        /// This lookup returns a date column, so Valor yields the ToString form of whatever value
        /// the provider returns.
        /// </summary>
        public BuscarFechaIniEvaluacion(Motor MotorBD) : base(MotorBD, "Evaluacion_TED", "CodEvaluacion", "FechaIni") { }
    }

    public class BuscarFechaFinEvaluacion : BuscarDescripcion
    {
        public BuscarFechaFinEvaluacion(Motor MotorBD) : base(MotorBD, "Evaluacion_TED", "CodEvaluacion", "FechaFin") { }
    }

    public class BuscarDescripcionCursoCapacitacion : BuscarDescripcion
    {
        public BuscarDescripcionCursoCapacitacion(Motor MotorBD) : base(MotorBD, "CursoCapacitacion_TBS", "CodCursoCapacitacion", "CursoCapacitacion") { }
    }

    public class BuscarDescripcionPlanBienestar : BuscarDescripcion
    {
        public BuscarDescripcionPlanBienestar(Motor MotorBD) : base(MotorBD, "PLANBIENESTARLST_VUBS", "CodPlanBienestar", "Descripcion", "") { }
    }

    public class BuscarDescripcionEntidad : BuscarDescripcion
    {
        public BuscarDescripcionEntidad(Motor MotorBD) : base(MotorBD, "Terceros_TCL", "CodTercero", "Tercero", "") { }
    }

    public class BuscarDescripcionDocSoporte : BuscarDescripcion
    {
        public BuscarDescripcionDocSoporte(Motor MotorBD) : base(MotorBD, "TipoDatoDigital_TH", "CodTipoDatoDigital", "TipoDatoDigital", "") { }
    }

    public class BuscarDescripcionContrato : BuscarDescripcion
    {
        public BuscarDescripcionContrato(Motor MotorBD) : base(MotorBD, "CONTRATOG_TBS", "CodContrato", "NumeroContrato", "") { }
    }

    public class BuscarDescripcionNivel : BuscarDescripcion
    {
        /// <summary>
        /// The stored condition is appended after "and", so lookups on this instance never match
        /// level 0.
        /// </summary>
        public BuscarDescripcionNivel(Motor MotorBD) : base(MotorBD, "PLANBIENESTARNIVELLST_VUBS", "CodNivel", "Nivel", " CODNIVEL NOT IN(0)") { }
    }

    public class BuscarDescripcionServidorActivo : BuscarDescripcion
    {
        /// <summary>
        /// Lookups are restricted to VINCULACION_VUPP rows with codvinculacionestado=1.
        /// </summary>
        public BuscarDescripcionServidorActivo(Motor MotorBD) : base(MotorBD, "VINCULACION_VUPP", "CodEmpleado", "Empleado", "codvinculacionestado=1  ") { }
    }

    public class BuscarDescripcionPrograma : BuscarDescripcion
    {
        public BuscarDescripcionPrograma(Motor MotorBD) : base(MotorBD, "ActividadGrupoG_TBS", "CodFactorGrupo", "FactorGrupo") { }
    }

    public class BuscarDescripcionSubPrograma : BuscarDescripcion
    {
        public BuscarDescripcionSubPrograma(Motor MotorBD) : base(MotorBD, "ActividadTipoG_TBS", "CodProgramaTipo", "ProgramaTipo") { }
    }

    public class BuscarDescripcionMaterial : BuscarDescripcion
    {
        public BuscarDescripcionMaterial(Motor MotorBD) : base(MotorBD, "Material_TSO", "CodMaterial", "Material") { }
    }

    public class BuscarDescripcionProgramaFormacion : BuscarDescripcion
    {
        public BuscarDescripcionProgramaFormacion(Motor MotorBD) : base(MotorBD, "ProgramaG_TBS", "CodPrograma", "Programa", "") { }
    }

    public class BuscarDescripcionEquipo : BuscarDescripcion
    {
        public BuscarDescripcionEquipo(Motor MotorBD) : base(MotorBD, "EquipoG_TBS", "CodEquipo", "Equipo") { }
    }

    public class BuscarDescripcionActividad : BuscarDescripcion
    {
        public BuscarDescripcionActividad(Motor MotorBD) : base(MotorBD, "ActividadG_TBS", "CodActividad", "Actividad", "") { }
    }

    public class BuscarDescripcionActividadTipo : BuscarDescripcion
    {
        public BuscarDescripcionActividadTipo(Motor MotorBD) : base(MotorBD, "ActividadTipoG_TBS", "CodProgramaTipo", "ProgramaTipo") { }
    }

    public class BuscarDescripcionEmpleadoVPorNumDoc : BuscarDescripcion
    {
        /// <summary>
        /// Keys on NumDocumento instead of CodEmpleado, with the same codvinculacionestado=1
        /// restriction.
        /// </summary>
        public BuscarDescripcionEmpleadoVPorNumDoc(Motor MotorBD) : base(MotorBD, "VINCULACION_VUPP", "NumDocumento", "Empleado", "codvinculacionestado=1 ") { }
    }

    public class BuscarDescripcionFondo: BuscarDescripcion
    {
        public BuscarDescripcionFondo(Motor MotorBD) : base(MotorBD, "Terceros_TCL", "CodTercero", "Tercero") { }
    }

    public class BuscarDescripcionServidorActivoHEL : BuscarDescripcion
    {
        public BuscarDescripcionServidorActivoHEL(Motor MotorBD) : base(MotorBD, "VINCULACION_VUPP", "CodEmpleado", "Empleado","codvinculacionestado=1") { }
    }

    public class BuscarDescripcionEmpleadoVPorNumDocHEL : BuscarDescripcion
    {
        public BuscarDescripcionEmpleadoVPorNumDocHEL(Motor MotorBD) : base(MotorBD, "VINCULACION_VUPP", "NumDocumento", "Empleado", "codvinculacionestado=1") { }
    }
}
