/*
 * Reads report data for the EL module through the shared Motor object. CargarReportes and
 * ReporteHabilitado fill tables of the dataset created in the constructor. The other methods each
 * answer a yes/no question with one scalar query. Each query builds its SQL by splicing in the
 * placeholder text returned by Motor.CrearParam, so parameters are registered on the command while
 * the text is assembled.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.EL.BD
{
    public class SolicitarReporteBD : BaseBD
	{
        #region Constructores
        /// <summary>
        /// The dataset must exist before CargarReportes or ReporteHabilitado run, because both load
        /// rows into its tables.
        /// </summary>
        public SolicitarReporteBD(Motor MotorBD) : base(MotorBD) { this.dsSolicitarReporte = new SolicitarReporteDs(); }
        #endregion

        #region Propiedades

        #region Propiedades de Consulta
        public LsSel lsReportes;
        #endregion

        #region Propiedades de BD
        public SolicitarReporteDs dsSolicitarReporte;
        #endregion

        #endregion

        #region MÃ©todos
        /// <summary>
        /// Fills the ReporteEL table with active EL reports, keeping only those that name an
        /// enabling query (CODCONSULTAHABILITA), which ReporteHabilitado later evaluates.
        /// </summary>
        public void CargarReportes()
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                cm.CommandText = "SELECT CODREPORTE, REPORTE,CODCONSULTAHABILITA FROM REPORTE_TH WHERE Activo='S' AND CodModulo = 'EL' AND CODCONSULTAHABILITA IS NOT NULL"; //UNICAMENTE PARA EL
                Motor.CargarDatos(dsSolicitarReporte.Tables["ReporteEL"], cm); //UNICAMENTE PARA EL
            }
        }

        /// <summary>
        /// A report needs payment only when its cost is strictly positive. The scalar is read with
        /// 0 as the fallback argument, and the cast requires a decimal result.
        /// </summary>
        public bool RequierePago(decimal CodReporte)
        {
            decimal Costo;
            IDbConnection cn = Motor.CrearConnection();
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                cm.CommandText = " SELECT Costo FROM REPORTE_TH WHERE CodReporte = " + Motor.CrearParam(cm, "CodReporte", CodReporte);
                Costo = (decimal)Motor.LeerEscalar(cm, 0m);
            }
            return Costo > 0;
        }

        /// <summary>
        /// Two-step check. It first loads the stored query pieces for CodConsultaHabilita, then
        /// runs that assembled query with CodEmpleado bound. The report counts as enabled only when
        /// the result is exactly "X".
        /// </summary>
        public bool ReporteHabilitado(string CodConsultaHabilita, decimal CodEmpleado)
        {
            IDbCommand cm;
            IDbConnection cn;
            string valida = " ";
            try
            {
                using (cn = Motor.CrearConnection())
                using (cm = Motor.CrearCommand(cn))
                {
                    cm.CommandText = "Select TextoSelect, TextoFrom, TextoWhere " +
                        " From Consulta_TDC " +
                        " Where CodConsulta = " + Motor.CrearParam(cm, "CodConsultaHabilita", CodConsultaHabilita);
                    Motor.CargarDatos(dsSolicitarReporte.Consulta, cm);
                    // Zero rows or several matching rows leave valida as " ", so the method
                    // returns false.
                    if (dsSolicitarReporte.Consulta.Rows.Count == 1)
                    {
                        SolicitarReporteDs.ConsultaRow row;
                        row = (SolicitarReporteDs.ConsultaRow)dsSolicitarReporte.Consulta.Rows[0];
                        using (cm = Motor.CrearCommand(cn))
                        {
                            // The stored query text is expected to reference a CodEmpleado
                            // parameter, since that is the only value bound here.
                            cm.CommandText = row.TextoSelect + " " + row.TextoFrom + " " + row.TextoWhere;
                            Motor.CrearParam(cm, "CodEmpleado", CodEmpleado);
                            valida = (string)Motor.LeerEscalar(cm, " ");
                        }
                    }
                }
            }
            catch (Exception EX) { UtilHG.EventoCatch(EX); }
            return valida == "X";
        }

        /// <summary>
        /// True only when the petition belongs to this user and has Estado 'T'.
        /// </summary>
        public bool VerificarPermisoReporte(string Usuario, long CodPeticion)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                cm.CommandText = "Select 'X' From Peticion_th where USUARIO=" +
                    Motor.CrearParam(cm, "Usuario", Usuario) + " And CodPeticion=" + Motor.CrearParam(cm, "CodPeticion", CodPeticion) + " AND Estado = 'T'";
                return (string)Motor.LeerEscalar(cm, " ") == "X" ? true : false;
            }
        }

        public bool VerificarReporteValidacion(decimal CodReporte)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                // A report is a validation report only when its OpcionesOrdenar flag is 'V'.
                cm.CommandText = "Select 'X' From Reporte_TH Where  CodReporte = " + Motor.CrearParam(cm, "CodReporte", CodReporte) + " And OpcionesOrdenar = 'V'";  //OpcionesOrdenar = 'V' Reportes de validacion
                return (string)Motor.LeerEscalar(cm, " ") == "X" ? true : false;
            }
        }

        /// <summary>
        /// Counts this user's finished petitions with the given description that are still valid. A
        /// petition qualifies either when its truncated date plus the report's TIEMPOVIGENCIA is
        /// later than today, or when its Fecha is on or after the supplied date. If TIEMPOVIGENCIA
        /// is null, only the date branch can match.
        /// </summary>
        public bool ValidarReporteActivo(string descripcion, object fecha, string usuario)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                cm.CommandText = "Select Count(1) From Peticion_TH P LEFT JOIN REPORTE_TH R ON R.CODREPORTE = P.CODREPORTE Where P.Peticion = " + Motor.CrearParam(cm, "Peticion", descripcion) +
                " And P.EstadoDescripcion like '%Terminado%' And P.Usuario = " + Motor.CrearParam(cm, "Usuario", usuario) +
                 " AND ((R.TIEMPOVIGENCIA IS NOT NULL AND (" + Motor.Sql.TruncDate("P.FECHA") + " + R.TIEMPOVIGENCIA) > " + Motor.CrearParam(cm, "FechaActual", DateTime.Now.Date) + ") OR " +
                 "       Fecha >= " + Motor.CrearParam(cm, "Fecha", DbType.Date, 0) + ")";
                // The Fecha parameter is created with a placeholder 0 and given its value here.
                // Unboxing requires fecha to hold a DateTime.
                Motor.ValorParam(cm, "Fecha", (DateTime)fecha);
                // Going through ToString and decimal.Parse accepts whatever numeric type the
                // provider returns for Count.
                decimal count = decimal.Parse(Motor.LeerEscalar(cm, 0m).ToString());
                return count == 0 ? false : true;
            }
        }

        public bool EsEvaluador(decimal Codempleado)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                // True when the employee appears at least once as an evaluator. The parameter name
                // does not match its content, but the bound value is the employee code.
                cm.CommandText = "Select Count(1) From EVALUACIONGERENTES_VED E WHERE E.CODEVALUADOR = " + Motor.CrearParam(cm, "Peticion", Codempleado);
                decimal count = decimal.Parse(Motor.LeerEscalar(cm, 0).ToString());
                return count == 0 ? false : true;
            }
        }

        #endregion

    }
}
