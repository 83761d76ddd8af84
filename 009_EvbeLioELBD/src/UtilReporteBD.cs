/*
 * Looks up the alternate report code recorded for a given report and employee in
 * ReporteAlterno_TH. It builds a parameterised query through the shared Motor, reads a single
 * value and converts it to a decimal.
 */
using EVROLIN.HG.BD;
using System.Data;
using System.Data.Common;

namespace EvbeLio.EL.BD
{
    public class UtilReporteBD : BaseBD
    {
        public UtilReporteBD(Motor MotorBD) : base(MotorBD)
        {

        }
        public decimal VerificarCodReporte(decimal CodReporte, decimal CodEmpleado)
        {

            IDbConnection cn;
            IDbCommand cmMaestro;
            using (cn = Motor.CrearConnection()){
                using (cmMaestro = Motor.CrearCommand(cn))
                {
                    cmMaestro.CommandText = "SELECT CodReporteAlterno FROM ReporteAlterno_TH WHERE CodReporte = " + Motor.CrearParam(cmMaestro,"CodReporte", CodReporte) + " AND CodEmpleado = " + Motor.CrearParam(cmMaestro, "CodEmpleado", CodEmpleado);
                    // The text of the value read is parsed as a decimal, so non-numeric text makes
                    // decimal.Parse throw FormatException. CodReporte itself is passed as the
                    // second argument to LeerEscalar.
                    return decimal.Parse(Motor.LeerEscalar(cmMaestro, CodReporte).ToString());
                }
            }
        }
    }
}
