/*
 * Builds vacation report tables for one NUMVINCULACION value and looks up an employee's name and
 * document number. CargarDatos picks one of four SQL queries by its Tipo argument, whose values
 * match the four public constants, and returns the table that Motor loads from it. Each call
 * creates and disposes its own command on cnBD. That connection is created once in the constructor
 * and shared by both methods, so it lives as long as the instance.
 */
using System;
using EVROLIN.HG.BD;
using System.Data;

namespace EvbeLio.EL.BD
{
    public class InformeVacacionesBD : BaseBD
    {
        /// <summary>
        /// These are the values of CargarDatos' Tipo argument; 1 to 4 each select the matching case
        /// of its switch.
        /// </summary>
        public const Decimal _DISFRUTADAS = 1;
        public const Decimal _PENDIENTES = 2;
        public const Decimal _APLAZADAS = 3;
        public const Decimal _RETIRO = 4;

        private InformeVacacionesDS dsInformeVacaciones;
        private IDbConnection cnBD;

        public InformeVacacionesBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsInformeVacaciones = new InformeVacacionesDS();
            cnBD = Motor.CrearConnection();
        }

        /// <summary>
        /// Exposes the InformeVacaciones table of the typed dataset created in the constructor.
        /// CargarDatos returns its own result directly rather than through this property.
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                return dsInformeVacaciones.InformeVacaciones;
            }
        }

        /// <summary>
        /// Any Tipo outside 1 to 4 throws ApplicationException before any query runs; for example,
        /// Tipo 2 builds the pending-days query. Every branch binds NumVinculacion as a command
        /// parameter and sorts rows by entitlement start date.
        /// </summary>
        public DataTable CargarDatos(Decimal NumVinculacion, Decimal Tipo)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                switch (Tipo)
                {
                    // Returns one row per entitlement period and taken-leave date range, with the
                    // period's entitlement as DIASDERECHO and the taken days summed into DIAS.
                    // Periods and processes 998 and 999 are left out here, while case 4 selects
                    // only processes 998 and 999.
                    case 1: //Consulta Dias Disfrutados
                        dc.CommandText = @"SELECT
                                     VD.NUMVINCULACION,
                                     VD.PERIODO,
                                     VD.FECHAINI,
                                     VD.FECHAFIN,
                                     " + Motor.Sql.TruncNumeric2("VD.DIAS") + @" DIASDERECHO,
                                     VTD.FECHAINI FECHAINIDISFRUTE,
                                     VTD.FECHAFIN FECHAFINDISFRUTE,
                                     " + Motor.Sql.TruncNumeric2("SUM(VTD.DIAS)") + @" DIAS
                                     FROM VACACIONESDERECHO_TCL VD
                                     INNER JOIN VACACIONESTOMADASDET_TCL VTD ON VTD.NUMVINCULACION=VD.NUMVINCULACION AND VTD.PERIODO=VD.PERIODO
                                     INNER JOIN VACACIONESTOMADAS_TCL VT ON VT.NUMVINCULACION=VD.NUMVINCULACION AND VT.PROCESO=VTD.PROCESO
 
                                     WHERE 1=1 
                                     AND VT.NUMVINCULACION=" + Motor.CrearParam(dc, "NumVinculacion", NumVinculacion) + @"
                                     --AND (VT.ESTADO='H' OR VT.ESTADO=(CASE WHEN EXISTS(SELECT 1 FROM VINCULACION_TPP V WHERE V.NUMVINCULACION=VT.NUMVINCULACION AND V.RETIROCONFIRMADO='S' AND V.RETIROFECHALIQ IS NOT NULL AND V.RETIROFECHA IS NOT NULL) THEN 'R' ELSE 'H' END))
                                     AND VD.PERIODO NOT IN (998,999) 
                                     AND VTD.PROCESO NOT IN (998,999) 
                                     GROUP BY 
                                     VD.NUMVINCULACION,
                                     VD.PERIODO,
                                     VD.FECHAINI,
                                     VD.FECHAFIN,
                                     VTD.FECHAINI,
                                     VTD.FECHAFIN,
                                     VD.DIAS
                                     ORDER BY VD.FECHAINI ASC, VTD.FECHAINI ASC";

                        break;
                    // Computes the remaining days per period in state P. The LEFT JOINs keep
                    // periods with no taken leave, where the SUM is null and the CASE falls back
                    // to the full entitlement. For example, 15 days with 6 taken gives 9, and 15
                    // with none taken gives 15. A period of 15 with 15 taken fails the WHERE
                    // condition and is omitted.
                    case 2: // Consutar Dias Pendientes
                        dc.CommandText = @"SELECT
                                            VD.NUMVINCULACION,
                                            VD.PERIODO,
                                            VD.FECHAINI,
                                            VD.FECHAFIN,
                                             " + Motor.Sql.TruncNumeric2("VD.DIAS") + @" DIASDERECHO,
                                             " + Motor.Sql.TruncNumeric2("(CASE WHEN VD.DIAS-SUM(VTD.DIAS) IS NULL THEN VD.DIAS ELSE VD.DIAS-SUM(VTD.DIAS) END)") + @" DIAS
                                            FROM VACACIONESDERECHO_TCL VD
                                            LEFT JOIN VACACIONESTOMADASDET_TCL VTD ON VTD.NUMVINCULACION = VD.NUMVINCULACION AND VTD.PERIODO = VD.PERIODO
                                            LEFT JOIN VACACIONESTOMADAS_TCL VT ON VT.NUMVINCULACION = VD.NUMVINCULACION AND VT.PROCESO = VTD.PROCESO
                                            INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION=VD.NUMVINCULACION --AND (V.RETIROCONFIRMADO='N' OR V.RETIROCONFIRMADO IS NULL)
                                            WHERE 1 = 1
                                            AND VD.ESTADO='P'
                                            AND VD.NUMVINCULACION = " + Motor.CrearParam(dc, "NumVinculacion", NumVinculacion) + @"
                                            AND ((VD.DIAS > (SELECT SUM(VTD2.DIAS) FROM VACACIONESTOMADASDET_TCL VTD2 WHERE VTD2.NUMVINCULACION = VD.NUMVINCULACION AND VTD2.PERIODO = VD.PERIODO) OR (SELECT SUM(VTD2.DIAS) FROM VACACIONESTOMADASDET_TCL VTD2 WHERE VTD2.NUMVINCULACION = VD.NUMVINCULACION AND VTD2.PERIODO = VD.PERIODO) IS NULL)  
                                             --OR (VD.DIAS = (SELECT SUM(VTD2.DIAS) FROM VACACIONESTOMADASDET_TCL VTD2 WHERE VTD2.NUMVINCULACION = VD.NUMVINCULACION AND VTD2.PERIODO = VD.PERIODO) OR (SELECT SUM(VTD2.DIAS) FROM VACACIONESTOMADASDET_TCL VTD2 WHERE VTD2.NUMVINCULACION = VD.NUMVINCULACION AND VTD2.PERIODO = VD.PERIODO) IS NULL)
                                            )
                                            GROUP BY
                                            VD.NUMVINCULACION,
                                            VD.PERIODO,
                                            VD.FECHAINI,
                                            VD.FECHAFIN,
                                            VD.DIAS 
                                            ORDER BY VD.FECHAINI ASC";
                        break;
                    // Sums postponed days per entitlement period, but only when RETIROCONFIRMADO
                    // is N or null. The inner joins drop periods with no postponement at all.
                    case 3: //Consultar Dias Aplazados
                        dc.CommandText = @"SELECT
                                     VD.NUMVINCULACION,
                                     VD.PERIODO,
                                     VD.FECHAINI,
                                     VD.FECHAFIN,
                                     " + Motor.Sql.TruncNumeric2("SUM(VAD.DIAS)") + @" DIAS
                                     FROM VACACIONESDERECHO_TCL VD
                                     INNER JOIN VACACIONESAPLAZADASDET_TCL VAD ON VAD.NUMVINCULACION=VD.NUMVINCULACION AND VAD.PERIODO=VD.PERIODO
                                     INNER JOIN VACACIONESAPLAZADAS_TCL VA ON VA.NUMVINCULACION=VD.NUMVINCULACION AND VA.PROCESOAPLAZAMIENTO=VAD.PROCESOAPLAZAMIENTO
                                     INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION=VD.NUMVINCULACION AND (V.RETIROCONFIRMADO='N' OR V.RETIROCONFIRMADO IS NULL)
                                     WHERE 1=1 
                                     AND VD.NUMVINCULACION=" + Motor.CrearParam(dc, "NumVinculacion", NumVinculacion) + @"
                                     GROUP BY
                                     VD.NUMVINCULACION,
                                     VD.PERIODO,
                                     VD.FECHAINI,
                                     VD.FECHAFIN
                                     ORDER BY VD.FECHAINI ASC";
                        break;
                    // Collapses to one row per NUMVINCULACION when retirement is confirmed and
                    // both retirement dates are set. It sums taken days of processes 998 or 999
                    // with TIPODISFRUTE D, spanning the earliest period start to the latest period
                    // end.
                    case 4: //Disfrutados retirados
                        dc.CommandText = @"SELECT
                                     VD.NUMVINCULACION,
                                     MIN(VD.FECHAINI) FECHAINI,
                                     MAX(VD.FECHAFIN) FECHAFIN,
                                     " + Motor.Sql.TruncNumeric2("SUM(VTD.DIAS)") + @" DIAS
                                     FROM 
                                     VACACIONESDERECHO_TCL VD
                                     INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION=VD.NUMVINCULACION AND V.RETIROCONFIRMADO='S' AND V.RETIROFECHALIQ IS NOT NULL AND V.RETIROFECHA IS NOT NULL
                                     INNER JOIN VACACIONESTOMADASDET_TCL VTD ON VTD.NUMVINCULACION=VD.NUMVINCULACION AND VTD.PERIODO=VD.PERIODO AND VTD.PROCESO IN (998,999) AND VTD.TIPODISFRUTE='D'
                                     WHERE
                                     1=1
                                     AND VD.NUMVINCULACION=" + Motor.CrearParam(dc, "NumVinculacion", NumVinculacion) + @"
                                     GROUP BY 
                                     VD.NUMVINCULACION ORDER BY MIN(VD.FECHAINI) ASC";
                        break;
                    default:
                        throw new ApplicationException("Opcion no valida");
                }
                // The using block disposes the command after Motor.CargarDatos has returned the
                // table.
                return Motor.CargarDatos(dc);
            }
        }

        /// <summary>
        /// Fills Empleado and NumDocumento from the first matching row of empleado_vipp, by column
        /// position. If no row matches, both ref arguments keep the values the caller passed in,
        /// and a null column yields an empty string through DBNull's ToString.
        /// </summary>
        public void ValidarDatosEmpleado(string CodEmpleado, ref string Empleado, ref string NumDocumento)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = @"Select Empleado, numdocumento from empleado_vipp where Codempleado = " + Motor.CrearParam(dc, "CodEmpleado", CodEmpleado);

                DataTable dtEmpleado = new DataTable();
                Motor.CargarDatos(dtEmpleado, dc);

                if (dtEmpleado.Rows.Count > 0)
                {
                    Empleado = dtEmpleado.Rows[0].ItemArray[0].ToString();
                    NumDocumento = dtEmpleado.Rows[0].ItemArray[1].ToString();
                }
            }
        }
    }
}
