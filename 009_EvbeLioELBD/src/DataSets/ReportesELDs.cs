using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// DataSet tipado de ReporteELBD, en su forma más simple: las tablas que
    /// se cargan por nombre, y ReporteELDs (las peticiones publicadas del usuario, que CargarReportesPublicados llena fila a fila). Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ReportesELDs : DataSet
    {
        public ReportesELDs()
        {
            DataSetName = "ReportesELDs";
            Tables.Add("Reportes");
            DataTable tblPublicados = Tables.Add("ReporteELDs");
            tblPublicados.Columns.Add("CodPeticion", typeof(string));
            tblPublicados.Columns.Add("Peticion", typeof(string));
        }
    }
}
