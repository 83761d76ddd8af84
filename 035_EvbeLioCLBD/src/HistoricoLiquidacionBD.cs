using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using System.Data.SqlClient;
using System.Data.OracleClient;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Clase BD de HistoricoLiquidacionBD.
    /// </summary>
    public class HistoricoLiquidacionBD : BaseBD
    {
        /// <summary>
        /// Almacena la globalidad de las tablas HistoricoLiquidacion.
        /// </summary>
        private HistoricoLiquidacionDs dsHistoricoLiquidacion = null;

        /// <summary>
        /// Comando para seleccionar los HistoricosLiquidacion por filtro
        /// </summary>
        private IDbCommand dcSelFiltro = null;

        /// <summary>
        /// Almacenará la conexión utilizada
        /// </summary>
        private IDbConnection cnBD = null;

        #region Constructores

        /// <summary>
        /// Contructor que recibe como parámetro el objeto Motor
        /// </summary>
        public HistoricoLiquidacionBD(Motor MotorBD) : base(MotorBD)
        {
            // The connection is created once per instance and owned by it. Every command in this
            // class runs on it, and it is released in Dispose.
            dsHistoricoLiquidacion = new HistoricoLiquidacionDs();
            //Se crea la conexión a la BD y se controla con el destructor
            cnBD = Motor.CrearConnection();
        }

        #endregion

        #region Destructor


        /// <summary>
        /// toma de control de destrucción del objeto
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The connection and data set are disposed only on explicit disposal, but the fields
            // are nulled in both cases. Any method called after Dispose fails on the null
            // connection or data set.
            if (disposing)
            {
                //se liberan y destruye los objetos creados
                //en caso de ser creados
                cnBD.Dispose();
                dsHistoricoLiquidacion.Dispose();
            }

            //Se apuntan a null los objetos
            cnBD = null;
            dsHistoricoLiquidacion = null;

            base.Dispose(disposing);
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Método que obtiene los HistoricoLiquidacions que cumplan las condiciones establecidas
        /// por el filtro
        /// </summary>
        public void CargarFiltro(object CodNomina, object CodProceso, object NumVinculacion, object TipoConcepto, object ClaseConcepto)
        {
            string sSentenciaSql;
            string sSentenciaSqlTmp = "";
            string sWHERE = " WHERE ";
            string sAND = " AND ";
            //Se debe tener permisos para leer estos datos
            Motor.Seguridad.Permiso("Liquidacion", "S");
            // Reading settlement rows requires the "Liquidacion" read permission, so every caller
            // of this method, including AplicarTercero, needs it.
            sSentenciaSql = " Select CodNomina,CodProceso,NumVinculacion,CodEmpleado,CodConcepto,TipoConcepto,ClaseConcepto,Valor,ValorIni,Fecha From Liquidacion_TCL";
            //el comando siempre debe destruirse
            dcSelFiltro = Motor.CrearCommand(cnBD);
            // An empty string means "do not filter on this field". A null argument throws here,
            // because ToString is called on it.
            if (CodNomina.ToString() != "")
                sSentenciaSqlTmp = " CodNomina =" + Motor.Sql.Cadena(CodNomina.ToString());
            if (CodProceso.ToString() != "")
            {
                // Conditions are joined with AND only after the first one, so the order of the
                // checks doesn't change the result.
                if (sSentenciaSqlTmp != "")
                    sSentenciaSqlTmp = sSentenciaSqlTmp + sAND;
                // CodProceso and NumVinculacion are sent as command parameters, while CodNomina,
                // TipoConcepto and ClaseConcepto are embedded as quoted literals through
                // Sql.Cadena.
                sSentenciaSqlTmp = sSentenciaSqlTmp + " CodProceso =" + Motor.CrearParam(dcSelFiltro, "CodProceso", CodProceso);
            }
            if (TipoConcepto.ToString() != "")
            {
                if (sSentenciaSqlTmp != "")
                    sSentenciaSqlTmp = sSentenciaSqlTmp + sAND;
                sSentenciaSqlTmp = sSentenciaSqlTmp + " TipoConcepto =" + Motor.Sql.Cadena(TipoConcepto.ToString());
            }
            if (ClaseConcepto.ToString() != "")
            {
                if (sSentenciaSqlTmp != "")
                    sSentenciaSqlTmp = sSentenciaSqlTmp + sAND;
                sSentenciaSqlTmp = sSentenciaSqlTmp + " ClaseConcepto =" + Motor.Sql.Cadena(ClaseConcepto.ToString());
            }
            if (NumVinculacion.ToString() != "")
            {
                if (sSentenciaSqlTmp != "")
                    sSentenciaSqlTmp = sSentenciaSqlTmp + sAND;
                sSentenciaSqlTmp = sSentenciaSqlTmp + " NumVinculacion =" + Motor.CrearParam(dcSelFiltro, "NumVinculacion", NumVinculacion);
            }
            // WHERE is added only when at least one filter is set. With every argument empty, the
            // whole Liquidacion_TCL table is loaded.
            if (sSentenciaSqlTmp != "")
                sSentenciaSqlTmp = sWHERE + sSentenciaSqlTmp;
            dcSelFiltro.CommandText = sSentenciaSql + sSentenciaSqlTmp;
            // The rows go into the same HistoricosLiquidacion table that DataSource exposes, so
            // DataSource always reflects the most recent call.
            Motor.CargarDatos(dsHistoricoLiquidacion.HistoricosLiquidacion, dcSelFiltro, true);
            // The command lives only for this call, and the field is reset so no disposed command
            // stays reachable.
            dcSelFiltro.Dispose();
            dcSelFiltro = null;
        }

        public IDbCommand CargarFiltroII(object CodNomina, object CodProceso, object NumVinculacion, object TipoConcepto, object ClaseConcepto)
        {
            IDbCommand command;

            command = Motor.CrearCommand(cnBD);
            {

                if (CodNomina.ToString() != "")
                    command.CommandText = command.CommandText + " AND CodNomina =" + Motor.CrearParam(command, "CodNomina", CodNomina.ToString());
                if (CodProceso.ToString() != "")
                    command.CommandText = command.CommandText + " AND CodProceso =" + Motor.CrearParam(command, "CodProceso", CodProceso);
                if (TipoConcepto.ToString() != "")
                    command.CommandText = command.CommandText + " AND TipoConcepto =" + Motor.CrearParam(command, "TipoConcepto", TipoConcepto.ToString());
                if (ClaseConcepto.ToString() != "")
                    command.CommandText = command.CommandText + " AND ClaseConcepto =" + Motor.CrearParam(command, "ClaseConcepto", ClaseConcepto.ToString());
                if (NumVinculacion.ToString() != "")
                    command.CommandText = command.CommandText + " AND NumVinculacion =" + Motor.CrearParam(command, "NumVinculacion", NumVinculacion);

            }
            return command;
        }

        /// <summary>
        /// Eliminar Liquidacion
        /// </summary>
        public void EliminarLiquidacion(decimal NumVinculacion,
                                        string CodNomina,
                                        decimal CodProceso,
                                        string CodConcepto,
                                        DateTime Fecha)
        {
            // Generar pista de auditoria.
            string Condicion = " NumVinculacion=" + NumVinculacion.ToString() +
                               " CodNomina=" + CodNomina +
                               " CodProceso=" + CodProceso.ToString() +
                               " CodConcepto=" + CodConcepto;

            // A Fecha of DateTime.MinValue adds no date condition, so rows for every date of that
            // key are deleted. The audit condition never includes Fecha.
            IDbCommand command;

            //el comando siempre debe destruirse ya que está en otros lados
            using (command = Motor.CrearCommand(cnBD))
            {
                //Se crea el comando que se va a ejecutar para hacer la eliminación
                command.CommandText = "Delete " +
                                      " From Liquidacion_TCL" +
                                      " Where NumVinculacion=" + NumVinculacion.ToString() +
                                      " and CodNomina=" + Motor.Sql.Cadena(CodNomina) +
                                      " and codProceso=" + CodProceso.ToString() +
                                      " and CodConcepto=" + Motor.Sql.Cadena(CodConcepto) +
                                      (!Fecha.Equals(DateTime.MinValue) ? " AND FECHA =" + Motor.CrearParam(command, "FECHA", Fecha) : string.Empty);
                //Se ejecuta el comando
                Motor.EjecutarNoQuery(command);
                //Auditoria
                Motor.Auditoria.Pista(NumVinculacion, "CL", "HistoricoLiquidacion", "D", "", Condicion);
            }
        }

        /// <summary>
        /// Eliminar Liquidacion Base
        /// </summary>
        public void EliminarLiquidacionBase(decimal NumVinculacion,
                                        string CodNomina)
        {
            // Unlike EliminarLiquidacion, this deletion writes no audit trail entry.
            IDbCommand command;

            //el comando siempre debe destruirse ya que está en otros lados
            using (command = Motor.CrearCommand(cnBD))
            {
                //Se crea el comando que se va a ejecutar para hacer la eliminación
                command.CommandText = "Delete " +
                                      " From LiquidacionBase_TCL" +
                                      " Where Numvinculacion=" + NumVinculacion.ToString() +
                                      " and CodNomina=" + Motor.Sql.Cadena(CodNomina);
                //Se ejecuta el comando
                Motor.EjecutarNoQuery(command);
            }
        }

        /// <summary>
        /// Para verificar si la Fecha de registro de un Novedad Historico de la SS ya existe o no
        /// </summary>
        public bool ValidarFechaHistorico(decimal NumVinculacion, string CodConcepto, DateTime Fecha)
        {
            decimal iRes;
            IDbCommand command;
            // Both variables point to the same command, and the finally block disposes it on every
            // path, including when the parse throws.
            IDbCommand dcProcedimientoAlmacenado = command = Motor.CrearCommand(cnBD);
            try
            {
                //Se crea el comando que se va a ejecutar para ejecutar el query
                command.CommandText = "Select count(*)" +
                                      " From Liquidacion_TCL" +
                                      " Where NumVinculacion=" + NumVinculacion.ToString() +
                                      " and Fecha=" + Motor.Sql.Fecha(Fecha) +
                                      " and ClaseConcepto='VN' and CodConcepto=" + Motor.Sql.Cadena(CodConcepto);
                //Se ejecuta el comando
                iRes = decimal.Parse(Motor.LeerEscalar(command, 0).ToString());
                // This is true when at least one 'VN' row exists for that vinculacion, concept and
                // exact date. A read that falls back to the default 0 gives false.
                if (iRes > 0)
                    return true;
                return false;
            }
            finally
            {
                if (dcProcedimientoAlmacenado != null)
                    dcProcedimientoAlmacenado.Dispose();
            }
        }

        /// <summary>
        /// Aplicar el tercero a la Liquidación
        /// </summary>
        public void AplicarTercero(decimal NumVinculacion, string CodConcepto, DateTime Fecha, decimal CodProcedencia, string CodNomina, string ClaseConcepto, decimal Secuencia, decimal CodTercero)
        {
            IDbCommand command;
            //el comando siempre debe destruirse ya que está en otros lados
            using (command = Motor.CrearCommand(cnBD))
            {
                //Se crea el comando que se va a ejecutar para hacer la actualización
                command.CommandText = "Update " +
                                        " Liquidacion_TCL" +
                                        " Set CodTercero=" + CodTercero.ToString() +
                                        " Where NumVinculacion=" + NumVinculacion.ToString() +
                                        " and Fecha=" + Motor.Sql.Fecha(Fecha) +
                                        " and ClaseConcepto=" + Motor.Sql.Cadena(ClaseConcepto) +
                                        " and CodConcepto=" + Motor.Sql.Cadena(CodConcepto) +
                                        " and CodProcedencia=" + CodProcedencia.ToString() +
                                        " and Secuencia=" + Secuencia.ToString();

                // The rows are loaded before the update, filtered by nomina, vinculacion and clase
                // only. CodProceso and TipoConcepto are passed empty, so they don't filter. The
                // snapshot must be taken before EjecutarNoQuery, or the previous state would
                // already show the new CodTercero.
                CargarFiltro(CodNomina, "", NumVinculacion, "", ClaseConcepto);
                string Anterior = Motor.Auditoria.SerializarJson(dsHistoricoLiquidacion.HistoricosLiquidacion);
                //Se ejecuta el comando
                Motor.EjecutarNoQuery(command);
                // The rows are reloaded after the update to capture the new state. This leaves
                // dsHistoricoLiquidacion, and so DataSource, holding the post-update rows.
                CargarFiltro(CodNomina, "", NumVinculacion, "", ClaseConcepto);
                string Actual = Motor.Auditoria.SerializarJson(dsHistoricoLiquidacion.HistoricosLiquidacion);
                //Auditoria
                Motor.Auditoria.Pista(NumVinculacion, "CL", "Liquidacion", "U", Actual, Anterior);
            }
        }
        
        /// <summary>
        /// Verificar si Existe Liquidacion Base
        /// </summary>
        public bool ExisteLiquidacionBase(decimal NumVinculacion, string CodNomina)
        {
            decimal iRes;
            IDbCommand command;
            IDbCommand dcProcedimientoAlmacenado = command = Motor.CrearCommand(cnBD);
            try
            {
                //Se crea el comando que se va a ejecutar para ejecutar el query
                command.CommandText = " Select count(*)" +
                                      " From LiquidacionBase_TCL" +
                                      " Where NumVinculacion=" + NumVinculacion.ToString() +
                                      " and CodNomina=" + Motor.Sql.Cadena(CodNomina);
                //Se ejecuta el comando
                iRes = decimal.Parse(Motor.LeerEscalar(command, 0).ToString());
                // This is true when any base row exists for the vinculacion and nomina pair, and
                // false when the count read falls back to 0.
                if (iRes > 0)
                    return true;
                return false;
            }
            finally
            {
                if (dcProcedimientoAlmacenado != null)
                    dcProcedimientoAlmacenado.Dispose();
            }
        }

        /// <summary>
        /// Permite obtener el Tipo de Concepto
        /// </summary>
        public string ObtenerTipoConcepto(string CodConcepto)
        {
            string vRes;
            IDbCommand command;
            IDbCommand dcProcedimientoAlmacenado = command = Motor.CrearCommand(cnBD);
            try
            {
                //Se crea el comando que se va a ejecutar para ejecutar el query
                command.CommandText = "Select TipoConcepto" +
                                      " From Concepto_TCL" +
                                      " Where CodConcepto = " + Motor.Sql.Cadena(CodConcepto);
                //Se ejecuta el comando
                vRes = (string)Motor.LeerEscalar(command, "");
                // The empty-string default passed to LeerEscalar is what callers receive when the
                // read falls back to its default.
                return vRes;
            }
            finally
            {
                if (dcProcedimientoAlmacenado != null)
                    dcProcedimientoAlmacenado.Dispose();
            }
        }

        /// <summary>
        /// ObtenerNomina
        /// </summary>
        public string ObtenerNomina(string codNomina)
        {
            // Only payrolls in state 'H' that have at least one detail linked to a process with
            // EsManual='S' are considered.
            IDbCommand command;

            //el comando siempre debe destruirse ya que está en otros lados
            using (command = Motor.CrearCommand(cnBD))
            {
                //Se crea el comando que se va a ejecutar para hacer la consulta
                command.CommandText = @"Select PL.Nomina 
                                  From ProcesoLiquidacion_TCL PL 
                                  Where PL.CodNomina = " + Motor.Sql.Cadena(codNomina) + @" AND 
                                        PL.Estado = 'H' AND 
                                        exists (Select 1
                                                from ProcesoLiquidacionDet_TCL PLD,
                                                    Proceso_TCL P 
                                                Where PL.CodNomina=PLD.CodNomina and 
                                                    PlD.CodProceso=P.CodProceso and 
                                                    P.EsManual='S')";
                //Se ejecuta el comando
                return (string)Motor.LeerEscalar(command, "");
            }
        }

        /// <summary>
        /// ObtenerVinculacion
        /// </summary>
        public string ObtenerVinculacion(string numVinculacion)
        {
            IDbCommand command;

            //el comando siempre debe destruirse ya que está en otros lados
            using (command = Motor.CrearCommand(cnBD))
            {
                //Se crea el comando que se va a ejecutar para hacer la consulta
                command.CommandText = "Select Vinculacion From Vinculacion_VIPP Where NumVinculacion = " + Motor.CrearParam(command, "NumVinculacion", numVinculacion);
                //Se ejecuta el comando
                return (string)Motor.LeerEscalar(command, "");
            }
        }
        #endregion

        #region Propiedades

        /// <summary>
        /// Fuente de datos para atar a los componentes - set de datos generico
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                // The contents are whatever the last CargarFiltro call loaded, including the
                // reloads AplicarTercero makes.
                return dsHistoricoLiquidacion.Tables["HistoricosLiquidacion"];

            }
        }
        #endregion

        public object ObtenerUltimaNomina(decimal NumVinculacion, string sConcepto)
        {
            IDbCommand cmd;

            using (cmd = Motor.CrearCommand(cnBD))
            {
                // Each concept becomes its own parameter, named CodConcepto0, CodConcepto1 and so
                // on, giving the IN list one placeholder per item. For example, "A,B" produces two
                // parameters joined as "p0,p1".
                List<string> conceptos = SepararConceptos(sConcepto);
                string[] parametros = new string[conceptos.Count];
                for (int i = 0; i < conceptos.Count; i++)
                    parametros[i] = Motor.CrearParam(cmd, "CodConcepto" + i.ToString(), conceptos[i]);
                cmd.CommandText = "SELECT MAX(FECHANOMINA) FROM LIQUIDACION_TCL WHERE NUMVINCULACION = " + NumVinculacion + " AND CODCONCEPTO IN (" + string.Join(",", parametros) + ") AND ESTADO = 'H'";
                object result = Motor.LeerEscalar(cmd, "");
                // MAX over no matching rows yields NULL. Both the "" default and DBNull are mapped
                // to DBNull.Value, so callers get a single "no date" value.
                if (result.ToString() == "" || result == DBNull.Value)
                {
                    return DBNull.Value;
                }
                return (DateTime)Motor.LeerEscalar(cmd, "");
            }
        }

        /// <summary>
        /// Separa una lista de conceptos separados por comas, con o sin comillas simples
        /// </summary>
        private static List<string> SepararConceptos(string sConcepto)
        {
            List<string> conceptos = new List<string>();
            StringBuilder actual = new StringBuilder();
            bool enComillas = false;
            // Commas inside single quotes are kept as part of the value. Inside quotes, a doubled
            // quote becomes one literal quote. For example, "'A','B''C', D" gives ["A", "B'C",
            // "D"].
            for (int i = 0; i < sConcepto.Length; i++)
            {
                char c = sConcepto[i];
                if (c == '\'')
                {
                    if (enComillas && i + 1 < sConcepto.Length && sConcepto[i + 1] == '\'')
                    {
                        actual.Append('\'');
                        i++;
                    }
                    else
                        enComillas = !enComillas;
                }
                else if (c == ',' && !enComillas)
                {
                    // Each value is trimmed after the quotes are removed, so spaces at the edges
                    // of a quoted value are also dropped. Two commas in a row produce an empty
                    // entry.
                    conceptos.Add(actual.ToString().Trim());
                    actual.Length = 0;
                }
                else
                    actual.Append(c);
            }
            // The last value is always added, so an empty input returns one empty string and a
            // trailing comma adds an empty entry.
            conceptos.Add(actual.ToString().Trim());
            return conceptos;
        }
    }
}
