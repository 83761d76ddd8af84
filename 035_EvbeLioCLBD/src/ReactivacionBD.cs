/*
 * Reads the periodic novelties in state 'H' for one linkage number, limited to the concept types
 * listed in a general configuration value, and marks chosen ones as state 'R' with an end date and
 * observation. The constructor builds one connection, a select command and a data adapter that
 * Seleccionar reuses, filling the table exposed by NovedadesPeriodicas. ActualizarNovedadCancelada
 * runs its update on the same connection and records an audit entry with the row images from
 * before and after the change. Other helpers read a frequency start date for a linkage and build a
 * filter command.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using EvbeLio.CL.Modelo;
using System.Data.Common;
using EvbeLio.PP.Modelo;
using System.Data.SqlClient;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using System.Data.Entity;
using EvbeLio.PP.BD;



namespace EvbeLio.CL.BD
{
    public class ReactivacionBD : BaseBD
    {
        /// <summary>
        /// Shared select command: its SQL is fixed in the constructor and only its NumVinculacion
        /// parameter changes per call.
        /// </summary>
        private IDbCommand dcSel;
        private IDbConnection cnBD;
        private IDbDataAdapter daNovPeriodica;
        /// <summary>
        /// Holds the rows from the latest Seleccionar call, which go into the "ReactivacionNov"
        /// table.
        /// </summary>
        private ReactivacionNovDs dsNovPeriodica;


        public ReactivacionBD(Motor MotorBD) : base(MotorBD)
        {
            dsNovPeriodica = new ReactivacionNovDs();

            cnBD = Motor.CrearConnection();

            dcSel = Motor.CrearCommand(cnBD);

            daNovPeriodica = Motor.CrearDataAdapter(dcSel);

            // The type list is read once, so later configuration changes are not seen by this
            // instance.
            var Tipos = Cadena(Motor.LeerConfiguracion((int)Configuracion.General, "D"));

            // The linkage number is a bound parameter, while the concept types are inlined as the
            // quoted literals built by Cadena.
            dcSel.CommandText = @"SELECT NP.NUMVINCULACION, NP.CODCONCEPTO, NP.FECHAINI, NP.FECHAFIN, NP.ESTADO, NP.SECUENCIANOVPERIODICA, NP.OBS
                                FROM NOVPERIODICA_TCL NP
                                INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = NP.CODCONCEPTO
                                WHERE 
                                1=1
                                AND NP.ESTADO='H'
                                AND C.TIPOCONCEPTO IN (" + Tipos + @")
                                AND NP.NUMVINCULACION=" + Motor.CrearParam(dcSel, "NumVinculacion");
        }

        /// <summary>
        /// Splits on commas and wraps each piece in single quotes, doubling any quote inside it;
        /// "A,B'C" gives 'A','B''C'. Pieces are not trimmed, so "A, B" gives 'A',' B', and an empty
        /// text gives ''.
        /// </summary>
        public string Cadena (string Texto)
        {
            string Resultado = "";

            var HTML = Texto.Split(new Char[] { ',' });

            if (HTML.Length != 0 )
            {
                for (int i=0; i< HTML.Length; i++)
                {
                    Resultado = Resultado + "'" + HTML[i].Replace("'", "''") + "'";
                    if ( i != HTML.Length - 1)
                        Resultado += ",";
                }
            }

            return Resultado;
        }
        public void Seleccionar(decimal dNumVinculacion)
        {
            // The parameter must be set before loading, because the adapter runs dcSel as it
            // stands.
            Motor.ValorParam(dcSel, "NumVinculacion", dNumVinculacion);

            Motor.CargarDatos(dsNovPeriodica, daNovPeriodica, "ReactivacionNov");
        }

        /// <summary>
        /// Exposes the table filled by the most recent Seleccionar call.
        /// </summary>
        public ReactivacionNovDs.ReactivacionNovDataTable NovedadesPeriodicas { get { return dsNovPeriodica.ReactivacionNov; } }

        public void ActualizarNovedadCancelada(decimal NumVinculacion, string CodConcepto, decimal SecNovPeriodica, object FechaFin, string Obs)
        {

            using (var dcUpd = Motor.CrearCommand(cnBD))
            {
                dcUpd.CommandText = @"UPDATE NOVPERIODICA_TCL SET ESTADO='R', FECHAFIN=" + Motor.CrearParam(dcUpd, "FechaFin") + @", OBS=" + Motor.CrearParam(dcUpd, "Obs") + @" WHERE NUMVINCULACION=" +
                Motor.CrearParam(dcUpd, "NumVinculacion") + @" AND CODCONCEPTO=" + Motor.CrearParam(dcUpd, "CodConcepto") + @" AND SECUENCIANOVPERIODICA=" +
                Motor.CrearParam(dcUpd, "SecNovPeriodica");

                Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
                Motor.ValorParam(dcUpd, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcUpd, "SecNovPeriodica", SecNovPeriodica);
                Motor.ValorParam(dcUpd, "Obs", Obs);


                // The row is read before and after the update so the audit holds both images;
                // moving EjecutarNoQuery before the first read would make both images the same.
                using (NovPeriodicaBD NovPeriodicaBD = new NovPeriodicaBD(Motor))
                {
                    NovPeriodicaBD.Seleccionar(NumVinculacion, CodConcepto, SecNovPeriodica, true);
                    string FilaAnterior = Motor.Auditoria.SerializarJson(NovPeriodicaBD.dsNovPeriodicaAuditoria.Tables["NovPeriodica_TCL"]);

                    Motor.EjecutarNoQuery(dcUpd);

                    NovPeriodicaBD.Seleccionar(NumVinculacion, CodConcepto, SecNovPeriodica, true);
                    string FilaActual = Motor.Auditoria.SerializarJson(NovPeriodicaBD.dsNovPeriodicaAuditoria.Tables["NovPeriodica_TCL"]);
                    // Records the entry under the linkage number, passing the current JSON first
                    // and the previous JSON second.
                    Motor.Auditoria.Pista(NumVinculacion, "CL", "NovPeriodica", "U", FilaActual, FilaAnterior);
                }
            }
        }

        /// <summary>
        /// Joins the linkage detail rows with TIPOREG 2 to their frequency. LeerEscalar gets
        /// DateTime.MinValue as its default, and its result is turned into text and parsed back
        /// into a DateTime.
        /// </summary>
        public DateTime ObtenerFechaIniFrecuencia(decimal NumVinculacion)
        {
            IDbCommand dcSel;
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = @"SELECT F.FECHAINI FROM VINCULACIONDET_TPP V
                                        INNER JOIN FRECUENCIA_TCL F ON F.CODFRECUENCIA=V.CODFRECUENCIA
                                        WHERE V.NUMVINCULACION=" + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion) + " AND V.TIPOREG=2";
            }
            return DateTime.Parse(Motor.LeerEscalar(dcSel, DateTime.MinValue).ToString());
        }


        /// <summary>
        /// Appends a bound NumVinculacion condition to the new command's text and returns that
        /// command to the caller.
        /// </summary>
        public IDbCommand CargarFiltro(decimal NumVinculacion)
        {
            IDbCommand cmd;
            using (cmd = Motor.CrearCommand(cnBD)) {
               
                if (NumVinculacion.ToString() != "")
                    cmd.CommandText = cmd.CommandText + @" AND NumVinculacion = " + Motor.CrearParam(cmd, "NumVinculacion", NumVinculacion);

            }

            return cmd;
        }

    }
}
