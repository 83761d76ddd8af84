/*
 * Reads, inserts and deletes rows of the LiquidacionFactor_TPE table and its message table,
 * checking a permission through Motor.Seguridad before each of those table operations. All
 * commands share one connection created in the constructor. Seleccionar fills a dataset that
 * DataSource exposes, and Insertar reloads it so its audit record serializes the current rows. The
 * two nómina methods only append AND-joined filter clauses to a newly created command and return
 * it.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD;
using System.Data;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.CL.Modelo;

namespace EvbeLio.PE.BD
{
    public class LiquidacionFactorBD : BaseBD
    {
        /// <summary>
        /// Kept for the object's lifetime; each call to Seleccionar reloads its
        /// LiquidacionFactor_TPE table.
        /// </summary>
        private LiquidacionFactorDs dsLiquidacionFactor;
        private IDbConnection cnBD;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        /// <summary>
        /// Reused by Seleccionar and ObtenerValorFactorSalarial, so each of them clears its
        /// parameters and replaces its text before running.
        /// </summary>
        private IDbCommand dcSel;
        private IDbCommand dcDel;
        private IDbDataAdapter daDatos;

        /// <summary>
        /// Clase para manejar el Adaptador de LiquidacionFactor
        /// </summary>
        public LiquidacionFactorBD(Motor motor) : base(motor)
        {
            dsLiquidacionFactor = new LiquidacionFactorDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            // The adapter is bound to dcSel, so CargarDatos runs whatever text dcSel holds at that
            // moment; Seleccionar sets that text just before loading.
            daDatos = Motor.CrearDataAdapter(dcSel);
        }

        /// <summary>
        /// procedimiento para actualizar el dataset con datos de LiquidacionFactor
        /// </summary>
        public void Seleccionar(decimal codPrestacionEconomica, bool aplicaAuditoria = false)
        {
            Motor.Seguridad.Permiso("LiquidacionFactor", "S");
            // Clearing drops parameters left by an earlier use of dcSel, such as the two that
            // ObtenerValorFactorSalarial adds.
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT codprestacioneconomica, codmetodocalculo," +
                                " fechaini, fechafin FROM LiquidacionFactor_TPE" +
                                " WHERE codprestacioneconomica = " +
                                Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica);
            Motor.CargarDatos(dsLiquidacionFactor, daDatos, "LiquidacionFactor_TPE");
            // Auditing is opt-in here because Insertar calls this method without it and writes its
            // own "I" record instead.
            if (aplicaAuditoria)
            {
                var item = Motor.Auditoria.SerializarJson(DataSource);
                Motor.Auditoria.Pista("PE", "LiquidacionFactor", "S", item);
            }
        }

        /// <summary>
        /// procedimiento para insertar un LiquidacionFactor
        /// </summary>
        public void Insertar(decimal codPrestacionEconomica, decimal codMetodoCalculo,
            DateTime fechaIni, DateTime fechaFin)
        {
            Motor.Seguridad.Permiso("LiquidacionFactor", "I");
            dcIns.Parameters.Clear();
            dcIns.CommandText = "INSERT INTO LiquidacionFactor_TPE (codprestacioneconomica, codmetodocalculo, " +
                                                "fechaini, fechafin) " +
                                                "VALUES (" +
                                                Motor.CrearParam(dcIns, "CodPrestacionEconomica", codPrestacionEconomica) + ", " +
                                                Motor.CrearParam(dcIns, "CodMetodoCalculo", codMetodoCalculo) + ", " +
                                                Motor.CrearParam(dcIns, "FechaIni", fechaIni) + ", " +
                                                Motor.CrearParam(dcIns, "FechaFin", fechaFin) + ")";
            Motor.EjecutarNoQuery(dcIns);
            // Reloading puts every row for this prestación into DataSource, not only the new one,
            // and all of those rows are serialized for the audit record.
            Seleccionar(codPrestacionEconomica);

            var item = Motor.Auditoria.SerializarJson(DataSource);
            Motor.Auditoria.Pista("PE", "LiquidacionFactor", "I", item);
        }


        /// <summary>
        /// procedimiento para borrar un LiquidacionFactor
        /// </summary>
        public void Eliminar(decimal codPrestacionEconomica)
        {
            Motor.Seguridad.Permiso("LiquidacionFactor", "D");
            dcDel.Parameters.Clear();
            dcDel.CommandText = "DELETE FROM LiquidacionFactor_TPE WHERE codprestacioneconomica = " +
                                Motor.CrearParam(dcDel, "CodPrestacionEconomica", codPrestacionEconomica);
            Motor.EjecutarNoQuery(dcDel);
        }


        /// <summary>
        /// procedimiento para borrar un elemento de la tabla LiquidacionFactorMensaje
        /// </summary>
        public void EliminarMensajes(decimal codPrestacionEconomica)
        {
            Motor.Seguridad.Permiso("LiquidacionFactorMensaje", "D");
            // dcDel is also used by Eliminar, so its old parameter is cleared before this delete
            // adds its own.
            dcDel.Parameters.Clear();
            dcDel.CommandText = "DELETE FROM LIQUIDACIONFACTORMENSAJE_TPE WHERE CODPRESTACIONECONOMICA = " +
                                Motor.CrearParam(dcDel, "CodPrestacionEconomica", codPrestacionEconomica);
            Motor.EjecutarNoQuery(dcDel);
        }

        public IDbCommand CargarNominasHistoricas(decimal codEmpleado, object codConcepto, string nominas, string tiposConcepto)
        {
            // Starts from a new command on the shared connection and adds only the filter clauses
            // below to the text it already has.
            var command = Motor.CrearCommand(cnBD);
            {
                if (!string.IsNullOrWhiteSpace(codEmpleado.ToString()))
                    command.CommandText += " AND CODEMPLEADO= " + Motor.CrearParam(command, "CODEMPLEADO", codEmpleado.ToString());
                if (!string.IsNullOrWhiteSpace(codConcepto.ToString()))
                    command.CommandText += " AND CODCONCEPTO= " + Motor.CrearParam(command, "CODCONCEPTO", codConcepto.ToString());

                // The nominas text is placed as written inside IN (...), while each tipo de
                // concepto gets its own parameter from ParametrosLista.
                command.CommandText += $" AND codnomina IN ({nominas}) AND tipoconcepto IN ({ParametrosLista(command, "TIPOCONCEPTO", tiposConcepto)})";
                return command;
            }
        }

        public IDbCommand CargarNominaHistorica(decimal codEmpleado, object codConcepto, string codNomina,
            string tiposConcepto)
        {
            var command = Motor.CrearCommand(cnBD);
            {
                if (!string.IsNullOrWhiteSpace(codEmpleado.ToString()))
                    command.CommandText += " AND CODEMPLEADO= " + Motor.CrearParam(command, "CODEMPLEADO", codEmpleado.ToString());
                if (!string.IsNullOrWhiteSpace(codConcepto.ToString()))
                    command.CommandText += " AND CODCONCEPTO IN( " + Motor.CrearParam(command, "CODCONCEPTO", codConcepto.ToString()) +
                                           ")";

                // Appending "%" makes this a prefix match: "N01" matches any codnomina that begins
                // with "N01". Rows are also limited to codprocedencia = 1.
                command.CommandText += " AND codnomina LIKE " + Motor.CrearParam(command, "CODNOMINA", codNomina + "%") +
                                       " AND tipoconcepto IN (" + ParametrosLista(command, "TIPOCONCEPTO", tiposConcepto) +
                                       ") AND codprocedencia = 1";
                return command;
            }
        }

        /// <summary>
        /// Makes one parameter for each comma-separated value, numbered by position, and joins the
        /// placeholders with commas. For example, "A,B" with nombre "TIPOCONCEPTO" creates
        /// TIPOCONCEPTO0 = "A" and TIPOCONCEPTO1 = "B". Values are not trimmed, so "A, B" yields "
        /// B". An empty string still gives one parameter holding an empty value.
        /// </summary>
        private string ParametrosLista(IDbCommand command, string nombre, string lista)
        {
            return string.Join(",", lista.Split(',').Select((valor, i) => Motor.CrearParam(command, nombre + i, valor)));
        }

        public decimal ObtenerValorFactorSalarial(decimal codPrestacionEconomica, string codFactor)
        {
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT" +
                                " SUM(lfd.valor) FROM LiquidacionFactorDetalle_TPE lfd" +
                                " WHERE lfd.codprestacioneconomica = " + Motor.CrearParam(dcSel, "codPrestacionEconomica", codPrestacionEconomica) +
                                " AND lfd.codfactor = " + Motor.CrearParam(dcSel, "codFactor", codFactor);
            // SUM gives NULL when no detail row matches both codes, so the result in that case
            // depends on how LeerEscalar treats it with the 0 it is given.
            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        /// <summary>
        /// Holds whatever the last Seleccionar or Insertar loaded, so the contents reflect only the
        /// most recent codPrestacionEconomica.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsLiquidacionFactor.Tables["LiquidacionFactor_TPE"]; }
        }

        public DataTable DataSourceFormulacion
        {
            get { return dsLiquidacionFactor.Tables["FormulaPrestacion_TPE"]; }
        }
        /// <summary>
        /// Owned objects are disposed only when disposing is true, but the fields are set to null
        /// in both cases before the base class finishes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dsLiquidacionFactor.Dispose();
                cnBD.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcSel.Dispose();
                dcDel.Dispose();
            }

            dsLiquidacionFactor = null;
            cnBD = null;
            dcIns = null;
            dcUpd = null;
            dcSel = null;
            dcDel = null;
            base.Dispose(disposing);
        }
    }
}
