/*
 * Queues PDF report requests for settlement queries and records a request against a settlement.
 * The three GenerarPeticion overloads build a string of <Param> elements: payroll code as type C,
 * employee as type N and, in the first overload only, link number as type N. Each looks up the
 * report with ReporteBD and hands everything to PeticionPrc.Insertar, returning its Int64 result.
 * The two update methods forward payroll, request and link codes to ConsultaLiquidacionBD.
 */
using System;
using ELProceso;
using EvbeLio.EL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EL.Proceso
{
    public class ConsultaLiquidacionPrc : BasePrc
    {
        public ConsultaLiquidacionPrc(Motor Motor) : base(Motor) { }

        public Int64 GenerarPeticion(string CodNomina, string CodEmpleado, string CodReporte, string NumVinculacion)
        {
            // Values are inserted as given. For example, CodNomina "N1", CodEmpleado "5" and
            // NumVinculacion "2" give Params with Cod 1/Valor N1/TipoDato C, Cod 2/Valor
            // 5/TipoDato N and Cod 3/Valor 2/TipoDato N.
            string newParametro = "<Param><Cod>1</Cod><Valor>" + CodNomina + "</Valor><TipoDato>C</TipoDato></Param><Param><Cod>2</Cod><Valor>" + CodEmpleado + "</Valor><TipoDato>N</TipoDato></Param><Param><Cod>3</Cod><Valor>" + NumVinculacion + "</Valor><TipoDato>N</TipoDato></Param>";
            using (PeticionPrc newPeticionPrc = new PeticionPrc(Motor))
            {
                using (ReporteBD newReporteBD = new ReporteBD(Motor))
                {
                    // The third argument is the first column of the first row that Seleccionar
                    // returns for the report code; an empty result makes Rows[0] throw, so the
                    // report must exist.
                    return newPeticionPrc.Insertar(CodReporte, "pdf", newReporteBD.Seleccionar(CodReporte).Rows[0][0].ToString(), newParametro);
                }
            }
        }

        public Int64 GenerarPeticion(string CodNomina, string CodEmpleado, string CodReporte)
        {
            string newParametro = "<Param><Cod>1</Cod><Valor>" + CodNomina + "</Valor><TipoDato>C</TipoDato></Param><Param><Cod>2</Cod><Valor>" + CodEmpleado + "</Valor><TipoDato>N</TipoDato></Param>";
            using (PeticionPrc newPeticionPrc = new PeticionPrc(Motor))
            {
                using (ReporteBD newReporteBD = new ReporteBD(Motor))
                {
                    return newPeticionPrc.Insertar(CodReporte, "pdf", newReporteBD.Seleccionar(CodReporte).Rows[0][0].ToString(), newParametro);
                }
            }
        }

        public Int64 GenerarPeticion(string CodNomina, string CodEmpleado)
        {
            // This overload always uses the fixed report code below and otherwise builds the same
            // two-parameter string as the overload above.
            var CodReporte = "10412";
            string newParametro = "<Param><Cod>1</Cod><Valor>" + CodNomina + "</Valor><TipoDato>C</TipoDato></Param><Param><Cod>2</Cod><Valor>" + CodEmpleado + "</Valor><TipoDato>N</TipoDato></Param>";
            using (PeticionPrc newPeticionPrc = new PeticionPrc(Motor))
            {
                using (ReporteBD newReporteBD = new ReporteBD(Motor))
                {
                    return newPeticionPrc.Insertar(CodReporte, "pdf", newReporteBD.Seleccionar(CodReporte).Rows[0][0].ToString(), newParametro);
                }
            }
        }

        public void ActualizarLiquidacion(string CodNomina, string CodPeticion, string NumVinculacion)
        {
            using (ConsultaLiquidacionBD newConsultaLiquidacionBD = new ConsultaLiquidacionBD(Motor))
            {
                newConsultaLiquidacionBD.ActualizarLiquidacionBase(CodNomina, CodPeticion, NumVinculacion);
            }
        }

        public void ActualizarLiquidacionComprobante(string CodNomina, string CodPeticion, string NumVinculacion)
        {
            using (ConsultaLiquidacionBD newConsultaLiquidacionBD = new ConsultaLiquidacionBD(Motor))
            {
                newConsultaLiquidacionBD.ActualizarLiquidacionBaseComprobante(CodNomina, CodPeticion, NumVinculacion);
            }
        }
    }
}
