/*
 * Reads and updates pensioner and employment-link data for one NumVinculacion at a time. The first
 * group of methods builds SQL text with Motor.Sql helpers and reads a single value or a DataTable
 * through Motor. The later methods open their own BDContextoPension, query or change
 * Pensionado_MPP and related sets, and call SaveChanges before the context is disposed, so no
 * entity state carries over between calls. Seleccionar, CargarFiltro and DataSource instead work
 * with the dataset, adapter and connection fields that the rest of the class holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.Comun;
using System.Data;
using EvbeLio.PP.BD.Contexto;
using System.Data.Entity;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;
namespace EvbeLio.PP.BD
{
    public partial class PensionadoBD : BaseBD
    {
        #region "Campos"

        public DateTime ObtenerFechaIniNovedad(decimal NumVinculacion)
        {
            DateTime a = new DateTime();
            string strSql = string.Empty;
            strSql += "SELECT FechaIniNov FROM PENSIONADO_TPP WHERE  NUMVINCULACION =" + Motor.Sql.Numero(NumVinculacion);
            // The scalar is turned into text and then parsed back, so DateTime.Parse reads it
            // under the current culture. Any text it cannot read as a date throws FormatException.
            a = DateTime.Parse(Motor.LeerEscalar(strSql, new DateTime()).ToString());
            
            return a;
        }

        public decimal ValorActualCompartida(decimal NumVinculacion)
        {
            decimal a = 0;
            string strSql = string.Empty;
            strSql += "SELECT VALORACTUAL FROM PENSIONADO_TPP WHERE  NUMVINCULACION =" + Motor.Sql.Numero(NumVinculacion);
            // decimal.Parse also uses the current culture, so the text form of the scalar must
            // match that culture's decimal separator.
            a = decimal.Parse(Motor.LeerEscalar(strSql, 0).ToString());

            return a;
        }

        public DateTime SeleccionarFechaRetiro(decimal CodEmpleado, decimal NumVinculacion)
        {
            DateTime a = new DateTime();
            string strSql = string.Empty;
            strSql += "SELECT RETIROFECHA FROM VINCULACION_TPP WHERE  CODEMPLEADO = " + Motor.Sql.Numero(CodEmpleado) + " AND NUMVINCULACION =" + Motor.Sql.Numero(NumVinculacion);
            // The object is cast straight to DateTime, so any non-DateTime value returned by
            // LeerEscalar throws InvalidCastException.
            a = (DateTime)Motor.LeerEscalar(strSql, new DateTime());

            return a;
        }

        public DateTime SeleccionarFechaIngresoEmpresa(decimal CodEmpleado, decimal NumVinculacion)
        {
            DateTime a = new DateTime();
            string strSql = string.Empty;
            // The CASE prefers the prescription date. A row with FECHAPREESCRIPCION set returns
            // that date, and a row where it is null returns FECHAINGRESOEMPRESA.
            strSql += "SELECT CASE WHEN FECHAPREESCRIPCION IS NULL THEN FECHAINGRESOEMPRESA ELSE FECHAPREESCRIPCION END FECHA FROM VINCULACION_TPP WHERE  CODEMPLEADO = " + Motor.Sql.Numero(CodEmpleado) + " AND NUMVINCULACION =" + Motor.Sql.Numero(NumVinculacion);
            // null is passed as the second argument here, unlike the new DateTime() passed in
            // SeleccionarFechaRetiro. A null scalar cannot be unboxed to DateTime and would throw
            // NullReferenceException.
            a = (DateTime)Motor.LeerEscalar(strSql, null);

            return a;
        }
        public DateTime SeleccionarFechaIngresoNomina(decimal CodEmpleado, decimal NumVinculacion)
        {
            DateTime a = new DateTime();
            string strSql = string.Empty;
            // The query has the same shape as SeleccionarFechaIngresoEmpresa, but falls back to
            // FECHAINGRESONOMINA when there is no prescription date.
            strSql += "SELECT CASE WHEN FECHAPREESCRIPCION IS NULL THEN FECHAINGRESONOMINA ELSE FECHAPREESCRIPCION END FECHA FROM VINCULACION_TPP WHERE  CODEMPLEADO = " + Motor.Sql.Numero(CodEmpleado) + " AND NUMVINCULACION =" + Motor.Sql.Numero(NumVinculacion);
            a = (DateTime)Motor.LeerEscalar(strSql, null);

            return a;
        }
        public DateTime SeleccionarFechaIngresoEmpresa(decimal NumVinculacion)
        {
            DateTime a = new DateTime();
            string strSql = string.Empty;
            // This overload filters only by NumVinculacion and reads FECHAINGRESONOMINA with no
            // prescription substitution, so it can differ from the two-argument overload of the
            // same name.
            strSql += "SELECT FECHAINGRESONOMINA  FROM VINCULACION_TPP WHERE  NUMVINCULACION =" + Motor.Sql.Numero(NumVinculacion);
            a = (DateTime)Motor.LeerEscalar(strSql, null);

            return a;
        }
        public decimal SeleccionarBasicoVinculacion(decimal NumVinculacion)
        {
            decimal a = 0;
            string strSql = string.Empty;
            // Only detail rows with TIPOREG = 2 are considered.
            strSql += "SELECT BASICO FROM VINCULACIONDET_TPP WHERE  NUMVINCULACION = " + Motor.Sql.Numero(NumVinculacion) + " AND TIPOREG = 2";
            a = decimal.Parse(Motor.LeerEscalar(strSql, 0).ToString());

            return a;
        }
        public string SeleccionarIncrementoTipoVariable(string CodAliasNumero, string CodIncrementoTipo)
        {
            string a = string.Empty;
            string strSql = string.Empty;
            strSql += "SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE  CODALIASNUMERO = " + Motor.Sql.Cadena(CodAliasNumero) + " AND CODENTRADA = " + Motor.Sql.Cadena(CodIncrementoTipo);
            a = Motor.LeerEscalar(strSql, string.Empty).ToString();

            return a;
        }
        public decimal SeleccionaPorcentajeActual(DateTime FechaIni, string IncrementoTipo)
        {
            decimal a = 0;
            string strSql = string.Empty;
            // Only the year of FechaIni is used. Any FechaIni in year N matches rows whose
            // FECHAINI, formatted as YYYY text, equals N.
            int año = FechaIni.Year;
            strSql = " SELECT VALOR FROM VARIABLEESQUEMA_TCL WHERE CODVARIABLE=" + Motor.Sql.Cadena(IncrementoTipo) +
            " AND " + Motor.Sql.ConvCharConFormato("FECHAINI", "YYYY") + " = " + Motor.Sql.ConvChar(año.ToString());
            // Convert.ToDecimal takes the boxed scalar directly, with no round trip through text
            // as in ValorActualCompartida.
            a = Convert.ToDecimal(Motor.LeerEscalar(strSql, 0));
            return a;
        }
        public DataTable SeleccionarPorcentaje(DateTime FechaIni, string IncrementoTipo)
        {
            DataSet ds = new DataSet();
            // AÑO is the current year and Año is the year of FechaIni. The two are the upper and
            // lower bounds of the year range.
            int AÑO = DateTime.Now.Year;
            int Año = FechaIni.Year;
            using (IDbConnection DbCon_ = Motor.CrearConnection())
            {
                using (IDbCommand cmCommand_ = Motor.CrearCommand(DbCon_))
                {
                    // Sentencia de consulta
                    cmCommand_.CommandText = 
                    " SELECT VALOR, FECHAINI FROM VARIABLEESQUEMA_TCL WHERE CODVARIABLE=" + Motor.Sql.Cadena(IncrementoTipo) +
                    " AND " + Motor.Sql.ConvCharConFormato("FECHAINI", "YYYY") + " BETWEEN " + Motor.Sql.ConvChar(Año.ToString()) + " AND " + Motor.Sql.ConvChar(AÑO.ToString()) +
                    "ORDER BY FECHAINI ASC";

                    DbCon_.Open();

                    // Objeto para poder llenar el DataSet desde un origen datos
                    IDbDataAdapter daAdaptador = Motor.CrearDataAdapter(cmCommand_);

                    // The rows land in a table named ListaPorcentajes, and the return statement
                    // reads that same name back, so the two strings must stay in step.
                    Motor.CargarDatos((System.Data.DataSet)ds, daAdaptador, "ListaPorcentajes");

                    cmCommand_.Dispose();
                    DbCon_.Close();
                }
            }
            // The DataTable is returned after the connection is closed. It belongs to the local
            // DataSet ds, so it outlives the using blocks.
            return ds.Tables["ListaPorcentajes"];
        }
        public void Seleccionar(decimal NumVinculacion, bool esAuditoriaConsulta)
        {
            // The audit dataset is loaded unless the provider is OracleClient and a transaction is
            // open. Under Oracle inside a transaction, the call does nothing.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient && !Motor.TransaccionActiva))//Auditoria
            {//Auditoria
                // The NumVinculacion parameter is set on dcSel before CargarDatos runs daDatos, so
                // this order must hold.
                Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
                Motor.CargarDatos(dsPensionadoAuditoria, daDatos, "Pensionado_TPP");
            }

        }

        public IDbCommand CargarFiltro(object CodEmpleado, object CodTipoPension, object CodTipoPensionado, object EsCompartida)
        {
            IDbCommand cmFiltros;
            // The command is created on the shared cnBD connection. Its text is built only from
            // the conditions added below.
            cmFiltros = Motor.CrearCommand(cnBD);
            {

                // ToString is called on each argument, so none may be null. An argument whose text
                // is empty adds no condition.
                if (CodEmpleado.ToString() != "")
                    cmFiltros.CommandText = cmFiltros.CommandText + " AND CodEmpleado = " + Motor.CrearParam(cmFiltros, "CodEmpleado", CodEmpleado.ToString());

                if (CodTipoPension.ToString() != "")
                cmFiltros.CommandText = cmFiltros.CommandText + " AND CodPensionTipo = " + Motor.CrearParam(cmFiltros, "CodPensionTipo", CodTipoPension.ToString());

                if (CodTipoPensionado.ToString() != "")
                    cmFiltros.CommandText = cmFiltros.CommandText + " AND CodPensionadoTipo = " + Motor.CrearParam(cmFiltros, "CodPensionadoTipo", CodTipoPensionado.ToString());

                if (EsCompartida.ToString() != "")
                    cmFiltros.CommandText = cmFiltros.CommandText + " AND EsCompartida = " + Motor.CrearParam(cmFiltros, "EsCompartida", EsCompartida.ToString());

            }
            
            // Each condition starts with " AND" and carries its value as a command parameter, so
            // the returned text is meant to follow an existing WHERE condition.
            return cmFiltros;
        }

        #endregion

        #region "Metodos"

        public DataTable DataSource
        {
            get
            {
                // This reads the Pensionado_TPP table of dsPensionado. It is a different dataset
                // from the audit one that Seleccionar fills.
                return dsPensionado.Tables["Pensionado_TPP"];
            }
        }


        public void InsertarPensionadoError(string fuente, string mensaje)
        {
            using (BDContextoPension ctx = new BDContextoPension(Motor))
            {
                decimal maxItem = 0;
                // The Any check is needed because Max on an empty set throws. When the set is
                // empty, maxItem stays 0.
                if (ctx.PensionadoError_MPP.Any())
                    maxItem = ctx.PensionadoError_MPP.Max(x => x.CODPENSIONADOERROR);

                PensionadoError_MPP err = new PensionadoError_MPP
                {
                    FUENTE = fuente,
                    MENSAJE = mensaje
                };
                // The key is the highest existing key plus one. If the current maximum is 41, the
                // new row gets 42, and the first error ever stored gets 1.
                err.CODPENSIONADOERROR = ++maxItem;
                ctx.PensionadoError_MPP.Add(err);
                ctx.SaveChanges();
            }
        }
        #endregion Metodo

        public Dictionary<decimal, int> CargarEdadMaximaLista()
        {
            using (BDContextoPension ctx = new BDContextoPension(Motor))
            {
                // Types with a null EDADMAXIMA are left out. ToDictionary runs the query inside
                // the using block, while the context is still open, and throws ArgumentException
                // if two rows share a CODTIPOPRESTACION.
                return ctx.TipoPrestacion_MPP.Where(x => x.EDADMAXIMA != null)
                    .ToDictionary(x => x.CODTIPOPRESTACION, x => Convert.ToInt32(x.EDADMAXIMA.Value));
            }
        }

        public Empleado_MPP SeleccionarEmpleadoXVinculacion(decimal numVinculacion)
        {
            using (BDContextoPension ctx = new BDContextoPension(Motor))
            {
                // The join links each employment record to its employee through CODEMPLEADO. The
                // result is the first employee found for that NumVinculacion, or null when none
                // exists.
                return ctx.Vinculacion_MPP.Join(ctx.Empleado_MPP, v => v.CODEMPLEADO, e => e.CODEMPLEADO, (v, e) => new { v, e })
                    .Where(x => x.v.NUMVINCULACION == numVinculacion)
                    .Select(x => x.e)
                    .FirstOrDefault();
            }
        }

        public void ActualizarUltimoErrorPensionado(decimal numVinculacion, string error)
        {
            using (BDContextoPension ctx = new BDContextoPension(Motor))
            {
                Pensionado_MPP ult = ctx.Pensionado_MPP
                  .FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
                // When no pensioner has this NumVinculacion, nothing is written and the caller
                // gets no signal.
                if (ult != null)
                {
                    
                    ult.ULTIMOERROR = error;
                    ctx.SaveChanges();
                }
            }
        }

        public void ActualizarErrorSusActRet(decimal numVinculacion, string error)
        {
            using (BDContextoPension ctx = new BDContextoPension(Motor))
            {
                Pensionado_MPP ult = ctx.Pensionado_MPP
                  .FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
                if (ult != null)
                {

                    // This writes ERRORSUSACTRET, the error field used for suspension, activation
                    // and retirement, separate from the ULTIMOERROR written by
                    // ActualizarUltimoErrorPensionado.
                    ult.ERRORSUSACTRET = error;
                    ctx.SaveChanges();
                }
            }
        }

        public void MarcarPosibleSuspension(decimal numVinculacion, decimal? codSituacionLaboral, decimal? codVinculacionNovedad, DateTime? fecha, decimal? codPensionadoAccion, DateTime? fechaRegistraduria)
        {
            using (BDContextoPension ctx = new BDContextoPension(Motor))
            {
                Pensionado_MPP ult = ctx.Pensionado_MPP
                  .FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
                if (ult != null)
                {
                    // Every argument is copied as given, so a null argument clears the stored
                    // value. CODPENSIONADOACCION is shared with MarcarPosibleActivacion and
                    // MarcarPosibleRetiro, and whichever of these three runs last decides its
                    // value.
                    ult.POSIBLESUSPENSION = "S";
                    ult.SUSPENSIONCODSITUACION = codSituacionLaboral;
                    ult.SUSPENSIONCODNOVEDAD = codVinculacionNovedad;
                    ult.SUSPENSIONFECHA = fecha;
                    ult.CODPENSIONADOACCION = codPensionadoAccion;
                    ult.FECHACONSULTARNEC = fechaRegistraduria;
                    ctx.SaveChanges();
                }
            }
        }

        public void MarcarPosibleActivacion(decimal numVinculacion, decimal? codSituacionLaboral, decimal? codVinculacionNovedad, DateTime? fecha, decimal? codPensionadoAccion)
        {
            using (BDContextoPension ctx = new BDContextoPension(Motor))
            {
                Pensionado_MPP ult = ctx.Pensionado_MPP
                    .FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
                if (ult != null)
                {
                    // Unlike the suspension and retirement marks, this one leaves
                    // FECHACONSULTARNEC unchanged.
                    ult.POSIBLEACTIVACION = "S";
                    ult.ACTIVACIONCODSITUACION = codSituacionLaboral;
                    ult.ACTIVACIONCODNOVEDAD = codVinculacionNovedad;
                    ult.ACTIVACIONFECHA = fecha;
                    ult.CODPENSIONADOACCION = codPensionadoAccion;
                    ctx.SaveChanges();
                }
            }
        }

        public void MarcarPosibleRetiro(decimal numVinculacion, decimal? codCausaRetiro, DateTime? fecha, decimal? codPensionadoAccion, DateTime? fechaRegistraduria)
        {
            using (BDContextoPension ctx = new BDContextoPension(Motor))
            {
                Pensionado_MPP ult = ctx.Pensionado_MPP
                    .FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
                if (ult != null)
                {
                    // Like MarcarPosibleSuspension, this overwrites FECHACONSULTARNEC. After both
                    // calls, it holds the date given by the later one.
                    ult.POSIBLERETIRO = "S";
                    ult.RETIROCODCAUSA = codCausaRetiro;
                    ult.RETIROFECHA = fecha;
                    ult.CODPENSIONADOACCION = codPensionadoAccion;
                    ult.FECHACONSULTARNEC = fechaRegistraduria;
                    ctx.SaveChanges();
                }
            }
        }

        public Entidad_MH SeleccionarEntidad(decimal codEntidad)
        {
            using (BDContextoPension ctx = new BDContextoPension(Motor))
            {
                // Returns null when no entity has this code. The query runs before the context is
                // disposed.
                return ctx.Entidad_MH
                    .FirstOrDefault(x => x.CODENTIDAD == codEntidad);
            }
        }
    }
}
