/*
 * Decides which reports an employee may request and answers permission, payment, validation and
 * evaluator questions, all through the SolicitarReporteBD kept in bdSolicitarReporte for the
 * object's lifetime. CargarReportes must run before reading ReporteHabilitado: it loads the report
 * list and copies each report whose enabling query passes for the employee into that table of the
 * dataset. The other methods forward their arguments directly.
 */
using System;
using EvbeLio.EL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EL.Proceso
{
    public class SolicitudReportePrc : BasePrc
    {
        public SolicitarReporteBD bdSolicitarReporte;
        private GestorConsultaBD bdGestorConsulta;
        public SolicitudReportePrc(Motor Motor) : base(Motor) {  bdSolicitarReporte = new SolicitarReporteBD(Motor); }

        public void CargarReportes(decimal CodEmpleado)
        {
            bdSolicitarReporte.CargarReportes();
            using (var newGestorConsultaBD = bdGestorConsulta = new GestorConsultaBD(Motor))
            {
                foreach (SolicitarReporteDs.ReporteELRow Row in bdSolicitarReporte.dsSolicitarReporte.Tables["ReporteEL"].Rows)
                {
                    // The check runs once per report with its CodConsultaHabilita and the employee
                    // code; only the code and name of passing reports are copied.
                    if (bdSolicitarReporte.ReporteHabilitado(Row.CodConsultaHabilita, CodEmpleado))
                    {
                        SolicitarReporteDs.ReporteHabilitadoDataTable dtReporteHabilitado = bdSolicitarReporte.dsSolicitarReporte.ReporteHabilitado;
                        dtReporteHabilitado.AddReporteHabilitadoRow(Row.CodReporte, Row.Reporte);
                    }
                }
            }
        }
        public Boolean RequierePago(decimal CodReporte)
        {
            return bdSolicitarReporte.RequierePago(CodReporte);
        }
        public Boolean VerificarPermisoReporte(String Usuario, Int64 CodPeticion)
        {
            return bdSolicitarReporte.VerificarPermisoReporte(Usuario, CodPeticion);
        }
        public Boolean VerificarReporteValidacion(Decimal CodReporte)
        {
            return bdSolicitarReporte.VerificarReporteValidacion(CodReporte);
        }
        public Boolean ValidarReporteActivo(String descripcion, DateTime fecha, String usuario)
        {
            return bdSolicitarReporte.ValidarReporteActivo(descripcion, fecha, usuario);
        }
        public Boolean EsEvaluador(decimal codempleado)
        {
            return bdSolicitarReporte.EsEvaluador(codempleado);
        }
    }
}
