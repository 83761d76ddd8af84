using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de GrupoApoyoEmergenciasBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class GrupoApoyoEmergenciasDs : DataSet
    {
        public GrupoApoyoEmergenciasDs()
        {
            DataSetName = "GrupoApoyoEmergenciasDs";
            Tables.Add("GRUPOAPEMERGENCIA_TSS");
            Tables.Add("GRUPOAPEMERGRUPCIV_TSS");
            Tables.Add("GRUPOAPEMERDOTACION_TSS");
            Tables.Add("GRUPOAPEMERRESPO_TSS");
        }
    }
}
