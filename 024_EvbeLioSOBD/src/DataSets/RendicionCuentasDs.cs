using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de RendicionCuentasBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class RendicionCuentasDs : DataSet
    {
        public RendicionCuentasDs()
        {
            DataSetName = "RendicionCuentasDs";
            Tables.Add("RENDICIONCUENTAS_TSS");
            Tables.Add("RENDICIONCUENTASSOP_TSS");
        }
    }
}
